/*
 * Sizes a horizontal material bar from the current player's material against a fixed 5000 cap, and
 * previews what a cost would leave. setMaterials and UpdateMaterialBar each compute a fill
 * fraction and pass it to updateRecourceBar. That method scales the foreground and highlight
 * sprites, slides the child MaterialStorageValue label and remembers the fraction.
 * HighlightMaterialBar shrinks only the highlight sprite and starts the pulse on the foreground's
 * ResourceHighlightScript, and StopHighlight undoes both using the remembered fraction.
 */
using UnityEngine;

public class MaterialRecourceBar : MonoBehaviour
{
    public UISprite HighlightBar;
    public CommonPlacementScript ResourceBarvalue;
    private UISlider materialrecource;
    /// <summary>
    /// Full-width x scale of the slider foreground, captured once in Awake; every bar width is this
    /// times a fraction between 0.01 and 1.
    /// </summary>
    private float maxWidth;
    /// <summary>
    /// Last clamped fraction drawn by updateRecourceBar, which StopHighlight uses to restore the
    /// highlight width.
    /// </summary>
    private float m_currentPlacement;

    private int materialCurrent;
    private int materialYield;
    /// <summary>
    /// Divisor for UpdateMaterialBar and setMaterials; only setMaterials copies m_materialMax into
    /// it.
    /// </summary>
    private int materialMax;
    private int m_materialMax = 5000; //Temp max material value (n number of planets)

    private void Awake()
    {
        materialrecource = GetComponent<UISlider>();
        maxWidth = materialrecource.foreground.localScale.x;
    }

    public void UpdateMaterialBar()
    {
        materialCurrent = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerMaterial();

        gameObject.GetComponentInChildren<MaterialStorageValue>().SetMaterialValue(materialCurrent);

        // Zero is drawn as 1, so 0 of 5000 gives 0.0002, which the clamp raises to 0.01;
        // materialCurrent keeps the 1, so GetCurrentMaterial then reports 1.
        if (materialCurrent == 0)
        {
            materialCurrent = 1;
        }
        float current = (float)materialCurrent / materialMax;
        updateRecourceBar(current);
    }

    public int GetCurrentMaterial()
    {
        return materialCurrent;
    }

    public void setMaterials(int _materialCur, int _materialYield)
    {
        // UpdateMaterialBar divides by the value set here, so this has to run first.
        materialMax = m_materialMax;

        gameObject.GetComponentInChildren<MaterialStorageValue>().SetMaterialValue(_materialCur);
        gameObject.GetComponentInChildren<MaterialYieldValue>().SetMaterialYieldValue(_materialYield);

        if (_materialCur == 0)
        {
            _materialCur = 1;
        }

        float current = (float)_materialCur / materialMax;

        updateRecourceBar(current);
    }

    public void HighlightMaterialBar(int amount)
    {
        bool hasResources = false;
        // Previews what spending amount leaves, divided by the fixed cap: 1000 held and a cost of
        // 400 gives 600/5000 = 0.12 of the width, while a cost of 1500 gives -500, a negative
        // fraction that is clamped to 0.01 and shown with the negative colour.
        int temp = materialCurrent - amount;
        if (temp >= 0)
        {
            hasResources = true;
        }
        if (temp == 0)
        {
            temp = 1;
        }

        float current = (float)temp / m_materialMax;

        //Clamping the current size of the bar.
        if (current <= 0)
        {
            current = 0.01f;
        }
        if (current >= 1)
        {
            current = 1f;
        }
        HighlightBar.transform.localScale = new Vector3(maxWidth * current, HighlightBar.transform.localScale.y, HighlightBar.transform.localScale.z);

        materialrecource.foreground.gameObject.GetComponent<ResourceHighlightScript>().StartHighlighting(hasResources);
    }

    public void StopHighlight()
    {
        materialrecource.foreground.gameObject.GetComponent<ResourceHighlightScript>().StopHighlighting();
        // Puts the highlight back at the width of the last real update, dropping the preview.
        HighlightBar.transform.localScale = new Vector3(maxWidth * m_currentPlacement, HighlightBar.transform.localScale.y, HighlightBar.transform.localScale.z);
    }

    private void updateRecourceBar(float current)
    {
        //Clamping the current size of the bar.
        if (current <= 0)
        {
            current = 0.01f;
        }
        if (current >= 1)
        {
            current = 1f;
        }

        materialrecource.foreground.localScale = new Vector3(maxWidth * current, materialrecource.foreground.localScale.y, materialrecource.foreground.localScale.z);
        // The highlight is set to the same width, so any preview in progress is overwritten.
        HighlightBar.transform.localScale = new Vector3(maxWidth * current, HighlightBar.transform.localScale.y, HighlightBar.transform.localScale.z);
        // Moves the storage label along the bar by the same fraction.
        gameObject.GetComponentInChildren<MaterialStorageValue>().SetValueplacement(current);

        m_currentPlacement = current;
    }
}
