using System.Collections.Generic;
using UnityEngine;
using Interplanetary;

/// <summary>
/// Holds the loaded data tables and answers lookups by ID. The setters fill the lists, and the
/// getters return the stored lists themselves, so callers that change a returned list change this
/// handler's data.
/// </summary>
public class GameDataHandler
{
	private List<BuildingValueNode> m_buildingValueList;
	private List<TechNode> m_techNodeList;
	private List<CityValueNode> m_cityValueList;
	private List<TownValueNode> m_townValueList;
	private List<ProjectileValueNode> m_projectileValueList;
	private List<ProjectNode> m_projectValueList;

	private PlayerStartValueNode m_playerStartValues;
	private CameraValueNode m_cameraValues;
	private CityNameNode m_cityNameList;
	private List<UpgradeNode> m_upgrades;
	
	//------------------CONSTRUCTOR-------------------------
	public GameDataHandler()
	{
		m_playerStartValues = new PlayerStartValueNode();
		m_buildingValueList = new List<BuildingValueNode>();
		m_techNodeList = new List<TechNode>();
		m_cityValueList = new List<CityValueNode>();
		m_townValueList = new List<TownValueNode>();
		m_projectileValueList = new List<ProjectileValueNode>();
		m_projectValueList = new List<ProjectNode>();
		m_cityNameList = new CityNameNode();
		m_upgrades = new List<UpgradeNode>();
	}
	
	//-------------------READING DATAFILES FUNCTIONS-----------------

	public void ReadPlayerDataFiles()
	{

	}

	// Load CitynameFile to GameDataHandler
	public void ReadCityNameDataFiles()
	{
		// Replaces the name list built in the constructor, so a file that fails to load leaves
		// whatever the builder returned.
		m_cityNameList = CityNameNodeBuilder.ConstructNameNodeList(FilePaths.GetPathToDataFile("city_names.txt"));
	}
	
	/// <summary>
	/// Reads from the first building row only, so at least one building must be loaded first. On an
	/// empty list the index throws.
	/// </summary>
	public float GetPowerLinkMinWidth()
	{
		return m_buildingValueList[0].Powergrid_min_line_size;
	}

	public float GetPowerLinkMaxWidth()
	{
		return m_buildingValueList[0].Powergrid_max_line_size;
	}

	// Camera-functions
	public CameraValueNode ReadCameraData()
	{
		m_cameraValues = new CameraValueNode();
		m_cameraValues.ReadCameraValues(FilePaths.GetPathToDataFile("camera_values.txt"));

		return m_cameraValues;
	}
	// PlayerStartValueNode-functions
	public PlayerStartValueNode GetPlayerStartValues()
	{
		return m_playerStartValues;
	}

	//----------------------- BUILDINGVALUE-FUNCTIONS ---------------------------
    public BuildingValueNode GetBuildingValues(string _buildingName)
	{
		for(int i = 0; i < m_buildingValueList.Count; i++)
		{
			if(m_buildingValueList[i].ID == _buildingName)
			{
				return m_buildingValueList[i];
			}
		}
	
		Debug.LogWarning("Didn't find building. Did you give the right building name? Name given: " + _buildingName + ".");
		return null;
	}
    
	/// <summary>
	/// Returns the list of BuildingValueNodes.
	/// </summary>
	public List<BuildingValueNode> GetBuildingList()
	{
		return m_buildingValueList;
	}

	//----------------------- Project FUNCTIONS ----------------
	/// <summary>
	/// Gets the project values.
	/// </summary>
	/// <returns>The project values.</returns>
	/// <param name="_projectName">Project name.</param>
	public ProjectNode GetProjectValues(string _projectName)
	{
		for(int i = 0; i < m_projectValueList.Count; i++)
		{
			if(m_projectValueList[i].ID == _projectName)
			{
				return m_projectValueList[i];
			}
		}
		Debug.Log("Didn't find project. Did you give the right project name? Name given: " + _projectName + ".");
		return null;
	}

	/// <summary>
	/// Returns the list of ProjectNodes.
	/// </summary>
	public List<ProjectNode> GetProjectList()
	{
		return m_projectValueList;
	}

