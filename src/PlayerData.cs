/*
 * PlayerData holds one player's state: resource stocks, research progress and queue, home planet,
 * colonies, an event log and an optional AI. The constructor only stores the network ID, so
 * InitPlayerData must run before almost anything else, because it creates the data handler, value
 * handler, event pool and tech queue. SetPlayerPlanet must follow InitPlayerData, since it moves
 * the event pool. Each round, PlayerRoundStart refreshes the value handler from the home planet's
 * buildings and starts the AI turn. UpdateResources rebuilds the stocks from planet production,
 * and ResearchTech feeds science into the current tech and advances the queue when it completes.
 */
using Interplanetary;
using UnityEngine;
using System.Collections.Generic;


public class PlayerData
{

	/// <summary>
	/// Assigned only in the constructor; the private setter keeps other classes from changing it.
	/// </summary>
	public Identifier PlayerNetworkID { get; private set; }

	/// <summary>
	/// Ordered research queue. Index 0 becomes the current tech in SetNextTechnologyQueue. It stays
	/// null until InitPlayerData runs.
	/// </summary>
	List<TechNode> m_technologyQueue;
	TechNode m_currentTech;
	TechNode m_techGoal;

	/// <summary>
	/// Set by SetPlayerPlanet. PlayerRoundStart, the production getters and
	/// UpdatePlayerIntelligence all dereference it, so they throw if called before it is set.
	/// </summary>
	GameObject m_playerPlanet;

	GameDataHandler m_playerDataHandler;
	PlayerValueHandler m_playerValueHandler;

	/// <summary>
	/// Replaced, not accumulated, by AddBaseEnergyPerTurn. GetPlayerEnergyProduction adds it on top
	/// of the planet's output.
	/// </summary>
	int m_base_energy_per_turn;
	/// <summary>
	/// Overwritten by UpdateResources each time, so unspent energy does not carry over. Material,
	/// by contrast, accumulates.
	/// </summary>
	int m_energy;
	int m_material;

	int m_intelligence;
	int m_counterIntelligence;
	int m_science;

	int m_scienceProduction;
	int m_energyProduction;
	int m_materialProduction;

	/// <summary>
	/// Zero means no planet has been assigned yet. GetPlayerHomePlanetID logs an error in that
	/// case.
	/// </summary>
	int m_homePlanetInstanceID;

	PlayerTurnStatus m_playerTurnStatus;

	public enum PlayerTurnStatus
	{
		Waiting,
		Active,
		Finished
	}

	EventLogManager m_playerEventLogManager;
	GameObject m_playerEventPool;

	public bool m_playerIsAI;
	public AICore m_playerAICore;

	/// <summary>
	/// Read once, when InitPlayerData names the event pool. A name set after InitPlayerData does
	/// not rename the pool.
	/// </summary>
	string m_playerListName = string.Empty;
	List<GameObject> m_playerColonies = new List<GameObject>();

	public PlayerData(Identifier networkId)
	{
		PlayerNetworkID = networkId;

		m_intelligence = 0;
		m_counterIntelligence = 0;
	}

	/// <summary>
	/// Pulls every value list out of the scene transition storage into a per-player
	/// GameDataHandler, so each player works on its own tech tree.
	/// </summary>
	public void InitPlayerData(SceneTransitionStorage _t)
	{
		m_playerDataHandler = new GameDataHandler();
		m_playerDataHandler.SetPlayerStartValueNode(_t.playerStartValues);
		m_playerDataHandler.SetBuildingValueList(_t.buildingValues);
		m_playerDataHandler.SetTechValueList(_t.techTreeNodes);
		m_playerDataHandler.SetCityValueList(_t.cityValues);
		m_playerDataHandler.SetTownValueList(_t.townValues);
		m_playerDataHandler.SetProjectileValueList(_t.projectileValues);
		m_playerDataHandler.SetProjectValueList(_t.projectValues);

		m_playerDataHandler.SetUpgradeList(_t.upgradeNodes);

		m_playerValueHandler = new PlayerValueHandler();

		// With the default empty list name, the object is named just "EventPool".
		m_playerEventPool = new GameObject(m_playerListName + "EventPool");
		m_playerEventLogManager = new EventLogManager(m_playerEventPool);

		m_technologyQueue = new List<TechNode>();
	}

