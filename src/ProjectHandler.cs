/*
 * City projects run through population-gated slots, each unlocked at an evenly spaced share of the
 * city's maximum population, plus a separate priority slot kept outside the list. A slot with a
 * project absorbs city production until its build cost is paid, then rolls against the success
 * rate and either becomes ready and active or is emptied. Active projects give their yields once
 * to the player, the city and every city on the player's planet. They age one turn per
 * HandlerUpdate while ready and are cleared at their Duration unless Permanent.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityProjectSlot
{
    public ProjectNode project;

    public CityProjectSlot(int _populationToUnlock)
    {
        populationToUnlock = _populationToUnlock;
        ClearProjectSlot();
    }

    #region properties

    /// <summary>
    /// Not reset by ClearProjectSlot; RunProjectUpdateCosts charges only slots where both this and
    /// isActive are true.
    /// </summary>
    public bool isBuilt { get; set; }

    //Is the project done producing?
    public bool isReady { get; set; }

    //Is the project providing yields to City and Player?
    public bool isYielded { get; set; }

    //Is the project active and producing?
    public bool isActive { get; set; }

    //Is the project slot available? Depends upon city population.
    public bool isEnabled { get; set; }

    /// <summary>
    /// Set to Production_cost_build by SetNewProject and may go negative in ProduceProject, where
    /// the excess is handed back.
    /// </summary>
    public int amountLeftToProduce { get; set; }

    //How many turns has passed since project was completed?
    public int turnsSinceReady { get; set; }

    //How many population this city needs in order to have this project slot?
    public int populationToUnlock { get; set; }

    #endregion //properties

    public void CheckIfSlotEnabled(int _population)
    {
        // A population at or above the threshold enables the slot, and dropping below it empties
        // the slot, discarding the project and its progress.
        if (populationToUnlock <= _population)
        {
            isEnabled = true;
        }
 
        else
        {
            isEnabled = false;
            ClearProjectSlot();
        }
    }

    public int ProduceProject(int _production)
    {
        amountLeftToProduce -= _production;
        // Example: 30 left and 50 production gives -20, so the roll happens and 20 is returned
        // whether the roll succeeds or fails. With 80 left, all 50 is absorbed and 0 is returned.
        if (amountLeftToProduce <= 0)
        {
            //Determine if the project succeeds or fails
            Random.seed = (int)Time.timeSinceLevelLoad;
            // Integer Range(0, 100) yields 0 to 99, and success needs roll <= Success_rate, so a
            // rate of 50 succeeds on 51 of the 100 values.
            int success_rate_dice = Random.Range(0, 100);
            if (success_rate_dice <= project.Success_rate)
            {
                Debug.Log("Project succeeded. " + success_rate_dice + " >= " + project.Success_rate + ".");
                //Success
                isReady = true;
                isActive = true;
            }
            else
            {
                Debug.Log("Project failed. " + success_rate_dice + " < " + project.Success_rate + ".");
                //Failed
                ClearProjectSlot();
            }

            //return the unused production to the handler
            return Mathf.Abs(amountLeftToProduce);
        }
        return 0;
    }

    public bool ProjectTooOld()
    {
        // Empty slots and permanent projects never expire; otherwise a project with Duration 3
        // expires once turnsSinceReady reaches 3.
        if (project != null && project.Duration <= turnsSinceReady && project.Permanent == false)
        {
            Debug.Log("Project " + project.name + " too old. Destroying it.");
            return true;
        }
        return false;
    }

    public void ClearProjectSlot()
    {
        // Leaves isBuilt, isEnabled and populationToUnlock untouched.
        project = null;
        isReady = false;
        isYielded = false;
        isActive = false;
        amountLeftToProduce = 0;
        turnsSinceReady = 0;
    }

    public void AddTurnToProject()
    {
        turnsSinceReady++;
    }

    public void SetNewProject(ProjectNode _project, PlayerData _player)
    {
        // If the limit is reached, the slot keeps whatever project it had and only a log message
        // results.
        if (IsProjectLimitFull(_project, _player) == false)
        {
            ClearProjectSlot();
            project = _project;
            isReady = false;
            isYielded = false;
            isActive = false;
            amountLeftToProduce = _project.Production_cost_build;
            turnsSinceReady = 0;
        }
        else
        {
            Debug.Log("There are already too many projects with this ID(" + _project.ID + ", " + _project.name + ").");
        }
    }

    private bool IsProjectLimitFull(ProjectNode _project, PlayerData _player)
    {
        List<GameObject> playerBuildings = _player.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildinglist();
        // Counts slots holding a project with this ID across every city on the player's planet,
        // including this slot's current project but no handler's priority slot. It returns true
        // once the count reaches Max_amount_at_once, so with a maximum of 2 the second match makes
        // it full.
        int num_of_projects = 0;

        for (int i = 0; i < playerBuildings.Count; i++)
        {
            if (playerBuildings[i].GetComponent<BuildingCityScript>())
            {
                List<CityProjectSlot> cityProject = playerBuildings[i].GetComponent<BuildingCityScript>().m_projectHandler.m_projectSlots;

                for (int j = 0; j < cityProject.Count; j++)
                {
                    if (cityProject[j].project != null && _project.ID == cityProject[j].project.ID)
                    {
                        num_of_projects++;

                        if (num_of_projects > _project.Max_amount_at_once - 1)
                        {
                            return true;
                        }
                    }
                }
            }          
        }

        return false;
    }
}

public class ProjectHandler
{
    public ProjectHandler(int _cityPopulationMax, int _maxProjectSlots)
    {
        m_projectSlots = new List<CityProjectSlot>();
        // Priority slot with threshold 0; it is not in m_projectSlots, so the per-slot loops never
        // produce, yield or age it.
        m_producedProject = new CityProjectSlot(0);

        //Create the new project slots
        for (int i = 0; i < _maxProjectSlots; i++)
        {
            // Cap 100 with 3 slots gives 33.33, 66.67 and 100, rounded to 33, 67 and 100; with 0
            // slots no slots are made.
            float multiplier = (i + 1) * ((float)_cityPopulationMax / _maxProjectSlots);
            int populationRequired = Mathf.RoundToInt(multiplier);
            m_projectSlots.Add(new CityProjectSlot(populationRequired));
        }
    }

    public CityProjectSlot m_producedProject { get; set; }
    public List<CityProjectSlot> m_projectSlots;

    public void RunProjectUpdateCosts(BaseBuilding _city, PlayerData _player)
    {
        // Reads the slots of the city's own handler rather than this instance's, and charges
        // per-turn costs only when the player's resource check for that project passes.
        List<CityProjectSlot> cityProjectSlot = _city.GetComponent<BuildingCityScript>().m_projectHandler.m_projectSlots;

        for (int i = 0; i < cityProjectSlot.Count; i++)
        {
            if (cityProjectSlot[i].isActive && cityProjectSlot[i].isBuilt && _player.TryTurnResourcesForProject(cityProjectSlot[i].project, _city.Production, _city.Base_science))
            {
                _city.Production -= cityProjectSlot[i].project.Production_cost_turn;
                _city.Base_science -= cityProjectSlot[i].project.Science_cost_turn;
            }
        }
    }

    public void YieldProjects(PlayerData _player, GameObject _city)
    {
        for (int i = 0; i < m_projectSlots.Count; i++)
        {
            //Run project and yield it
            if (m_projectSlots[i].isActive && !m_projectSlots[i].isYielded)
            {
                YieldProjectValues(m_projectSlots[i], _player, _city.GetComponent<BaseBuilding>());
            }
        }
    }

    public void ProduceProjects(BaseBuilding _city)
    {
        for (int i = 0; i < m_projectSlots.Count; i++)
        {
            if (m_projectSlots[i].project != null && !m_projectSlots[i].isReady)
            {
                //Produce project and return restproduction
                _city.Production = m_projectSlots[i].ProduceProject(_city.Production);
            }
        }
    }

    public void HandlerUpdate(int _productionAmount, PlayerData _player, BaseBuilding _city)
    {
        int cityPopulation = _city.Population;

        List<CityProjectSlot> m_projectPriorityList = new List<CityProjectSlot>();
        m_projectPriorityList.Clear();

        List<CityProjectSlot> m_timePriorityList = new List<CityProjectSlot>();
        m_timePriorityList.Clear();

        // Slots lost to a population drop are emptied first; then ready, active projects age a
        // turn and expired ones are cleared.
        CheckEnabledSlots(m_projectSlots, cityPopulation);
        ClearOldProjects(m_projectSlots);

        m_projectPriorityList = CreatePriorityList(m_producedProject, m_projectSlots);
        m_timePriorityList = CreateTimePriorityList(m_projectSlots);
    }

    /*
        Every project has a yield. These values are given to city and player. Project must be active and have resources to use for building.
    */
    private void YieldProjectValues(CityProjectSlot _project, PlayerData _player, BaseBuilding _city)
    {
        //Yield project for the project owner
        _player.YieldPlayer(0, _project.project.Intelligence_yield_build, _project.project.Counterintelligence_yield_build, 0, _project.project.Energy_yield_build);

        //Yield project for this cityproject
        _city.Base_science += _project.project.Science_yield_build;
        _city.Production += _project.project.Production_yield_build;
        _city.Base_morale += _project.project.Morale_yield_build;
        _city.Population += _project.project.Population_yield_build;

        //Yield global project for this city
        List<GameObject> playerBuildings = _player.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildinglist();

        // Global yields go to every city building on the player's planet, so the producing city
        // gets both local and global values if it is in that list.
        for (int i = 0; i < playerBuildings.Count; i++)
        {
            if (playerBuildings[i].GetComponent<BuildingCityScript>())
            {
                playerBuildings[i].GetComponent<BuildingCityScript>().Base_science += _project.project.Science_glo_yield_build;
                playerBuildings[i].GetComponent<BuildingCityScript>().Production += _project.project.Production_glo_yield_build;
                playerBuildings[i].GetComponent<BuildingCityScript>().Base_morale += _project.project.Morale_glo_yield_build;
                playerBuildings[i].GetComponent<BuildingCityScript>().Population += _project.project.Population_glo_yield_build;
            }
        }

        // Prevents YieldProjects from applying these values again on later calls.
        _project.isYielded = true; //End of project Yield
    }

    public CityProjectSlot GetPrioritySlot()
    {
        return m_producedProject;
    }

    public void SetPrioritySlot(CityProjectSlot _slot)
    {
        m_producedProject = _slot;
    }

    private void CheckEnabledSlots(List<CityProjectSlot> _slots, int _population)
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            _slots[i].CheckIfSlotEnabled(_population);
        }
    }

    //Create a priority list without empty project slots.
    private List<CityProjectSlot> CreatePriorityList(CityProjectSlot _prioritySlot, List<CityProjectSlot> _cityProjectSlots)
    {
        List<CityProjectSlot> priorityList = new List<CityProjectSlot>();

        //Add priority project if it has something
        if (_prioritySlot.project != null)
        {
            // The priority slot goes first when it holds a project, and the loop skips it by
            // reference so it is not listed twice.
            priorityList.Add(_prioritySlot);
        }

        //Then add the other projets that have something
        for (int i = 0; i < _cityProjectSlots.Count; i++)
        {
            if (_cityProjectSlots[i] != _prioritySlot && _cityProjectSlots[i].project != null)
            {
                priorityList.Add(_cityProjectSlots[i]);
            }
        }

        return priorityList;
    }

    //Create a time priority list.
    private List<CityProjectSlot> CreateTimePriorityList(List<CityProjectSlot> _cityProjectSlots)
    {
        List<CityProjectSlot> priorityList = new List<CityProjectSlot>();
        // The result is the m_projectSlots instance itself, not a copy.
        priorityList = _cityProjectSlots;
        return priorityList;
    }

    //Remove projects that don't exist anymore e.g City is destroyed, or projects duration has exceeded
    private void ClearOldProjects(List<CityProjectSlot> _cityProjects)
    {
        for (int i = 0; i < _cityProjects.Count; i++)
        {
            if (_cityProjects[i].isReady && _cityProjects[i].isActive)
            {
                // A ready project with Duration 2 reaches turnsSinceReady 2 and is cleared on the
                // second update after completion.
                _cityProjects[i].AddTurnToProject();
            }

            if (_cityProjects[i].ProjectTooOld())
            {
                _cityProjects[i].ClearProjectSlot();
            }
        }
    }
}
