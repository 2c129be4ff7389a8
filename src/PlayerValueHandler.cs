/*
 * Runs one player's per-turn economy update and then refreshes which buildings and projects that
 * player may use. UpdatePlayerValueHandler first calls UpdatePlayerValues. That method snapshots
 * the player's production totals, resets the player's building and city value nodes to copies of
 * the base data, and reapplies researched-tech and ready-project modifiers to them. It then pushes
 * the results onto the built objects, charges costs, mines, yields upgrades and pays the player
 * the difference between the totals after and before. UpdateEnabledGameData then flags each
 * building and project enabled only when its required building, tech and project IDs are present.
 * The record of techs whose one-time yield was paid lives in this instance and carries over from
 * call to call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no game data of its own beyond the paid-tech IDs and the turn's modifier products; every
/// list it works on is passed in by the caller on each call.
/// </summary>
internal class PlayerValueHandler
{
    // Modifiers that are split for optimization
    // so no recalculation are need for global modifiers.
    private List<string> m_alreadyYieldedTechIDs;
    /// <summary>
    /// Products of all non-zero global modifiers from the turn's produced projects and researched
    /// techs, each reset to 1.0 early in UpdatePlayerValues; e.g. a project at 1.5 and a tech at
    /// 1.2 leave the material product at 1.8.
    /// </summary>
    private float m_materialModifier, m_scienceModifier, m_productionModifier, m_intelligenceModifier, m_counterIntelligenceModifier;

    /// <summary>
    /// Starts with no tech IDs recorded, so every tech already researched on the first processed
    /// turn pays its one-time yield on that turn.
    /// </summary>
    public PlayerValueHandler()
    {
        m_alreadyYieldedTechIDs = new List<string>();
    }

    /// <summary>
    /// Order matters: values are recalculated first, so the enabling pass sees techs and buildings
    /// as they stand after this turn's research and project production. _baseData supplies
    /// reference values, _playerData is checked for enabling, and the value rebuild reaches the
    /// player's own lists through _player.
    /// </summary>
    public void UpdatePlayerValueHandler(GameDataHandler _baseData, GameDataHandler _playerData, List<GameObject> _builtBuildings, PlayerData _player)
    {
        this.UpdatePlayerValues(_baseData, _builtBuildings, _player);
        this.UpdateEnabledGameData(_playerData, _builtBuildings);
    }

    private void UpdateEnabledGameData(GameDataHandler _playerData, List<GameObject> _builtBuildings)
    {
        // Flags are rebuilt from scratch on every call: each entry is cleared first and set only
        // if all three checks pass, so an item whose requirement has gone away becomes disabled
        // again.
        List<BuildingValueNode> m_buildingList = _playerData.GetBuildingList();
        List<ProjectNode> m_projectList = _playerData.GetProjectList();

        // A built building's ID appears once per instance, so repeated IDs do no harm to the
        // membership checks below.
        List<string> m_buildingIDList = GetBuildingIDList(_builtBuildings);
        List<string> m_researchedIDList = GetResearchedTechIDs(_playerData.GetTechTree());
        List<string> m_activeProjectList = GetActiveProjectIDList(_builtBuildings);

        for (int i = 0; i < m_buildingList.Count; i++)
        {
            m_buildingList[i].isEnabled = false;
            // All three requirement lists must pass; a requirement list that is empty, or that
            // holds only empty strings, passes by itself.
            if (IsListIncluded(m_buildingList[i].buildReqIDList, m_buildingIDList) &&
                IsListIncluded(m_buildingList[i].techReqIDList, m_researchedIDList) &&
                IsListIncluded(m_buildingList[i].projectReqIDList, m_activeProjectList))
            {
                m_buildingList[i].isEnabled = true;
            }
        }

        for (int i = 0; i < m_projectList.Count; i++)
        {
            m_projectList[i].isEnabled = false;
            if (IsListIncluded(m_projectList[i].buildReqIDList, m_buildingIDList) &&
                IsListIncluded(m_projectList[i].techReqIDList, m_researchedIDList) &&
                IsListIncluded(m_projectList[i].projectReqIDList, m_activeProjectList))
            {
                m_projectList[i].isEnabled = true;
            }
        }
    }

    /*
     * Algorithm:
     * 
     * Existing (will only have optimal values):
     *  - Buildings
     *  - Citys
     *  
     * Produced (will only have optimal values):
     *  - Project values
     *  
     * Special (Will only change existing):
     *  - Researched techs
     *  
     */
    private void UpdatePlayerValues(GameDataHandler _baseDataHandler, List<GameObject> _builtBuildings, PlayerData _player)
    {
        //Save original player values
        int energyBefore = _player.GetPlayerEnergyProduction();
        // Totals are read before any of this turn's updates so that the payout at the end is the
        // change between before and after, not the full totals; e.g. material production 40 before
        // and 55 after pays 15.
        int materialBefore = _player.GetPlayerMaterialProduction(false);
        int scienceBefore = _player.GetPlayerGlobalScienceProduction();
        int IntelBefore = _player.GetPlayerIntelligenceProduction();
        int CounterIntelBefore = _player.GetPlayerCounterIntelligenceProduction();

        // Both player refreshes run before the cities' turn-start step and before the value
        // rebuild that follows.
        _player.UpdateResources();
        _player.UpdatePlayerIntelligence();


        // Update building populations
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            // The GetComponent result is tested through Unity's object-to-bool conversion, which
            // is false when the building has no city script, so only cities run their turn-start
            // step.
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                _builtBuildings[i].GetComponent<BuildingCityScript>().TurnStartCityResources();
            }
        }


        // Reset to the neutral value each turn so that the products are rebuilt from the current
        // projects and techs instead of compounding from one turn to the next.
        m_materialModifier = m_scienceModifier = m_productionModifier = m_intelligenceModifier = m_counterIntelligenceModifier = 1.0f;

        //Get lists
        List<TechNode> m_researchedTechNodes = GetResearchedTechNodes(_player.GetPlayerTechnologyTree());
        List<BuildingValueNode> m_baseBuildingvalues = _baseDataHandler.GetBuildingList();
        List<CityValueNode> m_baseCityValues = _baseDataHandler.GetCityValueList();
        List<BuildingValueNode> m_playerBuildingValues = _player.GetPlayerDataHandler().GetBuildingList();
        List<CityValueNode> m_playerCityValues = _player.GetPlayerDataHandler().GetCityValueList();

        // Update base values
        for (int i = 0; i < m_playerCityValues.Count; i++)
        {
            // Each player node is replaced by a copy of the base node with the same ID, which
            // undoes last turn's tech and project multipliers before they are applied again; a
            // node with no base match is logged and replaced by null.
            m_playerCityValues[i] = SetBaseBuildingValues(m_playerCityValues[i], m_baseCityValues);
        }
        for (int i = 0; i < m_playerBuildingValues.Count; i++)
        {
            m_playerBuildingValues[i] = SetBaseBuildingValues(m_playerBuildingValues[i], m_baseBuildingvalues);
        }

        // Collects every project held in any city slot, whether or not the slot is active or
        // ready; the later loops that change node values require both flags.
        List<ProjectNode> m_producedProjects = GetProducedProjects(_builtBuildings);

        for (int i = 0; i < m_producedProjects.Count; i++)
        {
            // A modifier of 0 means "no modifier" and is skipped, so it never zeroes the product,
            // while a value such as 0.5 still halves it.
            if (m_producedProjects[i].Material_yield_modifier != 0.0f)
            {
                m_materialModifier *= m_producedProjects[i].Material_yield_modifier;
            }
            if (m_producedProjects[i].Science_glo_yield_modifier != 0.0f)
            {
                m_scienceModifier *= m_producedProjects[i].Science_glo_yield_modifier;
            }
            if (m_producedProjects[i].Production_glo_yield_modifier != 0.0f)
            {
                m_productionModifier *= m_producedProjects[i].Production_glo_yield_modifier;
            }
            if (m_producedProjects[i].Intelligence_yield_modifier != 0.0f)
            {
                m_intelligenceModifier *= m_producedProjects[i].Intelligence_yield_modifier;
            }
            if (m_producedProjects[i].Counterintelligence_yield_modifer != 0.0f)
            {
                m_counterIntelligenceModifier *= m_producedProjects[i].Counterintelligence_yield_modifer;
            }
        }

        // Tech modifiers multiply onto the same products as the project modifiers above, so both
        // sources stack; e.g. a project at 1.5 and a tech at 0.8 give 1.2.
        for (int i = 0; i < m_researchedTechNodes.Count; i++)
        {
            if (m_researchedTechNodes[i].material_global_modifier != 0.0f)
            {
                m_materialModifier *= m_researchedTechNodes[i].material_global_modifier;
            }
            if (m_researchedTechNodes[i].science_global_mod != 0.0f)
            {
                m_scienceModifier *= m_researchedTechNodes[i].science_global_mod;
            }
            if (m_researchedTechNodes[i].production_global_modifier != 0.0f)
            {
                m_productionModifier *= m_researchedTechNodes[i].production_global_modifier;
            }
            if (m_researchedTechNodes[i].int_global_mod != 0.0f)
            {
                m_intelligenceModifier *= m_researchedTechNodes[i].int_global_mod;
            }
            if (m_researchedTechNodes[i].counterint_global_mod != 0.0f)
            {
                m_counterIntelligenceModifier *= m_researchedTechNodes[i].counterint_global_mod;
            }
        }

        // Calculate city resources for one turn
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            // Cities yield their projects before costs are run and before new projects are
            // produced; a second yield pass runs after the built objects get their new values.
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                _builtBuildings[i].GetComponent<BuildingCityScript>().m_projectHandler.YieldProjects(_player, _builtBuildings[i]);
            }
        }

        // Update projects (ticks down one turn)
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                // Every city runs its project costs against its BaseBuilding and the player in one
                // loop, before any city produces projects in the next loop.
                _builtBuildings[i].GetComponent<BuildingCityScript>().m_projectHandler.RunProjectUpdateCosts(_builtBuildings[i].GetComponent<BaseBuilding>(), _player);
            }
        }
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                // Runs only after every city's cost step; the isActive and isReady slot flags read
                // further down are taken after this call.
                _builtBuildings[i].GetComponent<BuildingCityScript>().m_projectHandler.ProduceProjects(_builtBuildings[i].GetComponent<BaseBuilding>());
            }
        }

        // Yield player techniques
        _player.ResearchTech();
        // Read again after ResearchTech, so a tech completed this turn already changes node values
        // and pays its yield this turn.
        m_researchedTechNodes = GetResearchedTechNodes(_player.GetPlayerTechnologyTree());

        // Every player building node receives every researched tech, then every active and ready
        // project slot in every city, so multipliers stack; rounding after each step makes results
        // depend on the steps, e.g. 3 × 1.2 = 3.6 → 4, then × 1.2 = 4.8 → 5, whereas 3 × 1.44 =
        // 4.32 gives 4.
        for (int i = 0; i < m_playerBuildingValues.Count; i++)
        {
            for (int j = 0; j < m_researchedTechNodes.Count; j++)
            {
                // Called once per building node per tech, but a tech's yield is paid only the
                // first time its ID is seen, so the repetition does not multiply the payout.
                YieldValues(m_researchedTechNodes[j], _player);
                ChangeBuildingValues(m_playerBuildingValues[i], m_researchedTechNodes[j]);               
            }

            for (int j = 0; j < _builtBuildings.Count; j++)
            {
                if (_builtBuildings[j].GetComponent<BuildingCityScript>())
                {
                    // Only slots that are both active and ready apply their project's modifiers to
                    // the node.
                    List<CityProjectSlot> bcs_projectSlots = _builtBuildings[j].GetComponent<BuildingCityScript>().m_projectHandler.m_projectSlots;
                    for (int k = 0; k < bcs_projectSlots.Count; k++)
                    {
                        if (bcs_projectSlots[k].isActive && bcs_projectSlots[k].isReady)
                        {
                            ChangeBuildingValues(m_playerBuildingValues[i], bcs_projectSlots[k].project);
                        }
                    }
                }
            }
        }
        // City nodes get the same tech-then-project treatment through the CityValueNode overloads,
        // which also scale energy, population and science fields.
        for (int i = 0; i < m_playerCityValues.Count; i++)
        {
            for (int j = 0; j < m_researchedTechNodes.Count; j++)
            {
                ChangeCityBuildingNodeValues(m_playerCityValues[i], m_researchedTechNodes[j]);
            }

            for (int j = 0; j < _builtBuildings.Count; j++)
            {
                if (_builtBuildings[j].GetComponent<BuildingCityScript>())
                {
                    List<CityProjectSlot> bcs_projectSlots = _builtBuildings[j].GetComponent<BuildingCityScript>().m_projectHandler.m_projectSlots;
                    for (int k = 0; k < bcs_projectSlots.Count; k++)
                    {
                        if (bcs_projectSlots[k].isActive && bcs_projectSlots[k].isReady)
                        {
                            ChangeCityBuildingNodeValues(m_playerCityValues[i], bcs_projectSlots[k].project);
                        }
                    }
                }
            }
        }

        // Update all real values.
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            // Pushes the recomputed values onto each built object: cities through their city
            // script, other buildings through BaseBuilding, with ruins and buildings under
            // construction skipped.
            ChangeBuiltBuildingValues(_builtBuildings[i], _player);
        }

        // Each researched tech is passed to YieldValues once more, so a tech not yet paid pays
        // here even when the player has no building nodes and the loop above never reached it.
        m_researchedTechNodes = GetResearchedTechNodes(_player.GetPlayerTechnologyTree());
        for (int i = 0; i < m_researchedTechNodes.Count; i++)
        {
            YieldValues(m_researchedTechNodes[i], _player);
        }

        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                // Second project yield pass, run after the built objects have received their new
                // values.
                _builtBuildings[i].GetComponent<BuildingCityScript>().m_projectHandler.YieldProjects(_player, _builtBuildings[i]);
            }            
        }
       
        // Grabbing resources for building and mining
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            // Only powered buildings pay their per-turn costs and mine; every built object is
            // expected to carry a BaseBuilding component here.
            if (_builtBuildings[i].GetComponent<BaseBuilding>().IsBuildingPowered())
            {
                GetBuildingUpdateResources(_builtBuildings[i], _player);
            }
        }

        // Update upgrades
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            // Only ordinary buildings yield upgrades: cities and buildings under construction are
            // skipped.
            if (_builtBuildings[i].GetComponent<BuildingCityScript>() == null && _builtBuildings[i].GetComponent<BuildingUnderConstScript>() == null)
            {
                _builtBuildings[i].GetComponent<BaseBuilding>().GetUpgradeHandler().YieldUpgrades();
            }
            
        }

        // Read after every step above, so the differences include all changes made during this
        // turn.
        int energyAfter = _player.GetPlayerEnergyProduction();
        int materialAfter = _player.GetPlayerMaterialProduction(false);
        int scienceAfter = _player.GetPlayerGlobalScienceProduction();
        int IntelAfter = _player.GetPlayerIntelligenceProduction();
        int CounterIntelAfter = _player.GetPlayerCounterIntelligenceProduction();

        // YieldPlayer takes material, intelligence, counter-intelligence, science and energy in
        // that order, which differs from the order the totals were read; a total that dropped
        // gives a negative argument.
        _player.YieldPlayer(materialAfter - materialBefore, IntelAfter - IntelBefore, CounterIntelAfter - CounterIntelBefore, scienceAfter - scienceBefore, energyAfter - energyBefore); 
        //grow population
        if (GameManager.GetCurrentGameManager.GetCurrentGameRound() > 1)
        {
            // Population grows only from the second game round onward, and only in cities.
            for (int i = 0; i < _builtBuildings.Count; i++)
            {
                if (_builtBuildings[i].GetComponent<BuildingCityScript>() != null)
                {
                    _builtBuildings[i].GetComponent<BuildingCityScript>().GrowPopulation();
                }
            }
        }


    }

    /// <summary>
    /// Pays a tech's flat material, intelligence, counter-intelligence and science yields, with 0
    /// energy, only if its ID is not yet recorded, found by a linear scan. The ID is appended on
    /// every call, repeats included, so the list can hold one ID several times without changing the
    /// outcome.
    /// </summary>
    private void YieldValues(TechNode _researchedTech, PlayerData _player)
    {
        bool alreadyYielded = false;

        // See if already yielded.
        for (int i = 0; i < m_alreadyYieldedTechIDs.Count; i++)
        {
            if (m_alreadyYieldedTechIDs[i] == _researchedTech.ID)
            {
                alreadyYielded = true;
                break;
            }
        }


        if (!alreadyYielded)
        {
            _player.YieldPlayer(_researchedTech.material_yield, _researchedTech.int_global_yield, _researchedTech.counterint_global_yield, _researchedTech.science_global_yield, 0);
        }
        m_alreadyYieldedTechIDs.Add(_researchedTech.ID);
    }

    /// <summary>
    /// Returns the Copy() of the first base node whose ID matches, so the multipliers that follow
    /// act on that copy rather than on the base node itself; with no match it logs a warning and
    /// returns null.
    /// </summary>
    private BuildingValueNode SetBaseBuildingValues(BuildingValueNode _playerBuilding, List<BuildingValueNode> _baseBuildingValues)
    {
        for (int i = 0; i < _baseBuildingValues.Count; i++)
        {
            // "Found the base building"
            if (_playerBuilding.ID == _baseBuildingValues[i].ID)
            {
                return _baseBuildingValues[i].Copy();
            }
        }
        Debug.LogWarning("Didn't find building from baseBuildingValues.");
        return null;
    }
    /// <summary>
    /// City-node counterpart with the same first-match lookup, and the same warning and null result
    /// on a miss.
    /// </summary>
    private CityValueNode SetBaseBuildingValues(CityValueNode _playerCity, List<CityValueNode> _baseCityValues)
    {
        for (int i = 0; i < _baseCityValues.Count; i++)
        {
            // "Found the base building"
            if (_playerCity.ID == _baseCityValues[i].ID)
            {
                return _baseCityValues[i].Copy();
            }
        }
        Debug.LogWarning("Didn't find city from _baseCityValues.");
        return null;
    }
    /// <summary>
    /// Scales the node's fields in place by each non-zero tech modifier and rounds each field after
    /// multiplying; a zero modifier leaves its fields unchanged. E.g. Intel_yield_turn 7 with
    /// int_global_mod 1.5 gives 10.5, which Mathf.RoundToInt sends to the even neighbour, 10.
    /// </summary>
    private void ChangeBuildingValues(BuildingValueNode _playerBuilding, TechNode _techNode)
    {
        if (_techNode.int_global_mod != 0)
        {
            _playerBuilding.Intel_yield_turn = Mathf.RoundToInt(_playerBuilding.Intel_yield_turn * _techNode.int_global_mod);
            _playerBuilding.Intel_yield_use = Mathf.RoundToInt(_playerBuilding.Intel_yield_use * _techNode.int_global_mod);
        }
        if (_techNode.counterint_global_mod != 0)
        {
            _playerBuilding.Counterintel_yield_turn = Mathf.RoundToInt(_playerBuilding.Counterintel_yield_turn * _techNode.counterint_global_mod);
            _playerBuilding.Counterintel_yield_use = Mathf.RoundToInt(_playerBuilding.Counterintel_yield_use * _techNode.counterint_global_mod);
        }
        if (_techNode.material_global_modifier != 0)
        {
            _playerBuilding.Material_extract_type1_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type1_turn * _techNode.material_global_modifier);
            _playerBuilding.Material_extract_type2_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type2_turn * _techNode.material_global_modifier);
            _playerBuilding.Material_extract_type3_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type3_turn * _techNode.material_global_modifier);
            _playerBuilding.Material_yield_turn = Mathf.RoundToInt(_playerBuilding.Material_yield_turn * _techNode.material_global_modifier);
            _playerBuilding.Material_yield_use = Mathf.RoundToInt(_playerBuilding.Material_yield_use * _techNode.material_global_modifier);
        }
        if (_techNode.energy_global_modifier != 0)
        {
            _playerBuilding.Power_yield_turn = Mathf.RoundToInt(_playerBuilding.Power_yield_turn * _techNode.energy_global_modifier);
            _playerBuilding.Power_yield_use = Mathf.RoundToInt(_playerBuilding.Power_yield_use * _techNode.energy_global_modifier);
        }
        if (_techNode.energy_cost_modifier != 0)
        {
            // Build costs are scaled too, so a cost modifier below 1 lowers the cost; per-turn
            // costs are not touched by this method.
            _playerBuilding.Power_cost_build = Mathf.RoundToInt(_playerBuilding.Power_cost_build * _techNode.energy_cost_modifier);
        }
        if (_techNode.material_cost_modifier != 0)
        {
            _playerBuilding.Material_cost_build = Mathf.RoundToInt(_playerBuilding.Material_cost_build * _techNode.material_cost_modifier);
        }
    }
    /// <summary>
    /// Project modifiers change fewer fields than tech modifiers: the material fields other than
    /// Material_yield_use, Power_yield_turn, and the intelligence and counter-intelligence yields.
    /// </summary>
    private void ChangeBuildingValues(BuildingValueNode _playerBuilding, ProjectNode _projectNode)
    {
        if (_projectNode.Material_yield_modifier != 0)
        {
            _playerBuilding.Material_extract_type1_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type1_turn * _projectNode.Material_yield_modifier);
            _playerBuilding.Material_extract_type2_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type2_turn * _projectNode.Material_yield_modifier);
            _playerBuilding.Material_extract_type3_turn = Mathf.RoundToInt(_playerBuilding.Material_extract_type3_turn * _projectNode.Material_yield_modifier);
            _playerBuilding.Material_yield_turn = Mathf.RoundToInt(_playerBuilding.Material_yield_turn * _projectNode.Material_yield_modifier);
        }
        if (_projectNode.Energy_yield_modifier != 0)
        {
            _playerBuilding.Power_yield_turn = Mathf.RoundToInt(_playerBuilding.Power_yield_turn * _projectNode.Energy_yield_modifier);
        }
        if (_projectNode.Science_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Production_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Morale_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Population_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Intelligence_yield_modifier != 0)
        {
            _playerBuilding.Intel_yield_turn = Mathf.RoundToInt(_playerBuilding.Intel_yield_turn * _projectNode.Intelligence_yield_modifier);
            _playerBuilding.Intel_yield_use = Mathf.RoundToInt(_playerBuilding.Intel_yield_use * _projectNode.Intelligence_yield_modifier);
        }
        if (_projectNode.Counterintelligence_yield_modifer != 0)
        {
            _playerBuilding.Counterintel_yield_turn = Mathf.RoundToInt(_playerBuilding.Counterintel_yield_turn * _projectNode.Counterintelligence_yield_modifer);
            _playerBuilding.Counterintel_yield_use = Mathf.RoundToInt(_playerBuilding.Counterintel_yield_use * _projectNode.Counterintelligence_yield_modifer);
        }
    }
    /// <summary>
    /// On a city node, tech modifiers scale the material, energy, per-turn population and per-turn
    /// science fields, each rounded after multiplying.
    /// </summary>
    private void ChangeCityBuildingNodeValues(CityValueNode _cityNode, TechNode _techNode)
    {
        if (_techNode.material_global_modifier != 0)
        {
            _cityNode.Material_extract_type1_turn = Mathf.RoundToInt(_cityNode.Material_extract_type1_turn * _techNode.material_global_modifier);
            _cityNode.Material_extract_type2_turn = Mathf.RoundToInt(_cityNode.Material_extract_type2_turn * _techNode.material_global_modifier);
            _cityNode.Material_extract_type3_turn = Mathf.RoundToInt(_cityNode.Material_extract_type3_turn * _techNode.material_global_modifier);
            _cityNode.Material_yield_turn = Mathf.RoundToInt(_cityNode.Material_yield_turn * _techNode.material_global_modifier);
            _cityNode.Material_yield_use = Mathf.RoundToInt(_cityNode.Material_yield_use * _techNode.material_global_modifier);
        }
        if (_techNode.energy_global_modifier != 0)
        {
            _cityNode.Energy_yield_turn = Mathf.RoundToInt(_cityNode.Energy_yield_turn * _techNode.energy_global_modifier);
            _cityNode.Energy_yield_use = Mathf.RoundToInt(_cityNode.Energy_yield_use * _techNode.energy_global_modifier);
        }
        if (_techNode.pop_global_mod != 0)
        {
            _cityNode.Population_yield_turn = Mathf.RoundToInt(_cityNode.Population_yield_turn * _techNode.pop_global_mod);
        }
        if (_techNode.science_global_mod != 0)
        {
            _cityNode.Science_yield_turn = Mathf.RoundToInt(_cityNode.Science_yield_turn * _techNode.science_global_mod);
        }
        if (_techNode.energy_cost_modifier != 0)
        {
        }
        if (_techNode.material_cost_modifier != 0)
        {
        }
    }
    /// <summary>
    /// On a city node, project modifiers scale only the material and per-turn energy fields.
    /// </summary>
    private void ChangeCityBuildingNodeValues(CityValueNode _cityNode, ProjectNode _projectNode)
    {
        if (_projectNode.Material_yield_modifier != 0)
        {
            _cityNode.Material_extract_type1_turn = Mathf.RoundToInt(_cityNode.Material_extract_type1_turn * _projectNode.Material_yield_modifier);
            _cityNode.Material_extract_type2_turn = Mathf.RoundToInt(_cityNode.Material_extract_type2_turn * _projectNode.Material_yield_modifier);
            _cityNode.Material_extract_type3_turn = Mathf.RoundToInt(_cityNode.Material_extract_type3_turn * _projectNode.Material_yield_modifier);
            _cityNode.Material_yield_turn = Mathf.RoundToInt(_cityNode.Material_yield_turn * _projectNode.Material_yield_modifier);
        }
        if (_projectNode.Energy_yield_modifier != 0)
        {
            _cityNode.Energy_yield_turn = Mathf.RoundToInt(_cityNode.Energy_yield_turn * _projectNode.Energy_yield_modifier);
        }
        if (_projectNode.Science_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Production_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Morale_glo_yield_modifier != 0)
        {
        }
        if (_projectNode.Population_glo_yield_modifier != 0)
        {
        }
    }
    /// <summary>
    /// The city script is checked first, so a city never takes the plain BaseBuilding path, and
    /// ruins or buildings under construction get no values at all.
    /// </summary>
    private void ChangeBuiltBuildingValues(GameObject _playerBuilding, PlayerData _player)
    {
        if (_playerBuilding.GetComponent<BuildingCityScript>())
        {
            _playerBuilding.GetComponent<BuildingCityScript>().GetBuildingValues(_player);
        }
        else if (_playerBuilding.GetComponent<BuildingRuins>() == null && _playerBuilding.GetComponent<BuildingUnderConstScript>() == null)
        {
            _playerBuilding.GetComponent<BaseBuilding>().GetBuildingValues(_player);
        }
    }
    /// <summary>
    /// Hands the player to the city's BaseBuilding so it reads its values, without the ruin or
    /// construction checks made in ChangeBuiltBuildingValues.
    /// </summary>
    private void ChangeBuiltCityValues(BaseBuilding _playerCity, PlayerData _player)
    {
        _playerCity.GetBuildingValues(_player);
    }
    /// <summary>
    /// True when every non-empty entry of _list1 is found in _list2; empty strings are skipped and
    /// an empty _list1 is always true. E.g. ["a", ""] against ["a", "b"] is true, while ["c"]
    /// against the same list is false.
    /// </summary>
    private bool IsListIncluded(List<string> _list1, List<string> _list2)
    {
        for (int i = 0; i < _list1.Count; i++)
        {
            if (!_list2.Contains(_list1[i]) && _list1[i] != string.Empty)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// IDs of the researched techs in tree order, used as the tech side of the enabling check.
    /// </summary>
    private List<string> GetResearchedTechIDs(List<TechNode> _techTree)
    {
        List<string> result = new List<string>();
        for (int i = 0; i < _techTree.Count; i++)
        {
            if (_techTree[i].IsResearched())
            {
                result.Add(_techTree[i].ID);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the researched nodes themselves rather than their IDs, because their modifier and
    /// yield fields are read by the callers.
    /// </summary>
    private List<TechNode> GetResearchedTechNodes(List<TechNode> _techThree)
    {
        List<TechNode> result = new List<TechNode>();
        for (int i = 0; i < _techThree.Count; i++)
        {
            if (_techThree[i].IsResearched())
            {
                result.Add(_techThree[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Walks each city's project slots and keeps every non-null project; a project held in two
    /// slots is added twice, so its modifiers multiply twice.
    /// </summary>
    private List<ProjectNode> GetProducedProjects(List<GameObject> _builtBuildings)
    {
        List<ProjectNode> result = new List<ProjectNode>();
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
                BuildingCityScript make = _builtBuildings[i].GetComponent<BuildingCityScript>();
                for (int j = 0; j < make.m_projectHandler.m_projectSlots.Count; j++)
                {
                    if (make.m_projectHandler.m_projectSlots[j].project != null)
                    {
                        result.Add(make.m_projectHandler.m_projectSlots[j].project);
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// One ID per built object, taken from its BaseBuilding; every built object must have that
    /// component.
    /// </summary>
    private List<string> GetBuildingIDList(List<GameObject> _builtBuildings)
    {
        List<string> result = new List<string>();
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            result.Add(_builtBuildings[i].GetComponent<BaseBuilding>().ID);
        }
        return result;
    }
    private List<string> GetActiveProjectIDList(List<GameObject> _builtBuildings)
    {
        List<string> result = new List<string>();
        for (int i = 0; i < _builtBuildings.Count; i++)
        {
            if (_builtBuildings[i].GetComponent<BuildingCityScript>())
            {
            }
        }
        return result;
    }

    /// <summary>
    /// Takes the building's per-turn material and energy costs through ForceTakePlayerResources,
    /// then mines each of the three extraction amounts that is positive from the CelestialBody on
    /// the player's planet; an amount of zero or less mines nothing.
    /// </summary>
    private void GetBuildingUpdateResources(GameObject _building, PlayerData _player)
    {
        _player.ForceTakePlayerResources(_building.GetComponent<BaseBuilding>().Material_cost_turn, _building.GetComponent<BaseBuilding>().Energy_cost_turn);
        if (_building.GetComponent<BaseBuilding>().Material_extract_type1_turn > 0)
        {
            _player.GetPlayerPlanet().GetComponent<CelestialBody>().MineResources(_building.GetComponent<BaseBuilding>().Material_extract_type1_turn, true);
        }
        if (_building.GetComponent<BaseBuilding>().Material_extract_type2_turn > 0)
        {
            _player.GetPlayerPlanet().GetComponent<CelestialBody>().MineResources(_building.GetComponent<BaseBuilding>().Material_extract_type2_turn, true);
        }
        if (_building.GetComponent<BaseBuilding>().Material_extract_type3_turn > 0)
        {
            _player.GetPlayerPlanet().GetComponent<CelestialBody>().MineResources(_building.GetComponent<BaseBuilding>().Material_extract_type3_turn, true);
        }
    }

    /// <summary>
    /// Debug helper: logs the count of researched techs in the given data as a warning, then each
    /// tech's name as a plain log line, then a closing warning.
    /// </summary>
    public void PrintResearchedTechs(GameDataHandler _d)
    {
        List<TechNode> nodes = GetResearchedTechNodes(_d.GetTechTree());
        Debug.LogWarning("- Researched techs("+nodes.Count+") -");
        for (int i = 0; i < nodes.Count; i++)
        {
            Debug.Log(nodes[i].name);
        }
        Debug.LogWarning("- End of researched techs -");
    }
}