	//----------------------- ProjectileValue-FUNCTIONS -------------
	/// <summary>
	/// Gets the projectile values.
	/// </summary>
	/// <returns>The projectile values.</returns>
	/// <param name="_projectileName">Projectile name.</param>
	public ProjectileValueNode GetProjectileValues(string _projectileName)
	{
		for(int i = 0; i < m_projectileValueList.Count; i++)
		{
			if(m_projectileValueList[i].id == _projectileName)
			{
				return m_projectileValueList[i];
			}
		}
		Debug.LogWarning("Didn't find projectile. Did you give the right projectile name?");
		return null;
	}

	//----------------------- TECHNODE-FUNCTIONS ---------------------
	/// <summary>
	/// Returns the full tech tree.
	/// </summary>
	public List<TechNode> GetTechTree()
	{
		return m_techNodeList;
	}

	/// <summary>
	/// Gets the TechNode from ID.
	/// </summary>
	/// <returns>The tech node.</returns>
	/// <param name="_techID">Tech ID.</param>
	public TechNode GetTechNode(string _techID)
	{
		for(int i = 0; i < m_techNodeList.Count; i++)
		{
			if(m_techNodeList[i].ID == _techID)
			{
				return m_techNodeList[i];
			}
		}
		Debug.LogWarning("Couldn't find tech with ID (" + _techID + ").");
		return null;
	}

	/// <summary>
	/// Gets the amount of technologies that haven't been researched yet.
	/// </summary>
	/// <returns>The amount of technologies that haven't been researched yet.</returns>
	public int GetUnResearchedTechs()
	{
		int amount_left = m_techNodeList.Count;
		for (int i = 0; i < m_techNodeList.Count; i++)
		{
			if (m_techNodeList[i].IsResearched())
			{
				amount_left--;
			}
		}
		return amount_left;
	}

	/// <summary>
	/// Gets the city value.
	/// </summary>
	/// <returns>The city value.</returns>
	/// <param name="_cityID">City ID.</param>
	public CityValueNode GetCityValue(string _cityID)
	{
		for(int i = 0; i < m_cityValueList.Count; i++)
		{
			if(m_cityValueList[i].ID == _cityID)
			{
				return m_cityValueList[i];
			}
		}
		Debug.LogWarning("Didn't find city. Did you give the right city name?");
		return null;
	}
	/// <summary>
	/// Gets the list of city values.
	/// </summary>
	public List<CityValueNode> GetCityValueList()
	{
		return m_cityValueList;
	}

	/// <summary>
	/// Gets the town value given by _townID.
	/// </summary>
	/// <param name="_townID">Town ID.</param>
	public TownValueNode GetTownValue(int _townID)
	{
		if(_townID < m_townValueList.Count)
		{
			return m_townValueList[_townID];
		}
		else if(m_townValueList.Count != 0)
		{
			Debug.LogWarning("Illegal indexvalue in GetTownValue().");
			return null;
		}
		Debug.LogWarning("TownValueList is empty.");
		return null;
	}

	/// <summary>
	/// Gets the city name list.
	/// </summary>
	public CityNameNode GetCityNameList()
	{
		return m_cityNameList;
	}

	/// <summary>
	/// Returns an empty list both when the ID is unknown and when the tech is already researched.
	/// Only the warning tells those two cases apart.
	/// </summary>
	public List<string> CreatePathList(string _techID)
	{
		for(int i = 0; i < m_techNodeList.Count; i++)
		{
			if(m_techNodeList[i].ID == _techID)
			{
				if(m_techNodeList[i].IsResearched())
				{
					Debug.LogWarning("Tech " + m_techNodeList[i].name + " already researched. Returning empty list.");
				}
				else
				{
					return CreatePathList(m_techNodeList[i]);
				}
			}
		}
		return new List<string>();
	}