	public void PlayerRoundStart()
	{
		// Needs both the planet and InitPlayerData, because it reads the planet's building list
		// and uses m_playerValueHandler.
		m_playerValueHandler.UpdatePlayerValueHandler(GameManager.GetCurrentGameManager.CurrentGameDataHandler, m_playerDataHandler, m_playerPlanet.GetComponent<CelestialBody>().GetBuildinglist(), this);

		if (m_playerIsAI)
		{
			m_playerAICore.TurnStartAI();
		}
	}

	public EventLogManager GetPlayerEventLogManager()
	{
		return m_playerEventLogManager;
	}

	

	public PlayerTurnStatus GetPlayerActiveStatus()
	{
		return m_playerTurnStatus;
	}

	public void SetPlayerActiveStatus(PlayerTurnStatus playerStatus)
	{
		m_playerTurnStatus = playerStatus;
	}



	public void SetPlayerResearchGoal(TechNode currentGoal)
	{
		m_techGoal = currentGoal;
	}

	/// <summary>
	/// Linear search of the player's tech tree. The first node with a matching ID wins. An empty ID
	/// or an ID that matches nothing leaves the current goal unchanged.
	/// </summary>
	public void SetPlayerResearchGoalID(string _id)
	{
		if (_id != string.Empty)
		{
			foreach (TechNode item in m_playerDataHandler.GetTechTree())
			{
				if (item.ID == _id)
				{
					m_techGoal = item;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same lookup as SetPlayerResearchGoalID, but the result becomes the tech being researched.
	/// </summary>
	public void SetPlayerCurrentTechResearchID(string _id)
	{
		if (_id != string.Empty)
		{
			foreach (TechNode item in m_playerDataHandler.GetTechTree())
			{
				if (item.ID == _id)
				{
					m_currentTech = item;
					break;
				}
			}
		}
	}

	public void SetPlayerCurrentTechResearch(TechNode currentResearch)
	{
		m_currentTech = currentResearch;
	}




	/// <summary>
	/// Returns null when no goal is set, including after SetNextTechnologyQueue clears it at the
	/// end of the queue.
	/// </summary>
	public TechNode GetPlayerResearchGoal()
	{
		if (m_techGoal != null)
		{
			return m_techGoal;
		}

		return null;
	}

	public TechNode GetPlayerCurrentResearch()
	{
		if (m_currentTech != null)
		{
			return m_currentTech;
		}

		return null;
	}

	public void SetTechnologyToQueue(TechNode techQueue)
	{
		m_technologyQueue.Add(techQueue);
	}

	public void ClearTechnologyQueue()
	{
		m_technologyQueue.Clear();
	}

	/// <summary>
	/// List.Remove drops only the first matching entry. The "finished" event is logged even when
	/// the tech was not in the queue.
	/// </summary>
	public void RemoveFromTechnologyQueue(TechNode finishedTech)
	{
		m_technologyQueue.Remove(finishedTech);

		m_playerEventLogManager.AddViewChangeEvent(EventLog_BaseEvent.EventSubCategory.Research, 1, "Technology research finished!", "Finished researching " + finishedTech.name + ".", EventLog_BaseEvent.EventIconType.research_Ready_event, Color.cyan, ViewManager.GameView.TechTreeView);
	}

	/// <summary>
	/// Example: with queue [A, B], ResearchTech removes finished A, leaving [B], and B becomes
	/// current. With an empty queue, the current tech and the goal are cleared, the player is told
	/// to pick again, and the technology UI is rebuilt.
	/// </summary>
	public void SetNextTechnologyQueue()
	{
		if (m_technologyQueue.Count > 0)
		{
			SetPlayerCurrentTechResearch(m_technologyQueue[0]);
		}
		else
		{
			SetPlayerCurrentTechResearch(null);
			SetPlayerResearchGoal(null);
			ClearTechnologyQueue();

			m_playerEventLogManager.AddViewChangeEvent(EventLog_BaseEvent.EventSubCategory.Research, 1, "Research queue finished!", "Go and select your next technology to research.", EventLog_BaseEvent.EventIconType.research_Ready_event, Color.cyan, ViewManager.GameView.TechTreeView);

			GUI_Manager.GetInstance().GetTechnologyUI().InitTechnologyUI();
		}
	}

	public string GetPlayerListName()
	{
		return m_playerListName;
	}

	public void SetPlayerListName(string playerListName)
	{
		m_playerListName = playerListName;
	}

	/// <summary>
	/// Assumes the object has a CelestialBody component; without one, setting the owner throws.
	/// </summary>
	public void SetPlayerPlanet(GameObject playerPlanet)
	{

		m_homePlanetInstanceID = playerPlanet.GetInstanceID();

		m_playerPlanet = playerPlanet;
		m_playerPlanet.GetComponent<CelestialBody>().GetSetPlanetOwner = this;

		// Placing the event pool at the planet and parenting it there keeps it moving with the
		// planet.
		m_playerEventPool.transform.position = m_playerPlanet.transform.position;
		m_playerEventPool.transform.parent = m_playerPlanet.transform;
	}

	public int GetPlayerHomePlanetID()
	{
		if (m_homePlanetInstanceID == 0)
		{
			Debug.LogError("Player: " + m_playerListName + " homeplanet ID is ZERO!!");
		}

		return m_homePlanetInstanceID;
	}

	public void AddColonyToList(GameObject colonyPlanet)
	{
		Debug.Log(colonyPlanet.name + " added to " + m_playerListName + " colony list");
		Debug.Log("colony list count: " + m_playerColonies.Count);
		m_playerColonies.Add(colonyPlanet);

	}

	public List<GameObject> GetPlayerColonies()
	{
		return m_playerColonies;
	}

	public GameObject GetPlayerPlanet()
	{
		if (m_playerPlanet != null)
		{
			return m_playerPlanet;
		}

		Debug.LogError("Playerplanet not set.");

		return null;
	}



	public int GetPlayerEnergy()
	{
		return m_energy;
	}

	public void SetPlayerEnergy(int _energy)
	{
		m_energy = _energy;
	}

	public void SetPlayerMaterial(int _material)
	{
		m_material = _material;
	}

	/// <summary>
	/// Spends only when there is enough. Example: with 5 energy, using 7 returns false and leaves
	/// 5, while using 5 returns true and leaves 0.
	/// </summary>
	public bool UsePlayerEnergy(int amountToUse)
	{
		if (m_energy < amountToUse)
		{
			return false;
		}

		m_energy -= amountToUse;
		return true;
	}

	public bool CheckPlayerEnergy(int amountToCheck)
	{
		if (m_energy < amountToCheck)
		{
			return false;
		}

		return true;
	}

	public int GetPlayerMaterial()
	{
		return m_material;
	}

	/// <summary>
	/// Adds every amount with no checks. Note that the parameter order differs from
	/// AddMaterialsToPlayer.
	/// </summary>
	public void YieldPlayer(int _material, int _intelligence, int _counterIntelligence, int _science, int _energy)
	{
		m_material += _material;
		m_intelligence += _intelligence;
		m_counterIntelligence += _counterIntelligence;
		m_science += _science;
		m_energy += _energy;
	}

	public bool UsePlayerMaterial(int amountToUse)
	{
		if (m_material < amountToUse)
		{
			return false;
		}

		m_material -= amountToUse;
		return true;
	}

	public bool CheckPlayerMaterial(int amountToCheck)
	{
		if (m_material < amountToCheck)
		{
			return false;
		}

		return true;
	}

	public bool CheckPlayerScience(int amountToCheck)
	{
		if (m_science < amountToCheck)
		{
			return false;
		}

		return true;
	}

	public bool CheckPlayerIntel(int amountToCheck)
	{
		if (m_intelligence < amountToCheck)
		{
			return false;
		}

		return true;
	}

	public bool CheckPlayerCounterIntel(int amountToCheck)
	{
		if (m_counterIntelligence < amountToCheck)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Unlike the Use methods, this always takes the resources and clamps at zero. Example: 3
	/// material minus 5 gives -2, which becomes 0.
	/// </summary>
	public void ForceTakePlayerResources(int _material, int _energy)
	{
		m_material -= _material;

		if (m_material <= 0) m_material = 0;

		m_energy -= _energy;

		if (m_energy <= 0) m_energy = 0;
	}

	public int GetPlayerIntelligence()
	{
		return m_intelligence;
	}

	public int GetPlayerIntelligenceProduction()
	{
		// When the planet has no CelestialBody, this logs and returns 0. The other production
		// getters follow the same pattern.
		if (m_playerPlanet.GetComponent<CelestialBody>() != null)
		{
			return m_playerPlanet.GetComponent<CelestialBody>().GetIntelligenceProduction();
		}
		Debug.Log("Couldn't find CelestialBody from planet.");
		return 0;
	}

	public int GetPlayerGlobalScienceProduction()
	{
		if (m_playerPlanet.GetComponent<CelestialBody>() != null)
		{
			return m_playerPlanet.GetComponent<CelestialBody>().GetScienceProduction();
		}
		Debug.Log("Couldn't find CelestialBody from planet.");
		return 0;
	}

	public int GetPlayerCounterIntelligence()
	{
		return m_counterIntelligence;
	}

	public int GetPlayerCounterIntelligenceProduction()
	{
		if (m_playerPlanet.GetComponent<CelestialBody>() != null)
		{
			return m_playerPlanet.GetComponent<CelestialBody>().GetCounterIntelligenceProduction();
		}
		Debug.Log("Couldn't find CelestialBody from planet.");
		return 0;
	}

	public int GetPlayerBaseProduction()
	{
		return m_base_energy_per_turn;
	}

	/// <summary>
	/// Example: planet energy 10 plus base 5 returns 15. Without a CelestialBody it returns 0, and
	/// the base is not added either.
	/// </summary>
	public int GetPlayerEnergyProduction()
	{
		if (m_playerPlanet.GetComponent<CelestialBody>() != null)
		{
			return (m_playerPlanet.GetComponent<CelestialBody>().GetEnergyProduction()) + (m_base_energy_per_turn);
		}
		Debug.Log("Couldn't find CelestialBody from planet.");
		return 0;
	}

	public int GetPlayerMaterialProduction(bool _mineMaterials)
	{
		if (m_playerPlanet.GetComponent<CelestialBody>() != null)
		{
			return m_playerPlanet.GetComponent<CelestialBody>().GetMaterialProduction(_mineMaterials);
		}
		Debug.Log("Couldn't find CelestialBody from planet.");
		return 0;
	}

	/// <summary>
	/// Material adds planet production, energy is replaced with its production, and science
	/// restarts from zero. Science production is counted only from round 2 on, so round 1 yields 0
	/// science.
	/// </summary>
	public void UpdateResources()
	{
		m_material += GetPlayerMaterialProduction(true);
		m_energy = GetPlayerEnergyProduction();
		m_science = 0;


		if (GameManager.GetCurrentGameManager.GetCurrentGameRound() >= 2)
		{
			m_science += GetPlayerGlobalScienceProduction();
		}
	}

	/// <summary>
	/// Overwrites both stocks with the current production instead of adding to them.
	/// </summary>
	public void UpdatePlayerIntelligence()
	{
		m_intelligence = m_playerPlanet.GetComponent<CelestialBody>().GetIntelligenceProduction();
		m_counterIntelligence = m_playerPlanet.GetComponent<CelestialBody>().GetCounterIntelligenceProduction();
	}

	public List<TechNode> GetPlayerTechnologyTree()
	{
		return m_playerDataHandler.GetTechTree();
	}

	public GameDataHandler GetPlayerDataHandler()
	{
		return m_playerDataHandler;
	}

	/// <summary>
	/// Checks per-turn costs against the stocks. Science is compared with the passed _science, not
	/// m_science, and production with _productionLeft. Neither science nor production is deducted
	/// here. Example: with 10 material, a turn cost of 4 leaves 6.
	/// </summary>
	public bool TryTurnResourcesForProject(ProjectNode _project, int _productionLeft, int _science)
	{
		if (_project.Material_cost_turn <= m_material && _project.Energy_cost_turn <= m_energy && _project.Science_cost_turn <= _science
			&& _project.Intelligence_cost_turn <= m_intelligence && _project.Counterintelligence_cost_turn <= m_counterIntelligence && _project.Production_cost_turn <= _productionLeft)
		{
			m_material -= _project.Material_cost_turn;
			m_energy -= _project.Energy_cost_turn;
			m_intelligence -= _project.Intelligence_cost_turn;
			m_counterIntelligence -= _project.Counterintelligence_cost_turn;

			return true;
		}
		return false;
	}

	/// <summary>
	/// Build costs are checked and deducted for all five stocks, including m_science. Production is
	/// only compared with _productionLeft.
	/// </summary>
	public bool TryBuildresourcesForProject(ProjectNode _project, int _productionLeft)
	{
		if (_project.Material_cost_build <= m_material && _project.Energy_cost_build <= m_energy && _project.Science_cost_build <= m_science && _project.Intelligence_cost_build <= m_intelligence && _project.Counterintelligence_cost_build <= m_counterIntelligence && _project.Production_cost_build <= _productionLeft)
		{
			m_material -= _project.Material_cost_build;
			m_energy -= _project.Energy_cost_build;
			m_science -= _project.Science_cost_build;
			m_intelligence -= _project.Intelligence_cost_build;
			m_counterIntelligence -= _project.Counterintelligence_cost_build;

			return true;
		}
		return false;
	}

	/// <summary>
	/// Parameter order starts with energy, unlike YieldPlayer, which starts with material.
	/// </summary>
	public void AddMaterialsToPlayer(int _energy, int _material, int _science, int _intelligence, int _counterintelligence)
	{
		m_energy += _energy;
		m_material += _material;
		m_science += _science;
		m_intelligence += _intelligence;
		m_counterIntelligence += _counterintelligence;
	}

	public void AddBaseEnergyPerTurn(int _energy)
	{
		m_base_energy_per_turn = _energy;
	}

	/// <summary>
	/// Passes the whole science stock to the node; m_science is not reduced here. A true result
	/// means the tech is done, and then the queue advances.
	/// </summary>
	public void ResearchTech()
	{
		if (m_currentTech != null)
		{


			if (m_currentTech.ResearchNode(m_science))
			{
				RemoveFromTechnologyQueue(m_currentTech);
				SetNextTechnologyQueue();
			}
		}
	}

	public void PrintValues()
	{
		Debug.Log("Intelligence: " + m_intelligence + ", CounterIntelligence: " + m_counterIntelligence);

		if (GetPlayerCurrentResearch() != null)
		{
			Debug.Log("Researching " + GetPlayerCurrentResearch().name + ", " + GetPlayerCurrentResearch().tech_research_left + " left.");
		}
		else
		{
			Debug.Log("Player not researching anything.");
		}

		m_playerValueHandler.PrintResearchedTechs(m_playerDataHandler);
	}

	/// <summary>
	/// The AICore is created once and kept. Setting this to false only makes PlayerRoundStart skip
	/// the AI, and setting it back to true reuses the same core.
	/// </summary>
	public void SetPlayerAI(bool _AI)
	{
		m_playerIsAI = _AI;

		if (m_playerIsAI == true && m_playerAICore == null)
		{
			m_playerAICore = new AICore(this);
			Debug.Log("Player " + GetPlayerListName() + " is now AI.");
		}
	}

}

/// <summary>
/// An empty component: Start and Update do nothing.
/// </summary>
public class PlayerViewScript : MonoBehaviour
{
	void Start()
	{
	}
	void Update()
	{
	}
}
