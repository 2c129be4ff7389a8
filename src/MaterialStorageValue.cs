/*
 * Shows the stored material amount as a label that rides along the material bar, with a tooltip on
 * hover. Awake records the label's starting x, and SetValueplacement moves it across a fixed
 * 835-unit span by the bar's fill fraction.
 */
using UnityEngine;

public class MaterialStorageValue : MonoBehaviour
{
    private UILabel materialStorageValue;
    private float startingPlacement;
    private float maxPlacement;
    private int m_materialValue;

    private void Awake()
    {
        materialStorageValue = GetComponent<UILabel>();
        startingPlacement = transform.localPosition.x;
        // Example: a fraction of 0.5 from SetValueplacement places the label 417.5 units to the
        // right of its start.
        maxPlacement = startingPlacement + 835;
    }

    public void SetMaterialValue(int value)
    {
        materialStorageValue.text = value.ToString();
        // Cached for the hover tooltip; it holds the last value passed in.
        m_materialValue = value;
    }

    public void SetValueplacement(float place)
    {
        float multipier = maxPlacement - startingPlacement;

        gameObject.transform.localPosition = new Vector3(startingPlacement + (multipier * place), gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("Amount of material you have in storage: " + m_materialValue);
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
