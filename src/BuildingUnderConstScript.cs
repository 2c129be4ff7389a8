using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Interplanetary;

public class BuildingUnderConstScript : BaseBuilding
{
    private GameObject m_actualBuildingPreFab;
    private bool m_FirstUpdateRun;
    private Texture m_constIconTexture;
    private int m_constructionTurnCounter;
    private PlayerData m_buildingOwner;
    private GameObject m_defenceRangePlane;
    private bool m_wasFinishedBuilding; // in case the building is finished in the function CreateActualBuilding()
    private int m_realVisibility;
    /// <summary>
    /// Very high visibility during the first turn so a scan shows the new building.
    /// </summary>
    private int m_firstTurnVisibility = 999;

    public void InitProtoBuilding(PlayerData _buildingOwner, GameObject _buildingPreFab)
    {

		GetBuildingValues(_buildingOwner, _buildingPreFab.GetComponent<BaseBuilding>().BuildingType);
       
        // The true visibility is kept to restore it from the second turn on.
        m_realVisibility = Visibility;
        Visibility = m_firstTurnVisibility;//to see building after scanning

        
        m_actualBuildingPreFab = _buildingPreFab;
        m_buildingOwner = _buildingOwner;


        //visual display of the weapon system range
        if (_buildingPreFab.GetComponent<BuildingDefenceSystemScript>() != null)
        {
            // Range plane sized by this building's range radius and parented so it moves with it;
            // shown only while selected.
            m_defenceRangePlane = (GameObject)Instantiate(_buildingPreFab.GetComponent<BuildingDefenceSystemScript>().RangePlanePrefab);
            m_defenceRangePlane.renderer.material.color = Color.red;
            m_defenceRangePlane.transform.position = gameObject.transform.position;
            m_defenceRangePlane.transform.LookAt(gameObject.transform);
            m_defenceRangePlane.transform.localScale = new Vector3(Building_range_radius, Building_range_radius, 1);
            m_defenceRangePlane.transform.rotation = gameObject.transform.rotation;
            m_defenceRangePlane.transform.parent = gameObject.transform;

        }


        BuildingColor = m_actualBuildingPreFab.GetComponent<BaseBuilding>().BuildingColor;
        BuildingPlacementSound = m_actualBuildingPreFab.GetComponent<BaseBuilding>().BuildingPlacementSound;
        // The under-construction icon is kept for the world icon, while the finished building's
        // icon is shown elsewhere.
        m_constIconTexture = BuildingIconMainTexture;
        BuildingIconMainTexture = m_actualBuildingPreFab.GetComponent<BaseBuilding>().BuildingIconMainTexture; //under const has its own icon


        // Runs last because the values copied above are read from the finished prefab first.
        InitBuilding(_buildingOwner);
    }

    public override void BuildingRoundStartActions()
    {
        // call this after a new round has started
        m_constructionTurnCounter += 1;

        //Visibility is set back to normal after 2nd turn, so that building under construction can be scanned
        if(m_constructionTurnCounter > 1 && Visibility != m_realVisibility)
        {
            Visibility = m_realVisibility;
        }

        //finish building after all construction turns have been used
        if (m_constructionTurnCounter >= Construction_turns)
        {
            // Runs before the base round actions, so those see this building already marked as not
            // alive.
            CreateActualBuilding();
        }
        base.BuildingRoundStartActions();
	}

    private void CreateActualBuilding()
    {
        gameObject.GetComponent<SphereCollider>().enabled = false;
        // The field now points to the live instance, not the prefab; GetActualBuildingType and
        // GetActualBuildingPrefab return that instance from here on.
        m_actualBuildingPreFab = (GameObject)Instantiate(m_actualBuildingPreFab);

        m_actualBuildingPreFab.transform.position = gameObject.transform.position;
        m_actualBuildingPreFab.transform.rotation = gameObject.transform.rotation;

        m_actualBuildingPreFab.GetComponent<BaseBuilding>().InitBuilding(m_buildingOwner);
        // The new building takes over the same network and owner IDs so the server refers to it
        // unchanged.
        m_actualBuildingPreFab.GetComponent<BaseBuilding>().BuildingNetworkId = gameObject.GetComponent<BaseBuilding>().BuildingNetworkId;
        m_actualBuildingPreFab.GetComponent<BaseBuilding>().OwnerNetworkId = gameObject.GetComponent<BaseBuilding>().OwnerNetworkId;

        // Replace existing references to this building with the new one 
        GameManager.GetCurrentGameManager.ManuallyBuildBuilding(m_actualBuildingPreFab.gameObject, m_actualBuildingPreFab.gameObject.GetComponent<BaseBuilding>().BuildingNetworkId, gameObject.transform.parent.gameObject.GetComponent<CelestialBody>().PlanetNetworkID);
		
		//the new building takes the place of this one
        // all relationships with this building will continue to work as it was the new building

		//copy powergrid links from the old building to the new one
		List<GameObject> connections = new List<GameObject>(this.PowerGridBuildings);

		for (int i = 0; i < connections.Count; i++)
		{
			LinkBuildingsWithPowergrid(m_actualBuildingPreFab, connections[i]);
		}

		//remove old power grid link
		RemoveAllPowerGridLinks();


		UpdatePowerGrid();
        // Set here so callers can tell a finish happened this round.
        m_wasFinishedBuilding = true;
		this.m_isAlive = false;
	}

    public string GetActualBuildingName()
    {
        return name;
    }

    public bool GetWasBuildingFinished()
    {
        return m_wasFinishedBuilding;
    }

    public int GetTurnsLeftUntilFinished()
    {
        // Can go to zero or below once the counter reaches the turn count.
        return Construction_turns - m_constructionTurnCounter;
    }

	public override void UpdateBuilding()
	{
		if (m_isBuilt == true && m_FirstUpdateRun == false)
		{
			BuildingWorldIcon.GetComponent<BuildingIconScript>().SetBuildingIcon(m_constIconTexture);
			// At least one turn, so a zero or negative setting still finishes on the next round
			// start.
			if (Construction_turns <= 0)
			{
				Construction_turns = 1;
			}
			m_FirstUpdateRun = true;
		}

        if(m_defenceRangePlane != null)
        {
            DefenceRadiusIndicatorUpdate();
        }

		base.UpdateBuilding();
	}

    private void DefenceRadiusIndicatorUpdate()
    {
        if (m_isBuilt == true)
        {
            
            if(m_isSelected == true && m_defenceRangePlane.renderer.enabled == false)
            {
                m_defenceRangePlane.renderer.enabled = true;

            }

            if (m_isSelected == false && m_defenceRangePlane.renderer.enabled == true)
            {
                m_defenceRangePlane.renderer.enabled = false;
            }
        }
        
    }

    public Interplanetary.BuildingType GetActualBuildingType()
    {
        return m_actualBuildingPreFab.GetComponent<BaseBuilding>().BuildingType; 
    }

    public GameObject GetActualBuildingPrefab()
    {
        return m_actualBuildingPreFab;
    }
}
