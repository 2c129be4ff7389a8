/*
 * Keeps one localisation alive across scene loads and chooses its language. Start reads the saved
 * language setting. ChangeLocalisation falls back to English for any code other than "EN", records
 * the matching TextAsset and has the Localisation component rebuild its dictionaries. GetString
 * then passes lookups on to that component.
 */
using UnityEngine;
using Interplanetary;

public class LocalisationManager : MonoBehaviour
{
    public enum Localisations{
        English,
        Other
    }

    public Localisation LocalisationBuilder;
    public TextAsset EnglishTranslation;
    public TextAsset OtherTranslation;

    private TextAsset m_CurrentTranslation;
    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);      
    }
    
    void Start()
    {
        string t_localisation;
        // The setting is stored under the name of the language entry in
        // GameSettingsDataHandler.PlayerStrings.
        t_localisation = PlayerPrefs.GetString(GameSettingsDataHandler.PlayerStrings.language.ToString());
        if (t_localisation == null)
        {
            t_localisation = Localisation.Localisation_Language_English;
            Debug.Log("setting wasn't found, using default");
        }

        ChangeLocalisation(t_localisation); 
    }

    public void ChangeLocalisation(string localisation)
    {
        // localisation must not be null, because Equals is called on it.
        if (localisation.Equals(Localisation.Localisation_Language_English))
        {
            m_CurrentTranslation = EnglishTranslation;
        }
        else
        {
            localisation = Localisation.Localisation_Language_English;
            m_CurrentTranslation = EnglishTranslation;
            Debug.Log("Localisation setting wasn't found, using default");
        }
        // The code, not the TextAsset, is passed on, so the text is read from the file named after
        // the code.
        LocalisationBuilder.BuildDictionary(localisation);
        
    }

    public TextAsset GetCurrentTranslationFile()
    {
        return m_CurrentTranslation;
    }

    public string GetString(Localisation.Text _wantedText)
    {

        string returnMessage = "_non_";
        returnMessage = LocalisationBuilder.GetStringFromDictionary(_wantedText);
        return returnMessage;
    }

    public string GetString(string _wantedText)
    {

        string returnMessage = "_non_";
        returnMessage =LocalisationBuilder.GetStringFromDictionary(_wantedText);
        return returnMessage;
    }
}
