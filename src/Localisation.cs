/*
 * Loads UI text for one language and answers lookups by key. BuildDictionary reads a localisation
 * table, and for each Text enum member that has a row, it stores the text twice: once keyed by the
 * enum value and once by its name. This lets both GetStringFromDictionary overloads return the
 * same text. Both return "_non_" for an absent key, and both need BuildDictionary to have run
 * first, because the dictionaries start out null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Interplanetary;

public class Localisation : MonoBehaviour
{
    /// <summary>
    /// This language code is the value LocalisationManager compares against, and it is also the
    /// base of the file name, read as "EN.txt".
    /// </summary>
    public const string Localisation_Language_English = "EN";

    public Dictionary<Localisation.Text, string> LocalisationDictionaryEnum;
    public Dictionary<string, string> LocalisationDictionaryString;

    /// <summary>
    /// General inforamtion
    /// </summary>
    public enum Text
    {
        /// <summary>
        /// Each member's name, as given by ToString, is the key looked up in the localisation file,
        /// so renaming a member means renaming its row as well.
        /// </summary>
        ui_general_hp,
        ui_general_per_turn,
        ui_general_per_piece,
        ui_general_stealth_rating,
        ui_general_energy_production,
        ui_general_energy_consumption,
        ui_general_material_production,
        ui_general_material_consumption,
        ui_general_power_connectors,
        ui_general_power_connector_range,
        ui_general_tech_requirement,
        ui_general_build_e_cost,
        ui_general_build_m_cost,
        ui_general_repair_e_cost,
        ui_general_repair_m_cost,
        ui_general_sell_m_refund,
        ui_general_material_raw_comsuption,
        ui_general_intelligence_generation,
        ui_general_counterintel_generation,
        ui_general_activation_cost,
        ui_general_firing_energy_cost,
        ui_general_damage,
        ui_general_buildings,
        ui_general_population,
        ui_general_area_of_effect,
        ui_general_fragment_amount,
        ui_general_intercepted_by,
        ui_general_success_rate,
        ui_general_defends_against,
        ui_general_lock_on_range,
        ui_general_asteroid_amount,
        ui_codex_bnuclear_flavor_short,
        ui_codex_bnuclear_flavor_long,
        ui_codex_bsolar_flavor_short,
        ui_codex_bsolar_flavor_long,
        ui_codex_bmine_flavor_short,
        ui_codex_bmine_flavor_long,
        ui_codex_brailgun_flavor_short,
        ui_codex_brailgun_flavor_long,
        ui_codex_btelescope_flavor_short,
        ui_codex_btelescope_flavor_long,
        ui_codex_basteroid_flavor_short,
        ui_codex_basteroid_flavor_long,
        ui_codex_bdata_flavor_short,
        ui_codex_bdata_flavor_long,
        ui_codex_bkinetic_flavor_short,
        ui_codex_bkinetic_flavor_long,
        ui_codex_blaser_flavor_short,
        ui_codex_blaser_flavor_long,
        ui_codex_bmissile_flavor_short,
        ui_codex_bmissile_flavor_long,
        ui_codex_bshield_flavor_short,
        ui_codex_bshield_flavor_long,
        ui_codex_bslaser_flavor_short,
        ui_codex_bslaser_flavor_long,
        ui_codex_coming_soon
    }

    public string GetStringFromDictionary(Localisation.Text _wantedText)
    {
        string whatToReturn = "_non_";
        // TryGetValue sets the out value to null on a miss, so the fallback must be assigned again
        // afterwards.
        if (!LocalisationDictionaryEnum.TryGetValue(_wantedText, out whatToReturn))
            whatToReturn = "_non_";
        return whatToReturn;
    }

    public string GetStringFromDictionary(string _wantedText)
    {
        string whatToReturn = "_non_";
        // The null check comes first because passing a null key to Dictionary.TryGetValue throws
        // ArgumentNullException.
        if (_wantedText == null || !LocalisationDictionaryString.TryGetValue(_wantedText, out whatToReturn))
            whatToReturn = "_non_";
        return whatToReturn;
    }

    public void BuildDictionary(string _fileName)
    {

        // The dictionaries are created only when missing. Building again for another language
        // overwrites the keys the new file has and keeps the entries it lacks.
        if (LocalisationDictionaryEnum == null)
            LocalisationDictionaryEnum = new Dictionary<Localisation.Text, string>();

        if (LocalisationDictionaryString == null)
            LocalisationDictionaryString = new Dictionary<string, string>();

        DataTable t_localisationTable = FileReader.GetFirstDataColumnOfTable(FilePaths.GetPathToLocalisationFile(_fileName + ".txt"));

        // Rows whose key is not an enum member name are never loaded, so neither lookup can find
        // them.
        foreach (Localisation.Text r_id in Enum.GetValues(typeof(Localisation.Text)))
        {
            if (t_localisationTable.ContainsDataFor(r_id.ToString()))
            {
                LocalisationDictionaryEnum[r_id] = t_localisationTable.GetStringValue(r_id.ToString());
                LocalisationDictionaryString[r_id.ToString()] = t_localisationTable.GetStringValue(r_id.ToString());
            }
        }
    }

}
