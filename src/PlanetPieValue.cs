/*
 * Sets a pie sprite's fill from a fraction, clamping it so it never drops to zero or goes past
 * one.
 */
using UnityEngine;

public class PlanetPieValue : MonoBehaviour
{
    private UIFilledSprite planetPie;

    private void Awake()
    {
        planetPie = GetComponent<UIFilledSprite>();
    }

    public void SetPlanetPie(float fillPie)
    {
        //Clamping the fill amount of the pie.
        if (fillPie <= 0)
        {
            fillPie = 0.0001f;
        }
        if (fillPie > 1)
        {
            fillPie = 1f;
        }

        planetPie.fillAmount = fillPie;
    }
}
