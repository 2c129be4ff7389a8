/*
 * City building whose stats come from the owner's city configuration for its type, read in
 * GetBuildingValues. It owns a ProjectHandler that InitBuilding creates after the base
 * initialisation. The handler's slot count comes from Max_project_slots, which stays 0 until
 * GetBuildingValues has run. Population grows only while it is above a sixth of Population_Max.
 * Starting population, production, science and morale are written only on the first
 * GetBuildingValues call, while later calls refresh every other stat.
 */
using UnityEngine;
using Interplanetary;

public class BuildingCityScript : BaseBuilding
{
    private int Max_project_slots;
    /// <summary>
    /// Becomes true after the first GetBuildingValues call and stays true, so later calls keep the
    /// population and base yields already in place.
    /// </summary>
    private bool m_baseValuesSet = false;
    public ProjectHandler m_projectHandler;

    public override void BuildingRoundStartActions()
    {
        base.BuildingRoundStartActions();
    }

    public void GrowPopulation()
    {
        // Integer division: with Population_Max 100 the threshold is 16, so a city of 16 does not
        // grow and a city of 17 gains Population_yield_turn.
        if (Population > Population_Max/6)
        {
            Population += Population_yield_turn;
        }
    }

    public int GetPopulationProduction()
    {
        return Population_yield_turn;
    }

    public void GrowPopulationAmount(int _population)
    {
        // Same threshold as GrowPopulation, but the caller chooses the amount, and a negative
        // amount lowers population.
        if (Population > Population_Max / 6)
        {
            Population += _population;
        }
    }

    /*
        This component has additional functionality that need to be run after BaseBuildingInit happens, so the base building init must run first
    */
    public override void InitBuilding(PlayerData _player)
    {
        base.InitBuilding(_player);
        // The handler is updated once right after creation, so slot enabling reflects the city's
        // Population at that moment.
        m_projectHandler = new ProjectHandler(this.Population_Max, Max_project_slots);
        m_projectHandler.HandlerUpdate(Production, _player, this);
    }

    public void TurnStartCityResources()
    {
        // Adds the per-turn yield to the stored Production pool that
        // ProjectHandler.ProduceProjects spends on projects.
        Production += Production_yield_turn;
    }

    public override void GetBuildingValues(PlayerData _buildingOwner)
    {
        CityValueNode city_values = _buildingOwner.GetPlayerDataHandler().GetCityValue(BuildingType.GetFileID());

        icon = city_values.icon;
        Hitpoints = city_values.Hitpoints;
        Visibility = city_values.Visibility;
        Max_project_slots = city_values.Project_slots_max;

        // Dividing the configured Scale by the current world scale and multiplying it into
        // localScale makes the world scale equal Scale on each axis. For example, Scale 2,
        // lossyScale.x 4 and localScale.x 1 give localScale.x 0.5 and a world x of 2. A later call
        // finds lossyScale already 2, so the factor is 1 and nothing changes.
        Vector3 scale = new Vector3(city_values.Scale / gameObject.transform.lossyScale.x,
            city_values.Scale / gameObject.transform.lossyScale.y,
            city_values.Scale / gameObject.transform.lossyScale.z);
        gameObject.transform.localScale = Vector3.Scale(gameObject.transform.localScale, scale);

        Building_size_radius = city_values.Building_size_radius;
        Building_range_radius = city_values.Building_range_radius;

        Material_cost_build = city_values.Material_cost_build;
        Material_cost_turn = city_values.Material_cost_turn;
        Material_cost_repair = city_values.Material_cost_repair;
        Material_cost_use = city_values.Material_cost_use;
        Material_extract_type1_turn = city_values.Material_extract_type1_turn;
        Material_extract_type2_turn = city_values.Material_extract_type2_turn;
        Material_extract_type3_turn = city_values.Material_extract_type3_turn;
        Material_yield_turn = city_values.Material_yield_turn;
        Material_yield_use = city_values.Material_yield_use;

        Energy_cost_build = city_values.Energy_cost_build;
        Energy_cost_turn = city_values.Energy_cost_turn;
        Energy_cost_use = city_values.Energy_cost_use;
        Energy_cost_repair = city_values.Energy_cost_repair;
        Energy_yield_turn = city_values.Energy_yield_turn;
        Energy_yield_use = city_values.Energy_yield_use;

        Power_requirement = city_values.Power_requirement;
        Power_connectors = city_values.Power_connectors;
        Power_range_radius = city_values.Power_range_radius;
        Power_multiplier = city_values.Power_multiplier;
        // Power line widths come from the current game's data handler, not from the city
        // configuration.
        Powergridline_min_size = GameManager.GetCurrentGameManager.CurrentGameDataHandler.GetPowerLinkMinWidth();
        Powergridline_max_size = GameManager.GetCurrentGameManager.CurrentGameDataHandler.GetPowerLinkMaxWidth();

        Production_yield_turn = city_values.Production_yield_turn;
        Science_yield_turn = city_values.Science_yield_turn;
        Morale_yield_turn = city_values.Morale_yield_turn;
        Population_yield_turn = city_values.Population_yield_turn;
        Morale_target = city_values.Morale_target;
        Morale_modifier = city_values.Morale_modifier;
        Population_modifier = city_values.Population_modifier;
        Production_modifier = city_values.Production_modifier;
        Science_modifier = city_values.Science_modifier;
        Population_Max = city_values.Population_max;
        Distribute_power = city_values.Distribute_power;
        
        Ruins_turns = city_values.Ruins_turns;
        Ruins_remove_cost_energy = city_values.Ruins_remove_cost_energy;
        Ruins_remove_cost_material = city_values.Ruins_remove_cost_material;

        //Do not update these if map editor has done so
        if (!m_baseValuesSet)
        {
            Population = city_values.Population;
            m_startPopulation = Population;

            Production = city_values.Base_production;
            Base_science = city_values.Base_science;
            Base_morale = city_values.Base_morale;
            Ruins_turns = city_values.Ruins_turns;
            m_baseValuesSet = true;
        }
    }
}
