using UnityEngine;
using NLog;

using Interplanetary;

/// <summary>
/// This is a specific script, used for celestial bodies that are able to build buildings.
/// </summary>
public class PlayerPlanetScript : CelestialBody
{
	/// <summary>
	/// Set through GetSetPlayerPlanet; nothing else in this class reads or changes it.
	/// </summary>
	private bool m_setAsPlayerPlanet = false;
	/// <summary>
	/// Set through GetSetActivePlayerPlanet; nothing else in this class reads or changes it.
	/// </summary>
	private bool m_isCurrentActivePlanet = false;
	
	public Material PowerGridMaterial; // Material for powerGrid lines. Set in inspector.
	public Color PowerGridEnabledColor = Color.yellow;
	public Color PowerGridDisabledColor = Color.gray;
	public Material PowerGridInRange; // Set in inspector.
	public Material PowerGridOutOfRange; // Set in inspector.
	public PowerGrid PowerGrid;
	/// <summary>
	/// Handed to the PowerGrid constructor in InitPlayerCelestialBody, so it must be assigned
	/// before that call.
	/// </summary>
	public GameObject PowerGridAnimation;
	
	public Texture BuildingPlacementTexture; // Texture that is drawn on ground when placing a building
	public GameObject PlayerNameTextPrefab;
	
	public GameObject BuildingTargetingPrefab;

    /// <summary>
    /// The id of the player who at the beginning of the match owns the planet.
    /// </summary>
    public Identifier HomeOwnerNetworkID { get; set; }

	/// <summary>
	/// Order matters: the base body is initialised first, then the power grid is built around the
	/// animation object, then the owner name label. The prefab field is replaced by its own
	/// instance, so a second call would clone that instance rather than the prefab.
	/// </summary>
	public void InitPlayerCelestialBody(Identifier id) {
		
		this.InitCelestialBody(id);

        this.PowerGrid = new PowerGrid(this.PowerGridAnimation);

        this.PlayerNameTextPrefab = (GameObject)GameObject.Instantiate(this.PlayerNameTextPrefab);
        this.PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().Init(this.gameObject);
	}

	public Texture GetBuildingPlacementTexture()
	{
		return this.BuildingPlacementTexture;
	}
	
	public override void UpdateCelestialBody()
	{
		base.UpdateCelestialBody();
	}	
	
	public bool GetSetPlayerPlanet
	{
		get { return m_setAsPlayerPlanet; }
		set { m_setAsPlayerPlanet = value; }
	}
	
	public bool GetSetActivePlayerPlanet
	{
		get { return m_isCurrentActivePlanet; }
		set { m_isCurrentActivePlanet = value; }	
	}
	
	
	public void PrintPowerLinks()
	{
		Debug.Log ("Printing powergrids.");
		Debug.Log ("--------------------");
		
		for(int i = 0; i< PowerGrid.m_PowerGridLinks.Count; i++)
		{


		}
		
		Debug.Log ("--------------------");
	}

    /// <summary>
    /// Reports each building's power links to the server before the base end-of-turn step runs.
    /// With no buildings, nothing is sent.
    /// </summary>
    public override void ProcessEndOfturn()
    {
        foreach (var building in this.m_buildings)
        {
            NetworkMultiplayer.TellServerPowerLinksWereModified(building);
        }

        base.ProcessEndOfturn();
    }
}
