/*
 * Answers lookups for the tech tree UI. One lookup finds which of the current player's buildings a
 * tech node unlocks. The other gives the icon sprite name for a value boost type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechNodeInfoBank : MonoBehaviour
{
    /**
     * Get a list of technode unlockes for the current player.
     */

    public List<BuildingValueNode> GetTechNodeUnlocks(TechNode tech)
    {
        // A building that lists the node's ID more than once is added once per match; when nothing
        // matches, the result is an empty list.
        List<BuildingValueNode> techUnlocks = new List<BuildingValueNode>();

        List<BuildingValueNode> buildingList = new List<BuildingValueNode>();
        // The fresh list above is replaced by the player's own building list, which is only read
        // here.
        buildingList = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetBuildingList();
        //Finding the buildings associated with the techNode
        for (int i = 0; i < buildingList.Count; i++)
        {
            for (int j = 0; j < buildingList[i].techReqIDList.Count; j++)
            {
                if (buildingList[i].techReqIDList[j] == tech.ID)
                {
                    techUnlocks.Add(buildingList[i]);
                }
            }
        }
        return techUnlocks;
    }

    /**
     * Get a string value for an icon from unlockables of type value boost
     * @param string techBoostType
     * @return string techBoostIconName
     */

    public string GetTechValueBoostIcon(string techBoostType)
    {
        // Matching is exact and case-sensitive. An unknown type returns the empty string, and a
        // null type throws from the Equals call.
        string techBoostIconName = string.Empty;
        if (techBoostType.Equals("Population Growth"))
            techBoostIconName = "population";
        else if (techBoostType.Equals("Science"))
            techBoostIconName = "littleicon_research";
        else if (techBoostType.Equals("Intelligence"))
            techBoostIconName = "intel_icon";
        else if (techBoostType.Equals("Counter Intelligence"))
            techBoostIconName = "CounterIntel_icon";
        else if (techBoostType.Equals("Production"))
            techBoostIconName = "littleicon_work";
        else if (techBoostType.Equals("Material"))
            techBoostIconName = "icon_material";
        else if (techBoostType.Equals("Energy"))
            techBoostIconName = "icon_energy";
        else if (techBoostType.Equals("Morale"))
            techBoostIconName = "smiley_happy"; //Morale value gain

        return techBoostIconName;
    }

    public void GetToolTipForTechNode()
    {
    }
}
