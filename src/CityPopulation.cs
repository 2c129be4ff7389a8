/*
 * Draws one city's population strip. After SetCityToPopulationSlot supplies the city,
 * InitCityPopulation reads the city's current and maximum population. It then adds two silhouette
 * sprites and a row of slot icons, and lights each slot against evenly spaced thresholds. The
 * values read at that point feed the hover tooltip, and a left click moves the game camera to the
 * city.
 */
using UnityEngine;

public class CityPopulation : MonoBehaviour
{
    public GameObject populationSlot;
    public GameObject citySilhouette;

    private GameObject m_city;
    private string m_cityName = string.Empty;
    private int populationCurrent;
    private int populationMax;
    private int slotAmount = 6;

    void Start()
    {
        NGUITools.AddWidgetCollider(gameObject);
    }

    public void InitCityPopulation()
    {
        // Values must be read before the slots are built, because each slot's lit state depends on
        // them; m_city must already be set.
        initPopulationValues();
        activatePopulationSlots();
    }

    public void SetCityToPopulationSlot(GameObject city)
    {
        m_city = city;
    }

    private void initPopulationValues()
    {
        populationCurrent = m_city.GetComponent<BaseBuilding>().Population;
        populationMax = m_city.GetComponent<BaseBuilding>().Population_Max;

        m_cityName = m_city.GetComponent<BaseBuilding>().name;
    }
    private void activatePopulationSlots()
    {
        GameObject cityUnderline = NGUITools.AddChild(gameObject, citySilhouette);
        cityUnderline.transform.localPosition = new Vector3(0, -16, 0);
        cityUnderline.GetComponent<UISprite>().MakePixelPerfect();
        cityUnderline.GetComponent<UISprite>().alpha = 0.75f;
        GameObject cityUnderline2 = NGUITools.AddChild(gameObject, citySilhouette);

        cityUnderline2.transform.localPosition = new Vector3(0, -12.5f, 0);
        cityUnderline2.name = "CityUnderline";
        cityUnderline2.GetComponent<UISprite>().spriteName = "populationline_line";
        cityUnderline2.GetComponent<UISprite>().MakePixelPerfect();
        
        for (int i = 0; i < slotAmount; i++)
        {
            GameObject populationSlotGO = NGUITools.AddChild(this.gameObject, populationSlot);
            populationSlotGO.transform.localPosition = new Vector3(0 + 10 * i, 1, 0);
            populationSlotGO.transform.localScale = new Vector3(6, 13, 1);
            // Slot i lights when population exceeds (populationMax/slotAmount)*(i+1), using
            // integer division. With max 60 and current 35 the thresholds run 10 to 60 in steps of
            // 10, so three slots light; a current of 30 lights only two. A max below 6 makes every
            // threshold 0.
            if(populationCurrent > (populationMax/slotAmount)*(1+i))
            {
                populationSlotGO.GetComponent<PopulationSlotIcon>().SetCityPopulationSlotState(true);
            }
            else
            {
                populationSlotGO.GetComponent<PopulationSlotIcon>().SetCityPopulationSlotState(false);
            }
        }
    }
    private void OnHover(bool hover)
    {
        if(hover)
        {
            // Uses the population captured at init, so the text does not follow later changes
            // until InitCityPopulation runs again.
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger(m_cityName + " has " + populationCurrent + "M citizens");
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }

    private void OnClick()
    {
        // NGUI reports the left mouse button as touch ID -1, so other buttons and touches are
        // ignored here.
        if(UICamera.currentTouchID == -1)
            {
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
            Vector3 m_target = m_city.transform.position + (m_city.transform.forward * 75f);
            Camera.main.GetComponent<GameCameraScript>().MoveCameraAndTarget(m_target, m_city.transform.position);
        }
    }
}
