using UnityEngine;

/// <summary>
/// Close button for either the whole info box or only its open upgrade menu.
/// </summary>
public class CloseBuildingControls : MonoBehaviour {

	public enum ClosingType{
		BuildingMenu,
		UpgradeMenu
	}
	public ClosingType Type;
	public BuildingInfoBox InfoBox;

	void OnClick(){
		// Check what type of button it is and what number it have
		if(Type == ClosingType.BuildingMenu){
			// destroy the buildingInfoBox
			GUI_Manager.GetInstance().DestroyGUIElement(InfoBox.gameObject);
			GUI_Manager.GetInstance().RightClickUICleanUp();
		}else if(Type == ClosingType.UpgradeMenu && UICamera.currentTouchID == -2){
			InfoBox.CloseCurrentUpgradeMenu();
		}
	}
}
