using UnityEngine;

/// <summary>
/// Shows how much of the home planet's material is left as a pie, and in its tooltip how many turns
/// it will last.
/// </summary>
public class PlanetResourceBar : MonoBehaviour
{
    // For the bar visual
    private float maxWidth;
    private float currentValue;
    private float maxValue;

    private int m_planetMaterialTotal;          //The total amount of material this planet started with.
    private int m_platetMaterialLeft;           //The total amount of material the planet has left.

    private int m_materialMiningSpeed;          //The amount of material this planet'\s mining facility mines a turn.
    private int m_turnsLeft;                    //This planet will be depleated after n turns.

    //Should be activated and updated once.
    public void InitPlanetBar()
    {
        // Both values are read from the current player's planet, so it must have a CelestialBody.
        m_planetMaterialTotal = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetTotalPlanetMaterial();
        m_platetMaterialLeft = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetCurrentMaterialPool();

        setPlanetMaterial(m_platetMaterialLeft, m_planetMaterialTotal);
    }

    //should be called by manager whenever materialBuildingOrbitSystem is called.
    public void CalculatePlanetMateriaLeftInTurns(int materiaYieldPerTurn)
    {
        //Calculating; The amount of turns this planet will prolonge the players game for to add to the current gamemode.
        m_materialMiningSpeed = materiaYieldPerTurn;

        // Zero yield gives infinity here, and casting that to int is undefined.
        float calc = currentValue / materiaYieldPerTurn;
        // Rounds to whole turns, e.g. 1250 left / 100 per turn = 12.5, which becomes 12 by
        // banker's rounding.
        calc = Mathf.Round(calc * 1f) / 1f;

        m_turnsLeft = (int)calc;
    }

    public void setPlanetMaterial(int materiaLeft, int materiaPool)
    {
        currentValue = materiaLeft;
        maxValue = materiaPool;

        //Divided by max
        float calc = currentValue / maxValue;

        gameObject.GetComponentInChildren<PlanetPieValue>().SetPlanetPie(calc);
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("Material left on our planet: " + m_platetMaterialLeft + "\n" +
                                                                          "Material mined per turn: " + m_materialMiningSpeed + "\n" +
                                                                          "Material left for: " + m_turnsLeft + " turns");
        }
        else
        {
            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
        }
    }
}
