/*
 * Runs a computer-controlled player's turn as a step loop. TurnStartAI must run first each turn:
 * it picks research, splits the player's energy into a shoot budget and a build budget, collects
 * unpowered buildings, picks a random enemy planet and fills the shoot, build and power-grid
 * modules with tickets. UpdateAI is then called repeatedly. Each call advances shooting, and once
 * shooting reports done, it moves the unspent shoot budget to building and advances building and
 * power-grid work. When building is done and the unpowered count stops changing, the AI records
 * its turn time and ends the turn through the game manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;

public class AICore
{
    private PlayerData m_player;

    /// <summary>
    /// One handler, created with a reference back to this core, is shared by the build, shoot and
    /// powergrid modules.
    /// </summary>
    private AITicketHandler m_ticketHandler;
    private AISolarSimulator m_solarSimulator;

    /// <summary>
    /// Set by UpdateAI when the turn's work is done and cleared at the start of TurnStartAI.
    /// </summary>
    private bool m_AIReady;

    //Possible Building targets for this turn
    public GameObject m_targetPlanet;
    public List<GameObject> m_targetBuildings;

    //To be build in AI this turn
    private List<TicketBuild> m_buildTickets;

    //To be shot in AI this turn
    private List<TicketShoot> m_shootTickets;
    /// <summary>
    /// Filled instead of the normal shoot tickets when a powered railgun superweapon exists; while
    /// it is non-empty, UpdateAI only advances shooting.
    /// </summary>
    private List<TicketShoot> m_superShootTickets;

    //Buildings to be connected to powergrid this turn
    private List<TicketPowergrid> m_powergridTickets;

    private BuildModule m_buildModule;
    private ShootModule m_shootModule;
    private PowerGridModule m_powergridModule;

    /// <summary>
    /// Real time at which the current turn started. TurnStartAI restarts it only when
    /// m_turnTimerReset is set, which UpdateAI does after ending a turn, so the first turn is timed
    /// from construction.
    /// </summary>
    private float m_turnTimer;
    /// <summary>
    /// Duration of every finished turn, kept for the running average.
    /// </summary>
    private List<float> m_turnTimes;
    public bool m_turnTimerReset;

    /// <summary>
    /// The core's own copy of the build budget: set from the energy split in TurnStartAI, lowered
    /// by UseResources and replaced by the build module's leftovers when the turn ends.
    /// GetToBeBuiltList and the next TurnStartAI read it.
    /// </summary>
    private int m_material;
    private int m_energy;

    /// <summary>
    /// Leftovers of the previous turn, zero before the first finished turn; GetToBeBuiltList
    /// compares them with 300 and 400 to decide on defenses, power, mines and intel hubs.
    /// </summary>
    private int m_materialLastTurn;
    private int m_energyLastTurn;

    /// <summary>
    /// Unpowered ticket count seen at the last check. It persists across turns, so the first check
    /// of a turn compares against the last turn's final count.
    /// </summary>
    private int m_powergridTicketAmount;
    /// <summary>
    /// Shares of the player's energy for building and shooting; the constructor replaces these
    /// defaults with a random split that sums to 1.
    /// </summary>
    private float m_energyToBuild = 0.3f;
    private float m_energyToShoot = 0.7f;

    /// <summary>
    /// Set by GetToBeBuiltList when the asteroid superweapon is queued; UpdateAI acts on it once
    /// and clears it.
    /// </summary>
    private bool m_buildSuperWeapon;
    /// <summary>
    /// Recomputed in every TurnStartAI: true if any building on the own planet has the railgun
    /// superweapon component.
    /// </summary>
    private bool m_superWeaponBuilt;

    /// <summary>
    /// Set by BuildingHasTakenDamage; nothing in this class clears it, so once set it adds defense
    /// tickets to every later build list.
    /// </summary>
    private bool m_buildingsTakingDamage;
    public int _index = 5;

    //Debugging values
    private bool m_debugEnabled;

    /// <summary>
    /// Creates the modules around one shared ticket handler and picks a random energy split for
    /// this AI.
    /// </summary>
    public AICore(PlayerData _player)
    {
        if (m_debugEnabled) Debug.LogWarning("AICore initialized for " + _player.GetPlayerListName());
        m_player = _player;

        m_ticketHandler = new AITicketHandler(this);
        // The simulator reads the solar system from the game manager when it is built, so a solar
        // system must exist before an AICore is created.
        m_solarSimulator = new AISolarSimulator();

        m_targetBuildings = new List<GameObject>();

        m_buildTickets = new List<TicketBuild>();
        m_shootTickets = new List<TicketShoot>();
        m_superShootTickets = new List<TicketShoot>();
        m_powergridTickets = new List<TicketPowergrid>();

        m_buildModule = new BuildModule(m_ticketHandler);
        m_shootModule = new ShootModule(m_ticketHandler);
        m_powergridModule = new PowerGridModule(m_ticketHandler);

        m_turnTimes = new List<float>();
        m_turnTimer = Time.realtimeSinceStartup;


        // A shoot share of 0.45, for example, gives 45% of energy to shooting and 55% to building;
        // GetToBeResearchedList also uses this share to order research.
        float shootRatio = Random.Range(0.2f, 0.7f);
        m_energyToShoot = shootRatio;
        m_energyToBuild = 1.0f - shootRatio;
    }

    /// <summary>
    /// Clears readiness first, so a ready flag left from the previous turn cannot end the new turn
    /// on the first UpdateAI call.
    /// </summary>
    public void TurnStartAI()
    {
        if(m_turnTimerReset)
        {
            m_turnTimer = Time.realtimeSinceStartup;
            m_turnTimerReset = false;
        }

        m_AIReady = false;

        // Research is chosen only when no goal is set. Researched nodes are removed walking
        // backwards, so RemoveAt does not skip entries, and the first remaining tech in priority
        // order is started.
        if(m_player.GetPlayerResearchGoal() == null)
        {
            List<string> researchOptions = GetToBeResearchedList();
            for (int i = researchOptions.Count - 1; i >= 0; i--) if (m_player.GetPlayerDataHandler().GetTechNode(researchOptions[i]).IsResearched()) researchOptions.RemoveAt(i);
            if (researchOptions.Count > 0) AIResearch(researchOptions[0]);
        }

        m_superWeaponBuilt = false;
        // If the asteroid superweapon is unlocked but last turn's budget is below both its energy
        // and material cost, the split moves to 80% building to save up. These are fields, so the
        // new split carries into later turns until it is changed again.
        if (m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").isEnabled)
        {
            if (m_energy < m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Power_cost_build && m_material < m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Material_cost_build)
            {
                m_energyToBuild = 0.8f;
                m_energyToShoot = 0.2f;
            }
        }

        // Any railgun superweapon on the planet flips the split to 80% shooting, overriding the
        // block above, and stops GetToBeBuiltList from queueing another asteroid.
        for (int i = 0; i < GetBuildingList().Count; i++)
        {
            if(GetBuildingList()[i].GetComponent<BuildingSuperWeaponRailgunScript>() != null)
            {
                m_energyToBuild = 0.2f;
                m_energyToShoot = 0.8f;
                m_superWeaponBuilt = true;
            }
        }

        // Casts truncate: with 1000 energy and a 0.7 shoot share, 700 goes to shooting and 300 to
        // building. All material goes to building.
        int shootResources = (int)(m_player.GetPlayerEnergy() * m_energyToShoot);
        int buildResources = (int)(m_player.GetPlayerEnergy() * m_energyToBuild);
        int materialResources = m_player.GetPlayerMaterial();

        m_energy = buildResources;
        m_material = materialResources;

        if (m_debugEnabled) Debug.LogWarning("TurnStartAI initialized for " + m_player.GetPlayerListName() + ". Resources for building(material/energy): " + materialResources + "/" + buildResources + " (" + m_energyToBuild + "). Resources for shooting(energy): " + shootResources + " (" + m_energyToShoot + ").");

        // Budgets must be set before GetToBeBuiltList runs at the end, because that method reads
        // the shoot module's energy and can cut the build module's material.
        m_buildModule.ResetResources();
        m_buildModule.GiveResources(buildResources, materialResources);

        m_shootModule.ResetResources();
        m_shootModule.GiveResources(shootResources, 0);

        // Only finished, unpowered, non-ruin buildings with a free grid slot qualify. Non-city
        // buildings are inserted at the front and cities are appended, so other buildings are
        // handed power first; inserting at index 0 also reverses their order.
        m_powergridTickets.Clear();
        for(int i = 0; i < GetBuildingList().Count; i++)
        {
            if (!GetBuildingList()[i].GetComponent<BaseBuilding>().IsBuildingPowered() && GetBuildingList()[i].GetComponent<BuildingUnderConstScript>() == null && GetBuildingList()[i].GetComponent<BuildingRuins>() == null && GetBuildingList()[i].GetComponent<BaseBuilding>().GetFreePowerGridSlots() > 0)
            {
                if(GetBuildingList()[i].GetComponent<BuildingCityScript>() == null) m_powergridTickets.Insert(0, new TicketPowergrid(GetBuildingList()[i]));
                else m_powergridTickets.Add(new TicketPowergrid(GetBuildingList()[i]));
            }
        }
        m_powergridModule.SetPowergridList(m_powergridTickets);

        // With no other players the target is null, and FindBuildingsToTarget then returns null as
        // well.
        m_targetPlanet = FindRandomTargetPlanet();
        m_targetBuildings = FindBuildingsToTarget(m_targetPlanet);
        // Runs one powergrid pass right away; its returned list is not used here.
        m_powergridModule.UpdatePowergridModule();

        // All shoot tickets aim at the chosen planet. When any powered railgun superweapon exists,
        // only the superweapon tickets go to the shoot module.
        m_shootTickets.Clear();
        for(int i = 0; i < GetWeapons().Count; i++) m_shootTickets.Add(new TicketShoot(GetWeapons()[i], m_targetPlanet, m_player));
        m_superShootTickets.Clear();
        for(int i = 0; i < GetSuperWeapons().Count; i++) m_superShootTickets.Add(new TicketShoot(GetSuperWeapons()[i], m_targetPlanet, m_player));
        if (m_superShootTickets.Count > 0) m_shootModule.SetShootTickets(m_superShootTickets);
        else m_shootModule.SetShootTickets(m_shootTickets);


        m_buildTickets.Clear();
        // The build list is made last so that it sees this turn's budgets and superweapon flag.
        m_buildModule.SetBuildTickets(GetToBeBuiltList());
    }

    /// <summary>
    /// Called repeatedly after TurnStartAI; each call performs at most one or two build steps.
    /// </summary>
    public void UpdateAI()
    {
        // Runs once after the asteroid was queued. That ticket is first in the build list, so all
        // shoot energy moves to building and one build step starts the superweapon; shooting has
        // no energy left this turn.
        if(m_buildSuperWeapon && !m_superWeaponBuilt)
        {
            if (m_debugEnabled) Debug.LogWarning(m_player.GetPlayerListName() + " building Superweapon!");
            m_buildModule.GiveResources(m_shootModule.GetEnergyLeft(), 0);
            m_shootModule.ResetResources();

            m_buildModule.UpdateBuildModule(m_powergridModule.UpdatePowergridModule());
            m_buildSuperWeapon = false;
        }

        // While superweapon shoot tickets exist, each call only advances shooting.
        if (m_superShootTickets.Count > 0) m_shootModule.UpdateShootModule();
        else
        {
            // Shooting reports true once its ticket list is empty, and its leftover energy and
            // material then join the build budget. Resetting right after the transfer means later
            // calls move zero, so nothing is counted twice.
            if (m_shootModule.UpdateShootModule())
            {
                m_buildModule.GiveResources(m_shootModule.GetEnergyLeft(), m_shootModule.GetMaterialLeft());
                m_shootModule.ResetResources();

                // Building reports true when its list is empty. The turn ends only when the
                // unpowered ticket count matches the previous check (3 then 3); a change such as 3
                // then 2 stores 2 and waits for another call.
                if (m_buildModule.UpdateBuildModule(m_powergridModule.UpdatePowergridModule()))
                {
                    if (m_powergridTicketAmount == m_powergridModule.UpdatePowergridModule().Count) m_AIReady = true;
                    else m_powergridTicketAmount = m_powergridModule.UpdatePowergridModule().Count;
                }
            }
        }

        if(m_AIReady)
        {
            // The leftover build budget becomes next turn's starting m_material and m_energy and
            // the last-turn values read by GetToBeBuiltList.
            m_materialLastTurn = m_material = m_buildModule.GetMaterialLeft();
            m_energyLastTurn = m_energy = m_buildModule.GetEnergyLeft();

            // Average over all turns so far: turns of 12 s and 8 s give 10 s.
            float averageTime = 0;
            m_turnTimes.Add(Time.realtimeSinceStartup - m_turnTimer);
            for (int i = 0; i < m_turnTimes.Count; i++) averageTime += m_turnTimes[i];
            averageTime /= m_turnTimes.Count;
            if (m_debugEnabled) Debug.LogWarning(m_player.GetPlayerListName() + "(AI) ready. Turn(" + m_turnTimes.Count + ") calculated in " + m_turnTimes[m_turnTimes.Count - 1] + ". Average turn time: " + averageTime + ". AI Resources left(material/energy): " + m_material + "/" + m_energy);

            m_materialLastTurn = m_material;
            m_energyLastTurn = m_energy;
            // Announces the end of the turn, hands the turn over, and flags the timer to restart
            // at the next TurnStartAI.
            GameManager.GetCurrentGameManager.NetworkSendChatMessage("player_turn_end", true);
            GameManager.GetCurrentGameManager.SwitchPlayerTurn();
            m_turnTimerReset = true;
        }
    }

    /// <summary>
    /// Looked up fresh on every call; the loops below call it each iteration, so they see whatever
    /// the planet script holds at that moment.
    /// </summary>
    public List<GameObject> GetBuildingList() { return m_player.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildinglist(); }
    public GameObject GetPlanet() { return m_player.GetPlayerPlanet(); }
    public PlayerData GetPlayer() { return m_player; }
    public AISolarSimulator GetSolarSimulator() { return m_solarSimulator; }
    public bool IsAIReady() { return m_AIReady; }
    public int GetEnergy() { return m_energy; }
    public int GetMaterial() { return m_material; }
    /// <summary>
    /// Changes only the core's copies; the module budgets are kept separately.
    /// </summary>
    public void UseResources(int _material, int _energy)
    {
        m_energy -= _energy;
        m_material -= _material;
    }

    /// <summary>
    /// Tickets are listed in priority order. BuildModule works from index 0 and drops any ticket it
    /// cannot afford, so earlier entries get the budget first.
    /// </summary>
    public List<TicketBuild> GetToBeBuiltList()
    {
        List<string> tickets = new List<string>();
        List<TicketBuild> ticketStack = new List<TicketBuild>();


        // When the asteroid superweapon is unlocked and not built, it is queued first if both
        // budgets strictly exceed its costs. Otherwise half of the build module's material is
        // taken away this turn, so 301 leaves 151.
        if(m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").isEnabled && !m_superWeaponBuilt)
        {
            if (m_energy > m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Power_cost_build && m_material > m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Material_cost_build)
            {
                tickets.Add("attack_asteroid");
                m_buildSuperWeapon = true;
            }
            else m_buildModule.GiveResources(0, -(m_buildModule.GetMaterialLeft() / 2));
        }
        // One weapon is queued if the shoot budget covers all existing weapons plus one more;
        // missiles replace railguns once they are unlocked.
        if (m_player.GetPlayerDataHandler().GetBuildingValues("attack_missile").isEnabled)
        {
            if (EnoughEnergyToShootAll(m_player.GetPlayerDataHandler().GetBuildingValues("attack_missile").Power_cost_use)) tickets.Add("attack_missile");
        }
        else
        {
            if (EnoughEnergyToShootAll(m_player.GetPlayerDataHandler().GetBuildingValues("attack_railgun").Power_cost_use)) tickets.Add("attack_railgun");
        }

        // A defense is queued when both last-turn leftovers exceed 400 or damage has been seen;
        // forcefields replace kinetic defenses once they are unlocked.
        if ((m_materialLastTurn > 400 && m_energyLastTurn > 400) || m_buildingsTakingDamage)
        {
            if (m_player.GetPlayerDataHandler().GetBuildingValues("defense_forcefield").isEnabled) tickets.Add("defense_forcefield");
            else tickets.Add("defense_kinetic");
        }

        // A power plant is queued when energy production is below the asteroid build cost and less
        // than 300 energy was left. The mine check below works the same way for material.
        if(m_player.GetPlayerEnergyProduction() < m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Power_cost_build && m_energyLastTurn < 300)
        {
            if (m_player.GetPlayerDataHandler().GetBuildingValues("power_nuclear").isEnabled) tickets.Add("power_nuclear");
            else tickets.Add("power_solar");
        }
        if (m_player.GetPlayerMaterialProduction(false) < m_player.GetPlayerDataHandler().GetBuildingValues("attack_asteroid").Material_cost_build && m_materialLastTurn < 300)
        {
            tickets.Add("mine_normal");
        }
        // An intel hub is queued only when last turn's leftovers were spare and
        // counter-intelligence production is below 60.
        if (m_materialLastTurn > 300 && m_energyLastTurn > 400 && m_player.GetPlayerDataHandler().GetBuildingValues("intel_hub").isEnabled && m_player.GetPlayerCounterIntelligenceProduction() < 60)
        {
            tickets.Add("intel_hub");
        }
        // Another power plant is queued while energy production is under 2000.
        if(m_player.GetPlayerEnergyProduction() < 2000)
        {
            if (m_player.GetPlayerDataHandler().GetBuildingValues("power_nuclear").isEnabled) tickets.Add("power_nuclear");
            else tickets.Add("power_solar");
        }

        // Up to five more weapons, each check asking for one more weapon's use cost. With a cost
        // of 50 the extra needed is 50, 100, 150, 200 and 250 on top of existing weapons, so more
        // spare shoot energy queues more weapons.
        for (int i = 0; i < 5; i++)
        {
            if (m_player.GetPlayerDataHandler().GetBuildingValues("attack_missile").isEnabled)
            {
                if (EnoughEnergyToShootAll(m_player.GetPlayerDataHandler().GetBuildingValues("attack_missile").Power_cost_use * (i + 1))) tickets.Add("attack_missile");
            }
            else
            {
                if (EnoughEnergyToShootAll(m_player.GetPlayerDataHandler().GetBuildingValues("attack_railgun").Power_cost_use * (i + 1))) tickets.Add("attack_railgun");
            }
        }
        // Three filler rounds of power plant and mine, with a defense before each while damage is
        // flagged; whatever the budget cannot cover is dropped by BuildModule.
        for (int i = 0; i < 3; i++)
        {
            if ((m_buildingsTakingDamage))
            {
                if (m_player.GetPlayerDataHandler().GetBuildingValues("defense_forcefield").isEnabled) tickets.Add("defense_forcefield");
                else tickets.Add("defense_kinetic");
            }
            if (m_player.GetPlayerDataHandler().GetBuildingValues("power_nuclear").isEnabled) tickets.Add("power_nuclear");
            else tickets.Add("power_solar");
            tickets.Add("mine_normal");
        }
        // In the first two game rounds the whole list, including any asteroid ticket queued above,
        // is replaced by one solar plant and three mines.
        if(GameManager.GetCurrentGameManager.GetCurrentGameRound() < 2)
        {
            tickets.Clear();
            tickets.Add("power_solar");
            tickets.Add("mine_normal");
            tickets.Add("mine_normal");
            tickets.Add("mine_normal");
        }

        // The tickets start with no building to connect; BuildModule can assign one to power
        // plants later.
        for (int i = 0; i < tickets.Count; i++) ticketStack.Add(new TicketBuild(tickets[i], null, m_player));

        return ticketStack;
    }

    /// <summary>
    /// Research in priority order; TurnStartAI starts the first tech not yet researched. A shoot
    /// share above 0.6 puts asteroid tech before missiles.
    /// </summary>
    public List<string> GetToBeResearchedList()
    {
        List<string> researchList = new List<string>();

        if (m_energyToShoot > 0.6f)
        {
            researchList.Add("tech_asteroid");
            researchList.Add("tech_missile");
        }
        else
        {
            researchList.Add("tech_missile");
            researchList.Add("tech_asteroid");
        }
        researchList.Add("tech_science");
        researchList.Add("tech_shield");
        researchList.Add("tech_counter");
        researchList.Add("tech_energy3");
        researchList.Add("tech_material2");
        researchList.Add("tech_material");
        researchList.Add("tech_population");

        return researchList;
    }

    /// <summary>
    /// Powered weapon-system buildings other than the railgun superweapon; these get the normal
    /// shoot tickets.
    /// </summary>
    public List<GameObject> GetWeapons()
    {
        List<GameObject> weaponList = new List<GameObject>();
        for (int i = 0; i < GetBuildingList().Count; i++)
        {
            if(GetBuildingList()[i].GetComponent<BuildingWeaponSystemScript>() != null && GetBuildingList()[i].GetComponent<BaseBuilding>().IsBuildingPowered() && GetBuildingList()[i].GetComponent<BuildingSuperWeaponRailgunScript>() == null)
            {
                weaponList.Add(GetBuildingList()[i]);
            }
            if (GetBuildingList()[i].GetComponent<BuildingWeaponSystemScript>() != null && !GetBuildingList()[i].GetComponent<BaseBuilding>().IsBuildingPowered() && GetBuildingList()[i].GetComponent<BuildingSuperWeaponRailgunScript>() == null && m_debugEnabled) Debug.LogWarning(GetBuildingList()[i].name + " found for weaponlist, but it isn't powered.");
        }
        return weaponList;
    }
    /// <summary>
    /// Powered railgun superweapons, each inserted at the front, so the list is in reverse building
    /// order.
    /// </summary>
    public List<GameObject> GetSuperWeapons()
    {
        List<GameObject> weaponList = new List<GameObject>();
        for (int i = 0; i < GetBuildingList().Count; i++)
        {
            if (GetBuildingList()[i].GetComponent<BaseBuilding>().IsBuildingPowered() && GetBuildingList()[i].GetComponent<BuildingSuperWeaponRailgunScript>() != null)
            {
                weaponList.Insert(0, GetBuildingList()[i]);
            }
        }
        return weaponList;
    }
    
    public AITicketHandler GetTicketHandler() { return m_ticketHandler; }

    /// <summary>
    /// Every other player's planet is equally likely. The int overload of Random.Range excludes its
    /// upper bound, so r is a valid index whenever the list is non-empty.
    /// </summary>
    public GameObject FindRandomTargetPlanet()
    {
        List<GameObject> targetPlanets = new List<GameObject>();
        for (int i = 0; i < GameManager.GetCurrentGameManager.GetAllPlayers().Count; i++) if (GameManager.GetCurrentGameManager.GetAllPlayers()[i] != m_player) targetPlanets.Add(GameManager.GetCurrentGameManager.GetAllPlayers()[i].GetPlayerPlanet());
        int r = Random.Range(0, targetPlanets.Count);
        if (targetPlanets.Count > 0) return targetPlanets[r];
        return null;
    }

    /// <summary>
    /// Targets are the enemy's superweapons (laser or railgun) and cities; the method returns null
    /// when there is no planet.
    /// </summary>
    public List<GameObject> FindBuildingsToTarget(GameObject _planet)
    {
        if(_planet != null)
        {
            List<GameObject> buildings = new List<GameObject>();

            List<GameObject> targetBuildinglist = _planet.GetComponent<CelestialBody>().GetBuildinglist();
            for (int i = 0; i < targetBuildinglist.Count; i++)
            {
                if (targetBuildinglist[i].GetComponent<BuildingSuperWeaponLaserScript>() != null || targetBuildinglist[i].GetComponent<BuildingSuperWeaponRailgunScript>() != null) buildings.Add(targetBuildinglist[i]);
                if (targetBuildinglist[i].GetComponent<BuildingCityScript>() != null) buildings.Add(targetBuildinglist[i]);
            }

            return buildings;
        }

        return null;
    }

    /// <summary>
    /// Clears the player's tech queue and sets as current research the first tech on the path from
    /// CreatePathList that is not yet researched. It returns false when there is no path or
    /// everything on it is already researched.
    /// </summary>
    public bool AIResearch(string _techID)
    {
        List<string> processedQueue = m_player.GetPlayerDataHandler().CreatePathList(_techID);
        m_player.ClearTechnologyQueue();
        if (processedQueue != null)
        {
            for (int i = 0; i < processedQueue.Count; i++) if (!m_player.GetPlayerDataHandler().GetTechNode(processedQueue[i]).IsResearched()) //if tech is already researched, we dont have to start research
                    {
                        m_player.SetPlayerCurrentTechResearchID(processedQueue[i]);
                        return true; //only research first technology in sorted queue
                    }
        }
        return false;
    }

    public void BuildingHasTakenDamage()
    {
        if(!m_buildingsTakingDamage) m_buildingsTakingDamage = true;
    }

    public bool DebuggingEnabled()
    {
        return m_debugEnabled;
    }

    /// <summary>
    /// Adds the use cost of every finished weapon-system building, powered or not, to _energy and
    /// compares the total with the shoot module's remaining energy. Two weapons at 40 each plus 50
    /// need 130; exactly 130 left passes.
    /// </summary>
    public bool EnoughEnergyToShootAll(int _energy)
    {
        int neededEnergy = _energy;
        for (int i = 0; i < GetBuildingList().Count; i++)
        {
            if (GetBuildingList()[i].GetComponent<BuildingUnderConstScript>() == null) if (GetBuildingList()[i].GetComponent<BuildingWeaponSystemScript>() != null) neededEnergy += GetBuildingList()[i].GetComponent<BaseBuilding>().Energy_cost_use;
        }
        if (neededEnergy > m_shootModule.GetEnergyLeft()) return false;
        return true;
    }
}
