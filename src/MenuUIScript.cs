using UnityEngine;

/// <summary>
/// The in-game menu bar with a button for each game view. GUI_Manager tells it the current view, and the button
/// of that view is coloured as the active one.
/// </summary>
public class MenuUIScript : MonoBehaviour {

	public UISprite BuildViewButton;
	public UISprite OverViewButton;
	public UISprite IntelligenceViewButton;
	public UISprite TargetingViewButton;
	public UISprite TechTreeViewButton;

	public Color ActiveButtonColor = Color.white;
	public Color InactiveButtonColor = Color.gray;

	public void SetGameviewButtonActive(ViewManager.GameView gameview){
		setButtonColor(BuildViewButton, gameview == ViewManager.GameView.BuildView);
		setButtonColor(OverViewButton, gameview == ViewManager.GameView.OverView);
		setButtonColor(IntelligenceViewButton, gameview == ViewManager.GameView.IntelligenceView);
		setButtonColor(TargetingViewButton, gameview == ViewManager.GameView.TargetingView);
		setButtonColor(TechTreeViewButton, gameview == ViewManager.GameView.TechTreeView);
	}

	/// <summary>
	/// A view without a button on this bar is skipped.
	/// </summary>
	private void setButtonColor(UISprite button, bool active){
		if(button != null){
			button.color = active ? ActiveButtonColor : InactiveButtonColor;
		}
	}
}
