/*
 * Refreshes the whole resource HUD through three inspector-assigned references. Both ResourceBar
 * instances recompute from the current player, and the planet bar re-reads its planet's material
 * totals. The getters return those references unchanged.
 */
using UnityEngine;

public class RecourceUIScript : MonoBehaviour
{
    public ResourceBar energyBar;
    public ResourceBar materialBar;
    public PlanetResourceBar planetBar;

    public void UpdateRecourceUI()
    {
        GetMaterialRecourceBar().UpdateResourceBar();
        GetEnergyRecourceBar().UpdateResourceBar();
        GetPlanetRecourceBar().InitPlanetBar();
    }

    /////Getters
    public ResourceBar GetEnergyRecourceBar()
    {
        return energyBar;
    }

    public ResourceBar GetMaterialRecourceBar()
    {
        return materialBar;
    }

    public PlanetResourceBar GetPlanetRecourceBar()
    {
        return planetBar;
    }
}
