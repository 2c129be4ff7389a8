/*
 * Runs one button of a tech tree. It shows a technology's name, research progress, turn estimate
 * and unlock icons, draws connector links to nearby nodes, and colors itself by research state.
 * Calls must come in order: SetReferences, then InitTechNodeButton and AddTechUnlocks, then
 * AfterFirstInit. AfterFirstInit reads the stored node, production and unlock list, and it builds
 * m_connectorLinks, which every color-setting method walks. The tree controller is asked for
 * children, parent positions and child nodes, and is called back on click and hover to show
 * information and set the research goal.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechNodeScript : MonoBehaviour {

	
	#region REFERENCES

	private TechNode m_myTechNode;
	private TechTreeUIScript m_techTreeUI;
	/// <summary>
	/// Stays null until AddTechUnlocks; checkBuildingUnlocks loops over it, so it must be set
	/// before AfterFirstInit.
	/// </summary>
	private List<BuildingValueNode> m_myBuildingUnlocks;


	public GameObject Link_Connector;
	public GameObject Added_Tech_Icons;

	public GameObject TechNodeHighlightBorder;
	public GameObject TechNodeBorder;
	public GameObject TechBackground;

	public UILabel TechnologuNameLabel;
	public UILabel TurnLeftLabel;
	public UILabel SciencePointsProgressLabel;

	/// <summary>
	/// Filled from the node's tier and tech_position in InitTechNodeButton.
	/// </summary>
	public int TechNodeButtonTier;
	public int TechNodeButtonPosition;

	public UISlider ProgressBar;

	List<TechNode> m_techNodeChilds;

	#endregion

	#region VARIABLES
	/// <summary>
	/// techReqValue is the node's total points and techReqCurrent the points already spent; both
	/// are set in AfterFirstInit and feed the "current / total" label and the first bar value.
	/// </summary>
	int techReqValue;
	int techReqCurrent;
	/// <summary>
	/// Written only through SetParentPos; checkLinking treats 0 as having no parent link.
	/// </summary>
	int techparentPosition;
	/// <summary>
	/// Read once in InitTechNodeButton; CalculateTurnsLeft overwrites a zero with -1.
	/// </summary>
	int currentTechProcuction;
	int m_turnsLeft;

	List<GameObject> m_connectorLinks;
	private string buttonTechName;
	private string buttonTechID;

	/// <summary>
	/// lastTech and activeTech only change which links and highlight setTechNodeColors shows;
	/// isResearched turns true once research_left is 0 and is never cleared here.
	/// </summary>
	bool hasChilds;
	bool isResearched;
	bool lastTech;
	bool activeTech;

	/// <summary>
	/// Local positions and scales for connector links: linkStraight makes a horizontal bar 90 wide
	/// and linkSizeUpDown a vertical one 110 tall; the back link sits at x 380, the others at x
	/// -90.
	/// </summary>
	private Vector3 linkUP = new Vector3(0 - 90,83,0);
	private Vector3 linkDOWN = new Vector3(0 - 90,-25,0);
	private Vector3 linkSizeUpDown = new Vector3(2, 110, 0);
	private Vector3 linkStraight = new Vector3(90,2,0);
	private Vector3 linkBackPos = new Vector3(380,-25,0);
	private Vector3 linkFrontPos = new Vector3 (0-90,-25,0);

	/// <summary>
	/// Border colors for the four states: researched, queued, currently researched and inactive.
	/// </summary>
	private Color finishedColor = new Vector4(0.6666667f,0.8039216f,0.2745098f,1);
	private Color queueColor = new Vector4(0.627451f, 1, 1, 1);
	private Color currentColor = new Vector4(0.1960784f, 1, 1, 1);
	private Color nonActiveColor = new Vector4(0.5882353f, 0.5882353f, 0.5882353f, 1);
	
	Color m_tempCurrentColor;
	#endregion

	#region INITIALIZE
	
	// SET SCRIPT REFERENCES
	public void SetReferences(TechNode techNode, TechTreeUIScript techTreeController ){
		m_myTechNode = techNode;
		m_techTreeUI = techTreeController;
	}


	// ADD NODE UNLOCKS (BUILDINGS AND UPGRADES)
	public void AddTechUnlocks(List<BuildingValueNode> buildingUnlocks){
		m_myBuildingUnlocks = buildingUnlocks;
	}

	// GET NODE UNLOCKS LIST
	public List<BuildingValueNode> GetTechnologyUnlockList(){
		return m_myBuildingUnlocks;
	}

	// CALLED AFTER FIRST INIT / UPDATE
	public void AfterFirstInit(){
		checkLinking();

		// Replaces the empty list made in InitTechNodeButton; CalculateTurnsLeft sums over this
		// list.
		m_techNodeChilds = m_techTreeUI.GetTechNodeChildList(m_myTechNode);
		
		techReqValue = m_myTechNode.tech_points;
		// Spent points: 100 total with 40 left gives 60.
		techReqCurrent = techReqValue - m_myTechNode.tech_research_left;

		setTechNodeButtonContent();
	}

	// UPDATE TECH NODE
	public void UpdateTechNode(){
		// The bar is refreshed on every call; the finished color is applied only when
		// research_left is exactly 0.
		updateTechProgress();
		if(m_myTechNode.tech_research_left == 0){
			isResearched = true;
			setTechNodeColors(finishedColor);
		}
	}

	public void InitTechNodeButton(){
		// Starts empty, so CalculateTurnsLeft sees no entries until AfterFirstInit loads the real
		// list.
		m_techNodeChilds = new List<TechNode>();
		currentTechProcuction = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerGlobalScienceProduction();
		buttonTechName = m_myTechNode.name;
		buttonTechID = m_myTechNode.ID;
		TechNodeButtonTier = m_myTechNode.tier;
		TechNodeButtonPosition = m_myTechNode.tech_position;
	}


	void setTechNodeButtonContent(){
		TechnologuNameLabel.text = buttonTechName;

		// An empty child list leaves m_turnsLeft at 0, which shows "Done!" instead of a count.
		CalculateTurnsLeft();
		TurnLeftLabel.text = m_turnsLeft+ " turns";

		if(m_turnsLeft == 0){
			TurnLeftLabel.text = "Done!";
		}


		SciencePointsProgressLabel.text = techReqCurrent + " / " + techReqValue; 

		// Casts keep the fraction, so 60 / 100 gives 0.6 rather than 0.
		ProgressBar.sliderValue = (float)techReqCurrent / (float)techReqValue;

		// The highlight starts hidden; setTechNodeColors and OnHover show it later.
		TechNodeHighlightBorder.GetComponent<UISprite>().alpha = 0;

		// Icons are added, not replaced, so each AfterFirstInit call adds another set.
		checkBuildingUnlocks();
	}


	/// <summary>
	/// Sums the turns each child node needs at the current production. Points minus spent equals
	/// research_left, so each term is research_left / production rounded, plus one when the
	/// rounding went down, which acts as a ceiling. For example, 25 left at 10 per turn is 2.5,
	/// which rounds to 2 (Mathf rounds halves to even); the fraction 0.5 adds 1, giving 3. With 27
	/// left, 2.7 rounds to 3, the fraction is -0.3, and the result stays 3.
	/// </summary>
	private void CalculateTurnsLeft(){
		m_turnsLeft = 0;

		for(int index = 0; index < m_techNodeChilds.Count;index++){
			int techStartPoint = m_techNodeChilds[index].tech_points - m_techNodeChilds[index].tech_research_left;

			int calcTurnLeftPerTech;
			float calcTurnLeftMiliPerTech;

			if (currentTechProcuction != 0) {
				calcTurnLeftPerTech = Mathf.RoundToInt (((float)m_techNodeChilds [index].tech_points - (float)techStartPoint) / currentTechProcuction);
				calcTurnLeftMiliPerTech = ((float)((m_techNodeChilds [index].tech_points - techStartPoint) / (float)currentTechProcuction) - calcTurnLeftPerTech);
			} 
			else {
				// A zero production is stored as -1 so the division never divides by zero; the
				// field keeps -1 for later children and later calls.
				currentTechProcuction = -1;
				calcTurnLeftPerTech = Mathf.RoundToInt (((float)m_techNodeChilds [index].tech_points - (float)techStartPoint) / currentTechProcuction);
				calcTurnLeftMiliPerTech = ((float)((m_techNodeChilds [index].tech_points - techStartPoint) / (float)currentTechProcuction) - calcTurnLeftPerTech);
			}

			m_turnsLeft = m_turnsLeft + calcTurnLeftPerTech;

			if(calcTurnLeftMiliPerTech > 0)
			{
				m_turnsLeft = m_turnsLeft + 1;
			}
		}
	}

	public string GetTechNodeButtonID(){
		return buttonTechID;
		
	}

	public TechNode GetTechNodeButtonTech(){
		return m_myTechNode;
	}

	#endregion
	
	#region GENERAL DATA ACCESSES 
	
	public void SetChildBoolean(bool haveChildren){
		hasChilds = haveChildren;
	}
	
	public void SetParentPos(int position){
		techparentPosition = position;
	}
	
	
	public bool IsTechNodeResearched(){
		return isResearched;

	}
	#endregion
	
	#region TECHNODE STATE
	/// <summary>
	/// Both flags are cleared before recoloring, so the highlight stays hidden and back links take
	/// the inactive color.
	/// </summary>
	public void ResetTechNodeState(){
		lastTech = false;
		activeTech = false;
		setTechNodeColors(nonActiveColor);
	}
	/// <summary>
	/// Only sets the flag; it takes effect at the next color change, where back links are grayed.
	/// </summary>
	public void SetLastTech(){
		lastTech = true;
	}
	
	/// <summary>
	/// The flag is set before recoloring so setTechNodeColors shows the highlight.
	/// </summary>
	public void SetCurrentActiveTech(){
		activeTech = true;
		setTechNodeColors(currentColor);
	}
	
	public void SetNodeToQueue(){
		setTechNodeColors(queueColor);
	}
	
	// UPDATE TECH NODE
	public void updateTechNode(){
		updateTechProgress();
		if(m_myTechNode.tech_research_left == 0){
			isResearched = true;
			setTechNodeColors(finishedColor);
		}

	}

	
	#endregion
	
	#region COLOR
	
	private Color getCurrentNodeColorState(){
		return m_tempCurrentColor;
	}
	/// <summary>
	/// Applies one color to the border, the highlight and every connector, then adjusts by state.
	/// With lastTech, back links go back to inactive gray. The highlight stays hidden unless
	/// activeTech is set. Once the node is researched, the background takes the color and the
	/// progress fill is hidden.
	/// </summary>
	private void setTechNodeColors(Color borderColor){
		m_tempCurrentColor = borderColor;
		this.TechNodeBorder.GetComponent<UISprite>().color = borderColor;
		TechNodeHighlightBorder.GetComponent<UISprite>().color = borderColor;
		TechNodeHighlightBorder.GetComponent<UISprite>().alpha = 0;
		for(int index = 0; index < m_connectorLinks.Count;index++){
			m_connectorLinks[index].GetComponent<TechNodeConnectorLinkScript>().SetLinkColor(borderColor);
			if(lastTech){
				if(m_connectorLinks[index].GetComponent<TechNodeConnectorLinkScript>().GetIsBackLink()){
					m_connectorLinks[index].GetComponent<TechNodeConnectorLinkScript>().SetLinkColor(nonActiveColor);
				}
			}
		}
		if(activeTech){
			TechNodeHighlightBorder.GetComponent<UISprite>().alpha = 1;
		}
		if(isResearched){
			TechBackground.GetComponent<UISprite>().color = borderColor;
			ProgressBar.foreground.GetComponent<UISprite>().alpha = 0;
		}
	}
	#endregion

	#region TECH NODE UPDATES
	private void updateTechProgress (){
		// Fraction of points spent: 100 points with 40 left gives 0.6.
		float additionCalculation = ((float)m_myTechNode.tech_points - (float)m_myTechNode.tech_research_left) / m_myTechNode.tech_points;
		ProgressBar.sliderValue = additionCalculation;
	}

	/// <summary>
	/// Lays out one pair of icons per building unlock, then per tech boost, with one shared
	/// counter. Each pair's main icon sits at x = 15 + n*45 and its badge 20 further right, so two
	/// buildings and one boost put the main icons at 15, 60 and 105.
	/// </summary>
	private void checkBuildingUnlocks(){
		int dynamic = 0;
		int paddingValue = 45;
		for(int index = 0; index < m_myBuildingUnlocks.Count;index++){
			GameObject newIconUnlock = NGUITools.AddChild(gameObject,Added_Tech_Icons);
			newIconUnlock.GetComponent<UISprite>().spriteName = m_myBuildingUnlocks[index].ID;
			newIconUnlock.transform.localPosition = new Vector3(15 + dynamic * paddingValue,-40,-1);
			newIconUnlock.transform.localScale = new Vector3(15,15,1);

			GameObject newIconUnlock2 = NGUITools.AddChild(gameObject,Added_Tech_Icons);
			newIconUnlock2.GetComponent<UISprite>().spriteName = "unlock_icon";
			newIconUnlock2.transform.localPosition = new Vector3(15 + dynamic * paddingValue +20,-40,-1);
			newIconUnlock2.transform.localScale = new Vector3(15,15,1);



			dynamic++;
		}

		foreach( KeyValuePair< string, float> element in m_myTechNode.techBoostsLists){
			GameObject newIconUnlock = NGUITools.AddChild(gameObject,Added_Tech_Icons);
			// The boost icon name comes from the boost key, looked up in the controller's info
			// bank.
			newIconUnlock.GetComponent<UISprite>().spriteName = m_techTreeUI.GetTechNodeInfoBank().GetTechValueBoostIcon(element.Key);
			newIconUnlock.transform.localPosition = new Vector3(15 + dynamic * paddingValue,-40,-1);
			newIconUnlock.transform.localScale = new Vector3(15,15,1);
			
			GameObject newIconUnlock2 = NGUITools.AddChild(gameObject,Added_Tech_Icons);
			newIconUnlock2.GetComponent<UISprite>().spriteName = "upgrade_event";
			newIconUnlock2.GetComponent<UISprite>().color = Color.green;
			newIconUnlock2.transform.localPosition = new Vector3(15 + dynamic * paddingValue +20,-40,-1);
			newIconUnlock2.transform.localScale = new Vector3(15,15,1);
			dynamic++;
		}


	}

	#endregion
	
	#region CONNECTOR LINKING SYSTEM
	/// <summary>
	/// Passes this gameObject to the controller for the child check, then asks for each parent's
	/// position; hasChilds and techparentPosition are read only after these calls.
	/// </summary>
	private void checkLinking(){

		m_techTreeUI.checkForChilds(m_myTechNode.ID,gameObject);
		List<string> checkParentList = m_myTechNode.parentIDList;
		m_connectorLinks = new List<GameObject>();
		
		for(int index = 0; index < checkParentList.Count; index ++){
			m_techTreeUI.getParentPosition(m_myTechNode.parentIDList[index],gameObject);
		}
		
		// A node with children gets a back link on the right, marked so lastTech can gray it.
		if(hasChilds){
			GameObject newBackLink = NGUITools.AddChild(gameObject,Link_Connector);
			newBackLink.name = "backLink";
			newBackLink.transform.localScale = linkStraight;
			newBackLink.transform.localPosition = linkBackPos;
			newBackLink.GetComponent<TechNodeConnectorLinkScript>().SetAsBackLink();
			m_connectorLinks.Add(newBackLink);
		}
		// A nonzero parent position adds a front link on the left. A vertical segment follows when
		// the rows differ: parent 2 with own position 3 adds the up link, parent 4 adds the down
		// link, and equal positions add none.
		if(techparentPosition != 0){
			GameObject newLink = NGUITools.AddChild(gameObject,Link_Connector);
			newLink.name = "frontLink";
			newLink.transform.localScale = linkStraight;
			newLink.transform.localPosition = linkFrontPos;
			m_connectorLinks.Add(newLink);
		}
		if(techparentPosition < m_myTechNode.tech_position && techparentPosition != 0){
			GameObject newLink = NGUITools.AddChild(gameObject,Link_Connector);
			newLink.name = "linkUP";
			newLink.transform.localScale = linkSizeUpDown;
			newLink.transform.localPosition = linkUP;
			m_connectorLinks.Add(newLink);
		}
		else if(techparentPosition > m_myTechNode.tech_position){
			GameObject newLink = NGUITools.AddChild(gameObject,Link_Connector);
			newLink.name = "linkDOWN";
			newLink.transform.localScale = linkSizeUpDown;
			newLink.transform.localPosition = linkDOWN;
			m_connectorLinks.Add(newLink);
		}
		else if(techparentPosition == m_myTechNode.tech_position){
		}
	}

	#endregion

	#region MOUSE EVENTS
	/// <summary>
	/// A researched node only shows its information. Otherwise the steps run in this order: set the
	/// player's goal, set the destination, build the path, then rebuild the technology UI and the
	/// list.
	/// </summary>
	private void OnClick(){
		SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.mainmenu_ui_select);
		m_techTreeUI.ShowTechnologyInformation(m_myTechNode);

		if(m_myTechNode.tech_research_left == 0){
			//Cant set it!
		}
		else
		{
			GUI_Manager.GetInstance().GetCurrentPlayer().SetPlayerResearchGoal(m_myTechNode);
			m_techTreeUI.SetTechnologyDestination(m_myTechNode);
			m_techTreeUI.createTechNodeButtonpath();
			GUI_Manager.GetInstance().GetTechnologyUI().InitTechnologyUI();
			m_techTreeUI.updateTechList();
		}
	
	}
	/// <summary>
	/// On leaving, the highlight stays if this node is the active technology while research runs;
	/// otherwise it is hidden and the panel goes back to the active technology's information.
	/// </summary>
	private void OnHover(bool hover){
		
		if(hover){
			m_techTreeUI.ShowTechnologyInformation(m_myTechNode);
			TechNodeHighlightBorder.GetComponent<UISprite>().alpha = 1;
		}
		else
		{
			if(m_myTechNode == m_techTreeUI.GetCurrentActiveTechnode() && m_techTreeUI.GetIsResearching()){
			}
			else{
				TechNodeHighlightBorder.GetComponent<UISprite>().alpha = 0;
				m_techTreeUI.ShowTechnologyInformation(m_techTreeUI.GetCurrentActiveTechnode());
			}


		}
	}
	#endregion

}
