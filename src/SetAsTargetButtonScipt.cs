/*
 * Lets the player turn targeting of a building on or off. SetTargetBuilding reads the building's
 * current flag and labels the button to match. A left click flips the flag and posts an info
 * message. Every click, with any button, then hides the building controllers.
 */
using UnityEngine;

public class SetAsTargetButtonScipt : MonoBehaviour
{
	
	// Variables
	private GameObject m_targetedBuilding;
    /// <summary>
    /// Snapshot taken in SetTargetBuilding; OnClick decides which way to toggle from this value,
    /// not from the building.
    /// </summary>
    private bool m_isTargeted = false;
	
    public void SetTargetBuilding(GameObject targetBuilding)
    {
		m_targetedBuilding = targetBuilding;
        m_isTargeted = m_targetedBuilding.GetComponent<BaseBuilding>().GetIsBuildingTargeted();
        if (!m_isTargeted)
        {
            this.gameObject.GetComponentInChildren<UILabel>().text = "Set as Target";
        }
        else
        {
            this.gameObject.GetComponentInChildren<UILabel>().text = "Disable Targeting";
        }
	}
	
	void OnClick () {
        // NGUI reports the left mouse button as -1; other buttons skip the toggle but still close
        // the controllers below.
        if (UICamera.currentTouchID == -1)
        {
            if (!m_isTargeted)
            {
                m_targetedBuilding.GetComponent<BaseBuilding>().SetBuildingAsTarget(true);
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Building targeted");
            }
            else
            {
                m_targetedBuilding.GetComponent<BaseBuilding>().SetBuildingAsTarget(false);
                GUI_Manager.GetInstance().GetMessageSystem().InitMessageSystemMessage(MessageSystem.MessageSystemTypes.infomessage, "Building targeting disabled");
            }
        }
		GUI_Manager.GetInstance().GetBuildingInfoSystem().hideAllControllers();	
	}
}