	/// <summary>
	/// Creates a path for easier access to children.
	/// </summary>
	/// <param name="_node">Node.</param>
	public List<string> CreatePathList(TechNode _node)
	{
		List<string> pathSolution = new List<string>();

		NodeToList(_node.ID, pathSolution);

		return pathSolution;
	}
	/// <summary>
	/// Recursively adds the tech-IDs to a list.
	/// </summary>
	private void NodeToList(string _parent, List<string> _path)
	{
		List<string> n_parentList = new List<string>();
		List<string> n_techReqList = new List<string>();
		for(int i = 0; i < m_techNodeList.Count; i++)
		{
			// An ID with no matching node keeps both lists empty, so it is still added as a leaf.
			if(m_techNodeList[i].ID == _parent)
			{
				n_parentList = m_techNodeList[i].parentIDList;
				n_techReqList = m_techNodeList[i].techReqIDList;
				break;
			}
		}
		for(int i = 0; i < n_parentList.Count; i++)
		{
			// A shared ancestor reached by two routes is added once, because the second route
			// finds it already in the path.
			if(_path.Contains(n_parentList[i]))
			{
				continue;
			}
			NodeToList(n_parentList[i], _path);
		}
		for(int i = 0; i < n_techReqList.Count; i++)
		{
			if(_path.Contains(n_techReqList[i]))
			{
				continue;
			}
			NodeToList(n_techReqList[i], _path);
		}
		// Added only after all prerequisites so that the list order stays valid.
		_path.Add(_parent);
	}

	/// <summary>
	/// Same as GetTechNode but silent on a miss.
	/// </summary>
	public TechNode GetTechNodeById(string _id)
	{
		for(int i = 0; i < m_techNodeList.Count; i++)
		{
			if(m_techNodeList[i].ID == _id)
			{
				return m_techNodeList[i];
			}
		}
		return null;
	}

	//----------------------- Setters/Getters FUNCTIONS ---------------------
	/// <summary>
	/// Sets the building value list.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetBuildingValueList(List<BuildingValueNode> _n)
	{
		// Copies the list but not the nodes, so later changes to the caller's list do not affect
		// this one, while changes to the nodes do.
		m_buildingValueList = new List<BuildingValueNode>(_n);
	}

	/// <summary>
	/// Sets the tech value list from _n.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetTechValueList(List<TechNode> _n)
	{
		// Appends to the existing list instead of replacing it, so calling this twice duplicates
		// every tech.
		for(int i = 0; i < _n.Count; i++)
		{
			// Each tech is cloned so that research progress here does not touch the source nodes.
			// Its ID lists and boost dictionary stay shared.
			m_techNodeList.Add(_n[i].CopyNode());
		}
	}

	/// <summary>
	/// Sets the city value list from _n.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetCityValueList(List<CityValueNode> _n)
	{
		m_cityValueList = new List<CityValueNode>(_n);
	}

	/// <summary>
	/// Sets the town value list from _n.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetTownValueList(List<TownValueNode> _n)
	{
		m_townValueList = new List<TownValueNode>(_n);
	}

	/// <summary>
	/// Sets the projectile value list from _n.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetProjectileValueList(List<ProjectileValueNode> _n)
	{
		m_projectileValueList = new List<ProjectileValueNode>(_n);
	}

	/// <summary>
	/// Sets the project values.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetProjectValueList(List<ProjectNode> _n)
	{
		// Appends like SetTechValueList, so repeated calls add duplicates.
		for(int i = 0; i < _n.Count; i++)
		{
			m_projectValueList.Add(_n[i].CopyNode());
		}
	}

	/// <summary>
	/// Sets the start values.
	/// </summary>
	/// <param name="_n">N.</param>
	public void SetPlayerStartValueNode(PlayerStartValueNode _n)
	{
		m_playerStartValues = _n;
	}


	public void SetUpgradeList(List<UpgradeNode> _upgrades)
	{
		// Stores the caller's list itself, and a null passed here is only caught later by
		// GetUpgrades.
		m_upgrades = _upgrades;
	}
	public List<UpgradeNode> GetUpgrades()
	{
		// Falls back to an empty list so that callers can iterate. GetUpgrade does not go through
		// this check.
		if(m_upgrades == null)
		{
			Debug.LogError("m_upgrades is NULL, Something broke!!");
			m_upgrades = new List<UpgradeNode>();
		}

		return m_upgrades;
	}
	public UpgradeNode GetUpgrade(string _upgradeId)
	{
		for(int i = 0; i < m_upgrades.Count; i++)
		{
			// string.Equals is ordinal and accepts nulls on either side.
			if(string.Equals(_upgradeId, m_upgrades[i].Id))
				return m_upgrades[i];
		}

		Debug.LogWarning("No upgrade found with id: " + _upgradeId);
		return null;
	}
}
