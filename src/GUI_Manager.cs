/*
 * Lazily created singleton that keeps a list of registered UI GameObjects. Every getter scans that
 * list in order and returns the first element carrying the wanted component, or a sub-controller
 * it exposes, or null if none matches. ChangeGameScene hides every registered element, then a
 * per-view method shows only those whose UIManagerScript flag matches the view, picks a playlist,
 * and refreshes button highlights and the view label. GUI_ManagerUpdate advances with
 * Time.deltaTime on each call: it runs a tooltip delay, forwards message-system updates once
 * started, and, after the first UpdateTurnStartRecources, destroys objects queued by
 * DestroyGUIElement. Player and turn are pushed in by GUI_SwitchCurrentPlayerAndRound and read by
 * the resource and name updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GUI_Manager {
	/// <summary>
	/// Shared instance: built on the first GetInstance and dropped by ClearGUIManager, after which
	/// the next GetInstance builds a fresh one with empty lists and reset flags.
	/// </summary>
	private static GUI_Manager m_instance = null;

	private GUI_Manager(){ 
		GUIVisible = true;
	}
	private PlayerData m_currentPlayer = null;
	private int m_currentTurn;
	/// <summary>
	/// Static, unlike the other fields, so ClearGUIManager does not reset it; a new instance starts
	/// in whatever view was last set.
	/// </summary>
	private static ViewManager.GameView m_gameview = ViewManager.GameView.OverView;
    /// <summary>
    /// Seconds accumulated toward m_tooltipDelay while m_timerTrigger is set; reset to 0 only when
    /// the tooltip fires.
    /// </summary>
    private float m_timer = 0;
	private float m_tooltipDelay;
	private bool m_timerTrigger = false;
    /// <summary>
    /// Set once by PermaHideTrailerStuff; afterwards the turn counter and player name are no longer
    /// updated.
    /// </summary>
    private bool trailerBool = false;
	/// <summary>
	/// Registry scanned linearly by every getter; the first match wins, so a second object with the
	/// same component is never returned by a getter.
	/// </summary>
	private List<GameObject> m_UIElementsList = new List<GameObject>();
    /// <summary>
    /// Set by the first UpdateTurnStartRecources; until then GUI_ManagerUpdate leaves m_cleanUpList
    /// untouched.
    /// </summary>
    private bool gameStart = false;
    //clean up list
    private List<GameObject> m_cleanUpList = new List<GameObject>();

	private bool m_errorMessageSystemUpdate = false;
	/// <summary>
	/// Cache filled by GetMessageSystem so GUI_ManagerUpdate can skip the list scan on later calls.
	/// </summary>
	private MessageSystem m_messageSystem = null;

	/// <summary>
	/// Height stays 1080; GetStandardResolution recomputes the width from the screen's aspect
	/// ratio.
	/// </summary>
	Vector2 m_standardResolution = new Vector2 (1920, 1080);

	public static void AddToUIManagerList (GameObject _uielement)
	{
		// Null objects are skipped, but duplicates are not checked, so the same object can be
		// registered twice.
		if (_uielement != null) {
			GameObject UIel = _uielement;
			GUI_Manager GUI = GUI_Manager.GetInstance ();
			GUI.m_UIElementsList.Add (UIel);
		}
	}
	public void ForceEventListUpdate(){
		triggerEventLogUI();
	}


	bool GUIVisible = true;
	bool m_hideMenu = false;
	bool m_hideOverlayC = false;
	bool m_hideTechInfo = false;
	bool m_hideAlphaNotes = false;
	bool m_TargetingMusicTrans = false;


	public void TargetingMusicTrans(){
		m_TargetingMusicTrans = true;
	}

	public ViewManager.GameView getCurrentGameview(){
		return m_gameview;
	}

    public Vector2 GetStandardResolution(){
		// y is a float, so the division is floating point: a 2560x1440 screen gives 1080/1440*2560
		// = 1920, and a 1280x1024 screen gives 1350.
		m_standardResolution.x = m_standardResolution.y / Screen.height * Screen.width;
		return m_standardResolution;
	}


	public void ToolTipDelay(float delayAmount){
		// m_timer is not reset here, so calling this while a delay is already running keeps the
		// time already counted toward the new delay.
		m_tooltipDelay = delayAmount;
		m_timerTrigger = true;
	}

    public void ToggleTrailerUIVisibility() {
        // The same flag value goes to both calls: true re-runs ChangeGameScene for the current
        // view, and false hides every registered element.
        m_hideAlphaNotes = !m_hideAlphaNotes;
        SetAlphaButtonsVisibility(m_hideAlphaNotes);
        ChangeGUIVisibility(m_hideAlphaNotes);
    }

    public void PermaHideTrailerStuff()
    {
        // One-shot; nothing in this class clears trailerBool, so the hiding lasts until
        // ClearGUIManager and a new instance.
        if (!trailerBool)
        {
            trailerBool = true;
            GetTurnCounter().hideTurnCounter();
            GetRecourceSystem().GetComponentInChildren<PlayerNameScript>().hidePlayerName();
            for (int i = 0; i < m_UIElementsList.Count; i++)
            {
                if (m_UIElementsList[i].GetComponent<GFXElementScript>())
                {
                    m_UIElementsList[i].GetComponent<GFXElementScript>().PermahideAlphaUIElements();
                }
            }
        }

    }

    public void SetAlphaButtonsVisibility(bool state) {
        for (int i = 0; i < m_UIElementsList.Count; i++) {
           if (m_UIElementsList[i].GetComponent<GFXElementScript>()) {
                m_UIElementsList[i].GetComponent<GFXElementScript>().ToggleAlphaUIElements(state);
            }
        }
    }
	public void HideMenuUI(){
		// The flag starts false, so the first call passes true to ShowUIElement, and each later
		// call alternates.
		m_hideMenu = !m_hideMenu;

		for (int i = 0; i < m_UIElementsList.Count; i++) {
			// The cast result is used directly, so a MenuUIScript element is expected to also
			// carry AddPanelToManagerScript.
			if(m_UIElementsList[i].GetComponent<MenuUIScript>()){
				((AddPanelToManagerScript)m_UIElementsList[i].GetComponent (typeof(AddPanelToManagerScript))).ShowUIElement(m_hideMenu);
			}
		}
	}

	public void HideOverlayControl(){
		// Same toggle pattern as HideMenuUI, applied to elements with GFXElementScript.
		m_hideOverlayC = !m_hideOverlayC;

		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<GFXElementScript>()){
				((AddPanelToManagerScript)m_UIElementsList[i].GetComponent (typeof(AddPanelToManagerScript))).ShowUIElement(m_hideOverlayC);
			}
		}
	}
	public void HideTechInfo(){
		// Same toggle pattern, applied to elements with TechnologyUIScript.
		m_hideTechInfo = !m_hideTechInfo;

		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<TechnologyUIScript>()){
				((AddPanelToManagerScript)m_UIElementsList[i].GetComponent (typeof(AddPanelToManagerScript))).ShowUIElement(m_hideTechInfo);
			}
		}
	}

	public void StartMessageSystemUpdate(){
		m_errorMessageSystemUpdate = true;
	}


	//Access to playerData
	public PlayerData GetCurrentPlayer(){
		// Stays null until GUI_SwitchCurrentPlayerAndRound is called; callers such as overview
		// check for null, while UpdateTurnStartRecources and UpdatePlayerName do not.
		if (m_currentPlayer != null) {
			return m_currentPlayer;
		}
		else
			Debug.LogWarning("GUIManager doesn't have player. (Ignore if happens at gamestart, otherwise inspect problem)");
		return null;

	}


	public static GUI_Manager GetInstance()
	{
		if (m_instance == null) {
			m_instance = new GUI_Manager();
		}
		return m_instance;
	}
	public static void ClearGUIManager(){
		m_instance = null;
	}

	public void DestroyGUIElement(GameObject uielement){
		// Destruction is deferred: the object is queued and destroyed in CleanOldUIElements, and
		// only once gameStart is set.
		if (uielement != null) {
			m_cleanUpList.Add(uielement);
		}
	}
	//For Buildingcontrols
	public void InitIntelViewBuildingControls(GameObject triggeredBuilding){
		// Unlike the getters, this loop does not stop at the first match: each InfoUIScript
		// element gets the call.
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				m_UIElementsList[i].GetComponent<InfoUIScript>().GetBuildingController().InitIntelViewController(triggeredBuilding);
			}
		}
	}
	public void InitBuildViewBuildingControls(GameObject triggeredBuilding){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				m_UIElementsList[i].GetComponent<InfoUIScript>().GetBuildingController().InitBuildViewControls(triggeredBuilding);
			}
		}
	}
	public void InitBuildViewRuinsControls(GameObject triggeredBuilding){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				m_UIElementsList[i].GetComponent<InfoUIScript>().GetBuildingController().InitRuinsInspector(triggeredBuilding);
			}
		}
	}
	public void HideBuildingControls(){
		// Needs an InfoUIScript element registered, because both getters return null without one.
		GetCityInfoSystem().CleanCityInfo();
		GetBuildingInfoSystem().hideAllControllers();
	}



	//Access to Scripts
	public TechnologyUIScript GetTechnologyUI(){
		// Each getter below follows this pattern: linear scan, first element with the component
		// wins, null when the list is empty or has no match.
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<TechnologyUIScript>()){
				return m_UIElementsList[i].GetComponent<TechnologyUIScript>();
			}
		}
		return null;
	}
	public TimeControlSliderScript GetTimeSlider(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<TimeControlUIScript>()){
				return m_UIElementsList[i].GetComponent<TimeControlUIScript>().GetTimeControlSlider();
			}
		}
		return null;
	}
	public CodexController GetCodex(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetCodexController();
			}
		}
		return null;
	}
	public WeaponPowerBarScript GetTargetingPowerBar(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<WeaponSelectUIScript>()){
				return m_UIElementsList[i].GetComponent<WeaponSelectUIScript>().GetWeaponPowerBarScript();
			}
		}
		return null;
	}
	public RecourceUIScript GetRecourceSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<RecourceUIScript>()){
				return m_UIElementsList[i].GetComponent<RecourceUIScript>();
			}
		}
		return null;
	}
	public WeaponlistController GetWeaponListSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<WeaponSelectUIScript>()){
				return m_UIElementsList[i].GetComponent<WeaponSelectUIScript>().GetWeaponlistController();
			}
		}
		return null;
	}
	public CityInfoSystem GetCityInfoSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetCitiesInfoSystem();
			}
		}
		return null;
	}
	public PopUpSystem GetPopSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetPopUpSystem();
			}
		}
		return null;
	}
	public BuildingInfoControlsScript GetBuildingInfoSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetBuildingController();
			}
		}
		return null;

	}
	public EndTurnTurnCounter GetTurnCounter(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<EndTurnUIScript>()){
				return m_UIElementsList[i].GetComponent<EndTurnUIScript>().GetCurrentTurnCounter();
			}
		}
		return null;
	}
	public TutorialSystem GetTutorialSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetTutorialSystem();
			}
		}
		return null;
	}
	public MessageSystem GetMessageSystem(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<InfoUIScript>()){
				// Filled here so GUI_ManagerUpdate uses the cached system on later frames.
				m_messageSystem = m_UIElementsList[i].GetComponent<InfoUIScript>().GetMessageSystem();
				return m_UIElementsList[i].GetComponent<InfoUIScript>().GetMessageSystem();
			}
		}
		return null;
	}
	public OptionsUIScript GetPauseMenu(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<OptionsUIScript>()){
				return m_UIElementsList[i].GetComponent<OptionsUIScript>().GetPauseMenu();
			}
		}
		return null;
	}

	public IntelligenceUIScript GetIntelligenceUI(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<IntelligenceUIScript>()){
				return m_UIElementsList[i].GetComponent<IntelligenceUIScript>().GetIntelligenceUI();
			}
		}
		return null;
	}

	public ChatboxUI GetChatBoxUI(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			// GetChatBoxUI and GetGFXControlUI both resolve through the first GFXElementScript
			// element.
			if(m_UIElementsList[i].GetComponent<GFXElementScript>()){
                return m_UIElementsList[i].GetComponent<GFXElementScript>().GetChatBox();
			}
		}
		return null;
	}

	public void CreateChatBox(){
		// Needs a GFXElementScript element registered; GetGFXControlUI returns null otherwise.
		GetGFXControlUI().InitChatBox ();
	}

    public GFXElementScript GetGFXControlUI() {
        for (int i = 0; i < m_UIElementsList.Count; i++) {
            if (m_UIElementsList[i].GetComponent<GFXElementScript>()) {
                return m_UIElementsList[i].GetComponent<GFXElementScript>().GetGFXController();
            }
        }
        return null;
    }

    public EndTurnButtonScript GetEndTurnButton() {
        for (int i = 0; i < m_UIElementsList.Count; i++) {
            if (m_UIElementsList[i].GetComponent<EndTurnUIScript>()) {
                return m_UIElementsList[i].GetComponent<EndTurnUIScript>().GetEndTurnButton();
            }
        }
        return null;
    }

    public EventLogUIScript GetEventLogUI(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<EventLogUIScript>()){
				return m_UIElementsList[i].GetComponent<EventLogUIScript>().GetEventLogSystem();
			}
		}
		return null;
	}

	void gameviewButtonTracker(){	//sets the selectors for the gameview bottons / colour change
		// Highlights the button for m_gameview on every MenuUIScript element.
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<MenuUIScript>()){
				m_UIElementsList[i].GetComponent<MenuUIScript>().SetGameviewButtonActive(m_gameview);
			}
		}
	}





	//Updaters after the Actionview, Buildview etc. checked the setup
	void triggerEventLogUI(){
		// Runs InitEventLog on each EventLogUIScript element; ForceEventListUpdate exposes it
		// publicly.
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<EventLogUIScript>()){
				m_UIElementsList[i].GetComponent<EventLogUIScript>().InitEventLog();
			}
		}
	}
	public void triggerPopulationUI(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<PopulationUIScript>()){
				m_UIElementsList[i].GetComponent<PopulationUIScript>().InitPopulationUI();
			}
		}
	}

	public void changeUIScaling(int customSize){

		// customSize is passed unchanged to each UIScalingScript element.
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<UIScalingScript>()){
				m_UIElementsList[i].GetComponent<UIScalingScript>().SetCustomUIScaling(customSize);
			}
		}
	}



	public void RightClickUICleanUp(){
		hideTutorialsAndPopUps ();

	}
	void hideTutorialsAndPopUps(){
		// Each getter must find a registered element here, since none of the results is checked
		// for null.
		GetBuildingInfoSystem().hideAllControllers();
		GetPopSystem().CleanUp();
		GetCityInfoSystem().CleanCityInfo();

		// m_gameview is already updated when ChangeGameScene calls this, so entering OptionsView
		// keeps the pause menu open, while leaving it closes the menu.
		if (m_gameview != ViewManager.GameView.OptionsView) {
			GetPauseMenu().CleanBlackHighlight();
			GetPauseMenu().ExitPauseMenu();
		}
	}

	public TechTreeUIScript GetTechTree(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<TechTreeUIScript>()){
				return m_UIElementsList[i].GetComponent<TechTreeUIScript>().GetTechTreeUI();
			}
		}
		return null;
	}
	public BuildUIScript GetBuildUI(){
		for (int i = 0; i < m_UIElementsList.Count; i++) {
			if(m_UIElementsList[i].GetComponent<BuildUIScript>()){
				return m_UIElementsList[i].GetComponent<BuildUIScript>().GetBuildUI();
			}
		}
		return null;
	}
   public bool CheckGameview(ViewManager.GameView checkFor) {
        // Plain equality against the current view; the static field means this reflects the view
        // even across ClearGUIManager.
        if (m_gameview == checkFor)
            return true;
        return false;
    }


    public void UpdateTurnStartRecources() {
        // Order: energy, material, population, planet pool and turns left, turn counter unless
        // trailerBool is set, resource refresh, technology UI. A current player whose planet has a
        // CelestialBody is required.
        GetRecourceSystem().GetEnergyRecourceBar().setValues(GetCurrentPlayer().GetPlayerEnergy(), GetCurrentPlayer().GetPlayerEnergyProduction());
        GetRecourceSystem().GetMaterialRecourceBar().setValues(GetCurrentPlayer().GetPlayerMaterial(), GetCurrentPlayer().GetPlayerMaterialProduction(false));
        triggerPopulationUI();
        GetRecourceSystem().GetPlanetRecourceBar().setPlanetMaterial(GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetCurrentMaterialPool(), GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetTotalPlanetMaterial());
        GetRecourceSystem().GetPlanetRecourceBar().CalculatePlanetMateriaLeftInTurns(GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetPlanetMaterialDrain());
        if (!trailerBool) {
            GetTurnCounter().UpdateCurrentTurnNumber(m_currentTurn);
        }
        GetRecourceSystem().UpdateRecourceUI();
        GetTechnologyUI().InitTechnologyUI();
        // The first call here enables queued cleanup in GUI_ManagerUpdate.
        if (!gameStart) {
            gameStart = true;
        }
    }


    public void GUI_SwitchCurrentPlayerAndRound(PlayerData _currentPlayer, int currentRoundCount){
		// Only stores the values; the UI changes once UpdateTurnStartRecources or UpdatePlayerName
		// is called.
		m_currentPlayer = _currentPlayer;
		m_currentTurn = currentRoundCount;
	}

    public void UpdatePlayerName() {
        if (!trailerBool) {
            GetRecourceSystem().GetComponentInChildren<PlayerNameScript>().ChangePlayerName(GetCurrentPlayer().GetPlayerListName());
            Color tempColor = GetCurrentPlayer().GetPlayerPlanet().GetComponent<CelestialBody>().GetOrbitColor();
            // Alpha is forced to 1 so the name is fully opaque even if the orbit colour is
            // translucent.
            tempColor.a = 1;
            GetRecourceSystem().GetComponentInChildren<PlayerNameScript>().UpdatePlayerNAmeColor(tempColor);
        }
    }

    public  int GetCurrentTurnNumber(){
		return m_currentTurn;
	}
	public void GUI_ManagerUpdate(){

		if (m_timerTrigger) {
			// With a 0.5 s delay at a steady 60 frames per second, the tooltip fires after about
			// 30 calls.
			m_timer = m_timer + 1*Time.deltaTime;
			if(m_timer >= m_tooltipDelay){
				m_timerTrigger = false;
				m_timer = 0;
				GetPopSystem().InitToolTip();
			}
		}

		if (m_errorMessageSystemUpdate) {

			// The cache is used when present; otherwise GetMessageSystem scans the list and fills
			// it for later calls.
			if (m_messageSystem != null) {
				m_messageSystem.MessageSystemUpdate();
			}
			else{
				GetMessageSystem().MessageSystemUpdate();
			}

		}

        if (gameStart) {
            CleanOldUIElements();
        }
    
	}

    void CleanOldUIElements() {
        // Each queued object's children are destroyed first, then the object itself, and the queue
        // is cleared afterward.
        if(m_cleanUpList != null && m_cleanUpList.Count > 0) {
            for (int i = 0; i < m_cleanUpList.Count; i++) {
                try {
                    foreach(Transform child in m_cleanUpList[i].transform){
                        GameObject.Destroy(child.gameObject);
                    }
                    GameObject.Destroy(m_cleanUpList[i]);
                }
                catch {
                    GameObject.Destroy(m_cleanUpList[i]);
                }
                
            }
            m_cleanUpList.Clear();
        }
    }


    public void ChangeGameScene(ViewManager.GameView gamescene) {


        // GUIVisible is set back to true only when switching to a different view.
        if (!GUIVisible && gamescene != m_gameview) {
                GUIVisible = true;
        }

        // The view must be set before hideTutorialsAndPopUps, which checks it to decide whether to
        // close the pause menu.
        m_gameview = gamescene;		//Gameview gets updated
		hideTutorialsAndPopUps ();	//resets PopUps, buildingControls etc
        // Every element is hidden first, so the view methods below only need to show the ones
        // flagged for the new view.
        hideAllUIElements();        //resets alpha notes and all UI elements
        SetAlphaButtonsVisibility(true);	//sets visibility of alphanotes

		switch (gamescene) {		//Switches wich UIelements are visible
		case ViewManager.GameView.ActionView :
			actionview ();
				SoundManager.GetCurrentSoundManager().UsePlaylist(SoundManager.MusicPlaylist.ActionMusic);
				break;

		case ViewManager.GameView.BuildView :
			buildview();
				triggerEventLogUI();
                    SoundManager.GetCurrentSoundManager().UsePlaylist(SoundManager.MusicPlaylist.OverviewMusic);
                    break;

		case ViewManager.GameView.ColonyView :
			colonyview();
				triggerEventLogUI();
				break;

		case ViewManager.GameView.IntelligenceView :
			intelligenceview();
				triggerEventLogUI();
                    // A TargetingMusicTrans call skips the playlist change once on entering
                    // IntelligenceView, and the flag is cleared each time this case runs.
                    if (!m_TargetingMusicTrans)
                        SoundManager.GetCurrentSoundManager().UsePlaylist(SoundManager.MusicPlaylist.OverviewMusic);
                    m_TargetingMusicTrans = false;
				break;

		// OptionsView, ColonyView, TechTreeView and WaitingRemotePlayersView do not change the
		// playlist, so the current music continues.
		case ViewManager.GameView.OptionsView :
			optionsview ();
				break;

		case ViewManager.GameView.OverView :
			overview ();
                    SoundManager.GetCurrentSoundManager().UsePlaylist(SoundManager.MusicPlaylist.OverviewMusic);
                    break;

		case ViewManager.GameView.TargetingView :
			targetingview();
				triggerEventLogUI();
				SoundManager.GetCurrentSoundManager().UsePlaylist(SoundManager.MusicPlaylist.TargetingMusic);
				break;

		case ViewManager.GameView.TechTreeView :
			techtreeview();
                    // Undoes the SetAlphaButtonsVisibility(true) above, so alpha notes stay hidden
                    // in the tech tree.
                    SetAlphaButtonsVisibility(false);
			break;
		case ViewManager.GameView.WaitingRemotePlayersView:
				waitingRemotePlayersView ();
				break;
		}

		gameviewButtonTracker ();
		UpdateCurrentGameviewLabel ();
		// Broadcasts NGUI's Refresh message after all visibility changes are made.
		NGUITools.Broadcast("Refresh");
    }

    void hideAllUIElements() {
        // A single try covers the whole loop, so every registered element is expected to carry
        // AddPanelToManagerScript; one without it stops the loop and leaves later elements as they
        // were.
        try {
            for (int i = 0; i < m_UIElementsList.Count; i++) {
                m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(false);
            }
        }
        catch {
            Debug.Log("Something went wrong in Hiding UI Elements function");
        }
    }

    public void ChangeGUIVisibility(bool show) {
        if (show) {
            ChangeGameScene(m_gameview);
        } else {
            hideAllUIElements();
        }
    }

    void UpdateCurrentGameviewLabel() {
        for(int i = 0; i< m_UIElementsList.Count; i++) {
            // GFXElementScript elements receive the view itself; other elements with a
            // CurrentViewLabelText child receive a display name.
            if (m_UIElementsList[i].GetComponent<GFXElementScript>()) {
                m_UIElementsList[i].GetComponent<GFXElementScript>().SetCurrentGameviewGFX(m_gameview);
            }
            else if (m_UIElementsList[i].GetComponentInChildren<CurrentViewLabelText>()) {
                // ActionView, ColonyView, OptionsView and WaitingRemotePlayersView have no name
                // here, so those views pass string.Empty.
                string tempviewname = string.Empty;
                if (m_gameview.Equals(ViewManager.GameView.OverView)) {
                    tempviewname = "Overview";
                }
                else if (m_gameview.Equals(ViewManager.GameView.BuildView)) {
                    tempviewname = "Build";
                }
                else if (m_gameview.Equals(ViewManager.GameView.IntelligenceView)) {
                    tempviewname = "Intelligence";
                }
                else if (m_gameview.Equals(ViewManager.GameView.TargetingView)) {
                    tempviewname = "Targeting";
                }
                else if (m_gameview.Equals(ViewManager.GameView.TechTreeView)) {
                    tempviewname = "Tech Tree";
                }

                m_UIElementsList[i].GetComponentInChildren<CurrentViewLabelText>().SetCurrentViewText(tempviewname);
            }
        }
    }
	/////////////////////////////////////////////////////////////////////////////////////////////
	//
	//
	///////////////////////////			VIEW SWITCH				/////////////////////////////
	//
	//
	/////////////////////////////////////////////////////////////////////////////////////////////
	void actionview(){
		// Each view method expects every element to carry UIManagerScript; an exception stops the
		// loop part-way and is only logged.
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Actionview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
				}
			}
			if(GetTechnologyUI() != null){
				GetTechnologyUI().InitTechnologyUI();
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting actionview elements");
		}
	}
	void buildview(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Buildview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
					// Elements shown for the build view that also carry BuildUIScript get their
					// building menu rebuilt.
					if(m_UIElementsList[i].GetComponent<BuildUIScript>()){
						m_UIElementsList[i].GetComponent<BuildUIScript>().InitBuildingMenu();
					}
				}
			}
			if(GetTechnologyUI() != null){
				GetTechnologyUI().InitTechnologyUI();
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting buildview elements");
		}
	}
	void colonyview(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Colonyview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
					if(m_UIElementsList[i].GetComponent<BuildUIScript>()){
						m_UIElementsList[i].GetComponent<BuildUIScript>().InitBuildingMenu();
					}
				}
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting colonyview elements");
		}
	}
	void intelligenceview(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Intelligenceview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
					if(m_UIElementsList[i].GetComponent<IntelligenceUIScript>()){
						m_UIElementsList[i].GetComponent<IntelligenceUIScript>().InitIntelview();
					}
				}
				// This check sits inside the loop, so InitTechnologyUI runs once per registered
				// element.
				if(GetTechnologyUI() != null){
					GetTechnologyUI().InitTechnologyUI();
				}
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting intelligenceview elements");
		}
	}
	void optionsview(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Optionsview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);

				}
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting optionsview elements");
		}
	}
	void overview(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Overview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
				}
			}
			// Before a current player exists, only the panels are shown; technology and event log
			// setup wait for a player.
			if(GetCurrentPlayer() != null){
				if(GetTechnologyUI() != null){
					GetTechnologyUI().InitTechnologyUI();
				}
				triggerEventLogUI();
				
			}
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting overview elements");
		}
		
	}
	void targetingview(){
		try{
			for(int i = 0; i<m_UIElementsList.Count; i++){
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().Targetingview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
				}
				// This runs for any element with a WeaponlistController child, whether or not the
				// element is flagged for targeting.
				if(m_UIElementsList[i].GetComponentInChildren<WeaponlistController>()){
					m_UIElementsList[i].GetComponentInChildren<WeaponlistController>().CreateWeaponList();
				}

			}
			if(GetTechnologyUI() != null){
				GetTechnologyUI().InitTechnologyUI();
			}
			
		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting targetingview elements");
		}
	}

	void techtreeview(){

		try{
			for(int i = 0; i<m_UIElementsList.Count; i++){
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().TechTreeview){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);

				}
				// Tech tree setup and the technology UI position check also run regardless of the
				// TechTreeview flag.
				if(m_UIElementsList[i].GetComponent<TechTreeUIScript>()){
					m_UIElementsList[i].GetComponent<TechTreeUIScript>().InitTechTree();
				}
				if(m_UIElementsList[i].GetComponent<TechnologyUIScript>()){
                    m_UIElementsList[i].GetComponent<TechnologyUIScript>().checkTechnologyUIPosition();
                }
			}

		}
		catch{
			Debug.Log("Something went wrong in GUI_ManagerScript, setting techtreeview elements");
		}
	}

	void waitingRemotePlayersView(){
		try{
			for (int i = 0; i<m_UIElementsList.Count; i++) {
				if(m_UIElementsList[i].GetComponent<UIManagerScript>().WaitingRemotePlayersView){
					m_UIElementsList[i].GetComponent<AddPanelToManagerScript>().ShowUIElement(true);
				}
			}
		}
		catch (Exception except) {
			// Unlike the other view methods, this log includes the exception message.
			Debug.Log("Something went wrong in GUI_ManagerScript, setting WaitingRemoteView elements. " + except.Message);
		}
	}
	
}
