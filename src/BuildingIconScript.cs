/*
 * Runs the floating icon set above one building. The owner must call InitBuildingIcons before
 * Unity calls Start, because Start and every refresh method read the stored building. Start shows
 * the name and then branches once: a building with BuildingCityScript hides its health bar and
 * sets up its population slots, and any other BaseBuilding gets a health bar sized to StartHealth.
 * Both branches then create the power-slot icons and set the no-power indicator. While the icons
 * are shown, Update turns them toward the main camera each frame, and ShowBuildingIcons toggles
 * every widget together.
 */
using UnityEngine;

public class BuildingIconScript : MonoBehaviour {

	/// <summary>
	/// Set only by InitBuildingIcons; if it is still null, Start throws on its first component
	/// lookup.
	/// </summary>
	private GameObject m_parentBuilding;


	public UITexture BuildingIconTexture = null;

	public BuildingIdDebugUpdater BuildingIDIcon = null;
	public BuildingHealth BuildingHealtIcon = null;
	public CityPopulationHealth BuildingCityPopulationIcon = null;
	public PowerConnectorIcons BuildingPowerConnectorIcons = null;
	public NoPowerIconController BuildingFlashingNoPowerIcon = null;

	// Use this for initialization
	void Start () 
	{
		SetBuildingName();

		if(m_parentBuilding.GetComponent<BuildingCityScript>())
		{
			SetHealthBarActive(false);
			SetCityRefToCityPopulation(m_parentBuilding);
			InitCityPopulationSlot();
			CreateBuildingPowerSlotIcons();
			UpdateBuildingPoweredStatus();
		}
		else if(m_parentBuilding.GetComponent<BaseBuilding>())
		{
			InitBuildingHealth(m_parentBuilding.GetComponent<BaseBuilding>().StartHealth);
			CreateBuildingPowerSlotIcons();
			UpdateBuildingPoweredStatus();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{

		if( m_isLookAtEnabled)
		{
			this.gameObject.transform.LookAt(Camera.main.transform.position);

			// This assignment replaces the rotation LookAt just set, so the final orientation is
			// the camera's local rotation turned 180 degrees about the icon's own Y axis.
			this.gameObject.transform.rotation = Camera.main.transform.localRotation;
			this.gameObject.transform.Rotate(0, 180, 0, Space.Self);
		}

	}

	/// <summary>
	/// ShowBuildingIcons(false) clears this, so hidden icons stop rotating.
	/// </summary>
	private bool m_isLookAtEnabled = true;

	void SetCameraLookAt(bool lookAtEnabled)
	{
		m_isLookAtEnabled = lookAtEnabled;
	}

	public void InitBuildingIcons(GameObject buildingObject)
	{
		m_parentBuilding = buildingObject;
	}
	public void SetDebugId()
	{
		if(m_parentBuilding.GetComponent<BaseBuilding>().BuildingNetworkId != null)
		{
			BuildingIDIcon.SetBuildingDebugId(m_parentBuilding.GetComponent<BaseBuilding>().BuildingNetworkId.ToString());
		}
	}
	public void SetBuildingName()
	{
		// Without a network id, no name is written.
		if(m_parentBuilding.GetComponent<BaseBuilding>().BuildingNetworkId != null)
		{
			if(m_parentBuilding.GetComponent<BuildingUnderConstScript>() != null)
			{
				// A building still under construction shows its target name in gray. The name
				// lookups go through this icon's own transform parent, so the icon has to be
				// parented to the building.
				BuildingIDIcon.SetBuildingDebugId( this.gameObject.transform.parent.GetComponent<BuildingUnderConstScript>().GetActualBuildingName());
				BuildingIDIcon.SetColor(Color.gray);
			}
			else
			{
				BuildingIDIcon.SetBuildingDebugId( this.gameObject.transform.parent.GetComponent<BaseBuilding>().name);
			}

		}
	}

	public void ShowBuildingIcons(bool state)
	{
		// Visibility is passed on as an alpha: false gives 0 and true gives 1.
		float stateFloat = 0;


		SetCameraLookAt(state);

		if(state == true)
		{
			stateFloat = 1;
		}

		// Each widget is optional and is skipped when unassigned, but BuildingIconTexture below is
		// used without a check.
		if(BuildingHealtIcon != null)
		{
			BuildingHealtIcon.Setvisibility(stateFloat);
		}

		if(BuildingCityPopulationIcon != null)
		{
			BuildingCityPopulationIcon.Setvisibility(stateFloat);
		}

		if(BuildingPowerConnectorIcons != null)
		{
			BuildingPowerConnectorIcons.Setvisibility(stateFloat);
		}

		if(BuildingFlashingNoPowerIcon != null)
		{
			BuildingFlashingNoPowerIcon.Setvisibility(stateFloat);
		}

		if(BuildingIDIcon != null)
		{
			BuildingIDIcon.Setvisibility(stateFloat);
		}

		BuildingIconTexture.alpha = stateFloat;

		// Power slot icons and powered status are refreshed every time the icons are shown, after
		// the widgets are visible again.
		if(state == true)
		{
			UpdateBuildingAllPowerIcons();
		}


	}


	// buildingIcon
	public void SetBuildingIcon(Texture iconTexture)
	{
		BuildingIconTexture.mainTexture = iconTexture;
	}



	// health
	public void InitBuildingHealth(int maxHealth)
	{
		BuildingHealtIcon.InitHealthBar(maxHealth);
	}

	public void UpdateBuildingHealth(int currentHealth)
	{
		BuildingHealtIcon.UpdateHealthBar(currentHealth);
	}

	public void UpdateBuildingHealth()
	{
		// This overload reads the current Hitpoints from the building itself instead of taking
		// them as an argument.
		int currentHealth = m_parentBuilding.GetComponent<BaseBuilding>().Hitpoints;
		BuildingHealtIcon.UpdateHealthBar(currentHealth);
	}

	// population

	public void UpdatePopulationSlot()
	{
		BuildingCityPopulationIcon.UpdateCityPopulation();
	}
	// populationHealth
	public void SetHealthBarActive(bool state)
	{
		BuildingHealtIcon.SetHealthBarActive(state);
	}
	public void SetPopulationSlotsActive(bool state)
	{
		BuildingCityPopulationIcon.SetPopulationHealthActive(state);
	}
	public void SetCityRefToCityPopulation(GameObject thisCity)
	{
		BuildingCityPopulationIcon.SetCityToPopulationSlot(thisCity);
	}
	public void InitCityPopulationSlot()
	{
		BuildingCityPopulationIcon.InitCityPopulation();
	}



	// power

	public void UpdateBuildingAllPowerIcons()
	{
		UpdateBuildingPowerSlotIcons();
		UpdateBuildingPoweredStatus();
	}


	public void UpdateBuildingPowerSlotIcons()
	{
		// Passes the building's Power_connectors and its free grid slot count. The Create variant
		// below builds the icons once from Start, and this one refreshes them later.
		BuildingPowerConnectorIcons.UpdatePowerConnectorIcons(m_parentBuilding.GetComponent<BaseBuilding>().Power_connectors, m_parentBuilding.GetComponent<BaseBuilding>().GetFreePowerGridSlots());
	}

	public void CreateBuildingPowerSlotIcons()
	{
		BuildingPowerConnectorIcons.CreatePowerConnectorIcons(m_parentBuilding.GetComponent<BaseBuilding>().Power_connectors, m_parentBuilding.GetComponent<BaseBuilding>().GetFreePowerGridSlots());
	}

	public void UpdateBuildingPoweredStatus()
	{	
		// Cities are always reported as powered, while other buildings report their own powered
		// state; both pass the building's visibility.
		if(m_parentBuilding.GetComponent<BuildingCityScript>() != null)
		{
			BuildingFlashingNoPowerIcon.SetPowerStatus(true, m_parentBuilding.GetComponent<BaseBuilding>().GetBuildingVisible());
		}
		else
		{
			BuildingFlashingNoPowerIcon.SetPowerStatus(m_parentBuilding.GetComponent<BaseBuilding>().IsBuildingPowered(), m_parentBuilding.GetComponent<BaseBuilding>().GetBuildingVisible());
		}
	}
}
