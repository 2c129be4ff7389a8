/*
 * Builds and drives the tech tree screen. InitTechTree rebuilds the screen from scratch. It
 * destroys the existing children, adds the frame, labels, info panel and scroll bars, and creates
 * one button for each node of the current player's tree, placed by tier and slot. It then restores
 * any saved research goal as a queue and refreshes every button. SetTechnologyDestination marks
 * the path of unfinished nodes toward a goal, and createTechNodeButtonpath writes that path into
 * the player's queue, making its first node the current research. ShowTechnologyInformation fills
 * the side panel with one node's text and a row for each unlock and boost.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechTreeUIScript : MonoBehaviour
{
	private TechNodeInfoBank m_techNodeInfoBank;
	
	public GameObject TechTreeBackground;
	public GameObject TechTreeTopFrame;
	public GameObject TechTreeFrameBackground;
	
	public GameObject TechnologyNameLabel;
	private UILabel m_technologyName;

	public GameObject TechnologyEffectsLabel;

	public GameObject TechnologyTextScrollbar;
	
	public GameObject TechnologyInfoText;
	private UILabel m_technologyInfo;

	public GameObject TechnologyEffect;
	
	public GameObject TechnologyFlavorImage;
	private UITexture m_technologyFlavorImage;
	
	public GameObject TechnologyTree;
	public GameObject TechnologyTreeScrollBar;
	public GameObject TechnologyNode;
	
	/// <summary>
	/// The research goal; createTechNodeQueue compares path nodes against it to mark the last one.
	/// </summary>
	private TechNode m_researchTech;
	/// <summary>
	/// The player's current research, refreshed from the player by UpdateCurrentTechInResearch.
	/// </summary>
	private TechNode m_currentTech;
	/// <summary>
	/// The node last shown in the side panel; GetCurrentActiveTechnode falls back to it when
	/// nothing is in research.
	/// </summary>
	private TechNode m_currentInfoTech;
	
	
	/// <summary>
	/// Every parent ID listed by any node, duplicates kept; checkForChilds tests a node ID against
	/// it.
	/// </summary>
	private List<string> m_childList;
	
	/// <summary>
	/// One button per node of the player's tree, in the same order as that list.
	/// </summary>
	private List<GameObject> m_techNodeButtonList;
	/// <summary>
	/// Buttons on the current goal path that still have research left, in path order.
	/// </summary>
	private List<GameObject> m_techNodeQueueList;
	/// <summary>
	/// Effect rows shown in the side panel; they are destroyed before the next node is shown.
	/// </summary>
	private List<GameObject> m_techEffectsList;
	
	private GameObject m_technologyParent;
	private UIScrollBar m_techTreeScrollBar;
	
	private TechnologyTree m_techTreeSlave;

	private bool m_researching;
	
	void Awake()
	{
		m_techNodeInfoBank = this.gameObject.GetComponent<TechNodeInfoBank>();
		
		m_childList = new List<string>();
		
		m_techNodeButtonList = new List<GameObject>();
		m_techNodeQueueList = new List<GameObject>();
		m_techEffectsList = new List<GameObject>();
		// The tier x positions must exist before any tree is built.
		calculateTierStartingPoints();
	}

    void Start()
    {
        // Keeps x and y and only sets z to 3.
        this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 3f);
    }
	
	public void InitTechTree()
	{
		// Refreshing first lets the end of this method see whether the player is researching.
		UpdateCurrentTechInResearch();

		// The clear must come before new elements are added; Unity's Destroy takes effect at the
		// end of the frame, so the old children linger until then.
		clearTechTree();
		createBGElements();
		// The tree needs m_technologyParent, which createBGElements sets.
		createTechnologyTree();

		// The queue is rebuilt from the button list, so the tree must already exist.
		continueTechTreeQueue();
		updateTechList();

		if (m_currentTech != null)
		{
			m_researching = true;
			ShowTechnologyInformation(m_currentTech);
		}
	}
	public TechTreeUIScript GetTechTreeUI()
	{
		return this.gameObject.GetComponent<TechTreeUIScript>();
	}
	
	public TechNodeInfoBank GetTechNodeInfoBank()
	{
		return m_techNodeInfoBank;
	}
	
	public TechNode GetCurrentActiveTechnode()
	{
		UpdateCurrentTechInResearch();

		if (m_currentTech != null)
		{
			m_researching = true;
			return m_currentTech;
		}
		// With no research, this returns the last node shown in the panel, which stays null until
		// one has been shown.
		m_researching = false;
		return m_currentInfoTech;
	}

	
	public bool GetIsResearching()
	{
		return m_researching;
	}
	
	private void createBGElements()
	{
		GameObject techBGI = NGUITools.AddChild(this.gameObject, TechTreeBackground);
		NGUITools.AddWidgetCollider(techBGI);
		
		
		
		GameObject techTFTB = NGUITools.AddChild(this.gameObject, TechTreeTopFrame);
		techTFTB.transform.localPosition = new Vector3(0, 0, -1f);
		techTFTB.transform.localScale = new Vector3(1090, 208,1);
		
		GameObject techTFT = NGUITools.AddChild(this.gameObject, TechTreeFrameBackground);
		techTFT.transform.localPosition = new Vector3(0, 0, -0.5f);
		techTFT.transform.localScale = new Vector3(1, 208,1);
		
		GameObject techNL = NGUITools.AddChild(this.gameObject, TechnologyNameLabel);
		techNL.transform.localPosition = new Vector3(320, -20, -1f);
		techNL.transform.localScale = new Vector3(40, 40, 1);
		m_technologyName = techNL.GetComponent<UILabel>();
		
		GameObject techEL = NGUITools.AddChild(this.gameObject, TechnologyEffectsLabel);
		techEL.transform.localPosition = new Vector3(315, -60, -1f);
		techEL.transform.localScale = new Vector3(20, 20, 1);
		
		GameObject techIS = NGUITools.AddChild(this.gameObject, TechnologyTextScrollbar);
		// The text scroll bar is created before the info text so that the info panel can be bound
		// to it below.
		techIS.transform.localPosition = new Vector3(750, -60, -1f);
		
		
		GameObject techIL = NGUITools.AddChild(this.gameObject, TechnologyInfoText);
		techIL.transform.localPosition = new Vector3(735, -55, -1f);
		techIL.GetComponent<UIDraggablePanel>().verticalScrollBar = techIS.GetComponent<UIScrollBar>();
		m_technologyInfo = techIL.GetComponentInChildren<UILabel>();
		
		
		GameObject techIBP = NGUITools.AddChild(this.gameObject, TechnologyFlavorImage);
		techIBP.transform.localPosition = new Vector3(2, -2, -1f);
		techIBP.GetComponent<UITexture>().MakePixelPerfect();
		m_technologyFlavorImage = techIBP.GetComponent<UITexture>();
		
		// The tree's horizontal scroll bar is created before the tree panel that binds to it.
		GameObject techTS = NGUITools.AddChild(this.gameObject, TechnologyTreeScrollBar);
		techTS.transform.localPosition = new Vector3(0, -1040, -1f);
		m_techTreeScrollBar = techTS.GetComponent<UIScrollBar>();
		
		GameObject techT = NGUITools.AddChild(this.gameObject, this.TechnologyTree);
		techT.transform.localPosition = new Vector3(0, -285, -1f);
		techT.GetComponent<UIDraggablePanel>().horizontalScrollBar = m_techTreeScrollBar;

		m_techTreeSlave = techT.GetComponent<TechnologyTree> ();
		// Node buttons are parented under this object, not under this script's own object.
		m_technologyParent = m_techTreeSlave.GetTechnologyParent ();
	}
	
	private int startingPoint_Tier01;
	private int startingPoint_Tier02;
	private int startingPoint_Tier03;
	private int startingPoint_Tier04;
	private int startingPoint_Tier05;
	
	/// <summary>
	/// Horizontal spacing between tiers: the tiers start at x 50, 610, 1170, 1730 and 2290.
	/// </summary>
	private int tierGap = 560;
	
	private float techTreeWidth;

	private int slotStartingHeight = 105;
	/// <summary>
	/// Vertical step per slot: slot 0 sits at y 105, slot 1 at -5 and slot 2 at -115.
	/// </summary>
	private int slotGap = -110;
	
	private void calculateTierStartingPoints()
	{
		startingPoint_Tier01 = 50;
		startingPoint_Tier02 = startingPoint_Tier01+tierGap;
		startingPoint_Tier03 = startingPoint_Tier02+tierGap;
		startingPoint_Tier04 = startingPoint_Tier03+tierGap;
		startingPoint_Tier05 = startingPoint_Tier04+tierGap;
	}
	
	private void createTechnologyTree()
	{
		
		
		List<TechNode> PlayerData_TechnologyTree = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerTechnologyTree();
		
		m_techNodeButtonList.Clear();

		GameObject dummy = NGUITools.AddChild(m_technologyParent, TechnologyEffectsLabel);
		// A fully transparent label placed at the parent's origin.
		dummy.gameObject.GetComponent<UILabel> ().alpha = 0;
		dummy.transform.localPosition = new Vector3(0, 0, 0);
		
		for(int i = 0;i<PlayerData_TechnologyTree.Count;i++)
		{	
			
			GameObject techPart = NGUITools.AddChild(m_technologyParent, TechnologyNode);
			
			techPart.name = PlayerData_TechnologyTree[i].name;
			
			techPart.GetComponent<TechNodeScript>().SetReferences(PlayerData_TechnologyTree[i],this.gameObject.GetComponent<TechTreeUIScript>());
			techPart.GetComponent<TechNodeScript>().AddTechUnlocks(m_techNodeInfoBank.GetTechNodeUnlocks(PlayerData_TechnologyTree[i]));
			
			
			addToChildList(PlayerData_TechnologyTree[i].parentIDList);
			
			AddToTechNodeButtonList(techPart);
			// The tier and slot are read just after this init, so it must run before the node is
			// positioned; a tier outside 1 to 5 leaves the button where AddChild put it.
			techPart.GetComponent<TechNodeScript>().InitTechNodeButton();
			// Index i matches the new button, because the list was cleared and one button is added
			// per pass.
			if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonTier == 1)
			{
				m_techNodeButtonList[i].transform.localPosition = new Vector3(startingPoint_Tier01,slotStartingHeight+(slotGap*m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonPosition),0);
			}
			else if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonTier == 2)
			{
				m_techNodeButtonList[i].transform.localPosition = new Vector3(startingPoint_Tier02,slotStartingHeight+(slotGap*m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonPosition),0);
			}
			else if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonTier == 3)
			{
				m_techNodeButtonList[i].transform.localPosition = new Vector3(startingPoint_Tier03,slotStartingHeight+(slotGap*m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonPosition),0);
			}
			else if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonTier == 4)
			{
				m_techNodeButtonList[i].transform.localPosition = new Vector3(startingPoint_Tier04,slotStartingHeight+(slotGap*m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonPosition),0);
			}
			else if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonTier == 5)
			{
				m_techNodeButtonList[i].transform.localPosition = new Vector3(startingPoint_Tier05,slotStartingHeight+(slotGap*m_techNodeButtonList[i].GetComponent<TechNodeScript>().TechNodeButtonPosition),0);
			}
			
		}
		
		// This second pass runs only once every button has been created and placed.
		for(int i = 0;i<m_techNodeButtonList.Count;i++)
		{
			m_techNodeButtonList[i].GetComponent<TechNodeScript>().AfterFirstInit();
		} 
	}

	private void AddToTechNodeButtonList(GameObject techNodeButton)
	{
		m_techNodeButtonList.Add(techNodeButton);
	}
	
	private void addToChildList(List<string> children)
	{
		for(int i = 0;i<children.Count;i++)
		{
			m_childList.Add(children[i]);
		}
	}
	
	private void clearTechTree()
	{
		//Destroy all children from root
		foreach (Transform child in this.transform) {
			Destroy(child.gameObject);
		}
		
	}
	
	public void checkForChilds(string nodeID, GameObject sender)
	{
		
		// A match sets the flag to true; nothing here ever sets it back to false.
		for(int i = 0;i<m_childList.Count;i++)
		{
			if(m_childList[i] == nodeID)
			{
				sender.GetComponent<TechNodeScript>().SetChildBoolean(true);
			}
		}
	}
	
	public void ShowTechnologyInformation(TechNode technode)
	{
		int efIndex = 0;
		int efYPosOffset = 30;

		m_currentInfoTech = technode;
		m_technologyInfo.text = technode.tooltip;
		m_technologyName.text = technode.name;


		// The old effect rows are destroyed before new ones are added, so rows from two nodes
		// never stack.
		clearOldTechInfo(); //Clear any info previously shown

		List<BuildingValueNode> techNodeUnlockItems = m_techNodeInfoBank.GetTechNodeUnlocks(technode);
		for (int i=0; i < techNodeUnlockItems.Count; i++) {
			GameObject techEffect = NGUITools.AddChild(this.gameObject, TechnologyEffect);
			// Rows sit at x 390, with y at -50 plus 30 per row: -50, -20, 10 and so on.
			techEffect.transform.localPosition = new Vector3(390, -50+(efYPosOffset*efIndex), -1f);
			techEffect.GetComponent<TechnologyEffectScript>().InitTechEffectNameAndIcon("Unlocks "+techNodeUnlockItems[i].name, techNodeUnlockItems[i].ID);
			
			m_techEffectsList.Add(techEffect);
			efIndex++;

		}


		// Boost rows continue the same row index after the unlock rows.
		foreach(KeyValuePair<string, float>  item in technode.techBoostsLists)
		{
			GameObject techEffect = NGUITools.AddChild(this.gameObject, TechnologyEffect);
			techEffect.transform.localPosition = new Vector3(390, -50+(efYPosOffset*efIndex), -1f);
			// A multiplier becomes a percentage: 1.25 shows as 25 % and 0.9 as -10 %.
			techEffect.GetComponent<TechnologyEffectScript>().InitTechEffectNameAndIcon(item.Key +" Boost: "+((item.Value*100)-100)+" %", GetTechBoostIcon(item.Key));
			m_techEffectsList.Add(techEffect);
			efIndex++;
		}

	}
	private void clearOldTechInfo()
	{
		for(int i = 0;i<m_techEffectsList.Count;i++)
		{
			Destroy(m_techEffectsList[i]);
		}
		
		m_techEffectsList.Clear();
	}
	
	private void UpdateCurrentTechInResearch()
	{
		m_currentTech = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerCurrentResearch();
	}
	
	public void SetTechnologyDestination(TechNode techSeed)
	{
		m_researchTech = techSeed;
		createRoughPath(m_researchTech);
	}
	
	public string GetTechBoostIcon(string boostType)
	{
		string iconPath = m_techNodeInfoBank.GetTechValueBoostIcon(boostType);
		return iconPath;

	}

	public List<TechNode> GetTechNodeChildList(TechNode techSeed)
	{
		List<TechNode> techchilds = new List<TechNode>();
	
		// The result keeps path order; a path ID that matches no button is skipped.
		List<string> currPath = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().CreatePathList(techSeed);
		for (int j = 0; j < currPath.Count; j++) 
		{
			for(int i = 0;i < m_techNodeButtonList.Count;i++)
			{
				if(currPath[j] == m_techNodeButtonList[i].GetComponent<TechNodeScript>().GetTechNodeButtonID())
				{
					techchilds.Add(m_techNodeButtonList[i].GetComponent<TechNodeScript>().GetTechNodeButtonTech());
				}
			}

		}

		return techchilds;
	}
	
	public void getParentPosition(string parentID, GameObject sender)
	{
		List<TechNode> techOb = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().GetTechTree();
		bool samePosition = true;
		for(int i = 0;i<techOb.Count;i++)
		{
			// Only a node with the given ID exactly one tier below the sender counts; if several
			// match, the last one wins.
			if(techOb[i].ID == parentID && techOb[i].tier == sender.GetComponent<TechNodeScript>().TechNodeButtonTier - 1)
			{
				
				sender.GetComponent<TechNodeScript>().SetParentPos(techOb[i].tech_position);
				samePosition = false;
			}
		}
		
		// If no such parent is found, parent position 0 is used.
		if(samePosition)
		{
			sender.GetComponent<TechNodeScript>().SetParentPos(0);
		}
		
	}
	
	public void updateTechList()
	{

		
		for(int i = 0 ;i<m_techNodeButtonList.Count;i++)
		{
			m_techNodeButtonList[i].GetComponent<TechNodeScript>().UpdateTechNode();
		}
	}
	
	private void createRoughPath(TechNode buttonNode)
	{
		List<string> path = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerDataHandler().CreatePathList(buttonNode);
		// Every button is reset and the old queue is dropped before the new path is marked.
		resetTechNodeListButtons();
		m_techNodeQueueList.Clear();
		
		for(int i = 0;i< path.Count;i++)
		{
			createTechNodeQueue(path[i]);
		}
		
	}
	
	private void createTechNodeQueue(string buttonID)
	{
		for(int i = 0;i<m_techNodeButtonList.Count;i++)
		{
			if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().GetTechNodeButtonID() == buttonID)
			{
				// Finished nodes (0 research left) are left out of the queue.
				if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().GetTechNodeButtonTech().tech_research_left != 0)
				{
					if(m_techNodeButtonList[i].GetComponent<TechNodeScript>().GetTechNodeButtonTech() == m_researchTech)
					{
						m_techNodeButtonList[i].GetComponent<TechNodeScript>().SetLastTech();
					}
					m_techNodeQueueList.Add(m_techNodeButtonList[i]);
				}
			}
			
		}
		
	}
	
	public void createTechNodeButtonpath()
	{
		// The player's queue is rebuilt from scratch; if the local queue is empty, it is only
		// cleared and the current research is left as it was.
		GUI_Manager.GetInstance().GetCurrentPlayer().ClearTechnologyQueue();
		
		for(int i = 0;i<m_techNodeQueueList.Count;i++)
		{
			// The first queued node becomes the player's current research and is also added to the
			// queue like the rest.
			if(i==0)
			{
				GUI_Manager.GetInstance().GetCurrentPlayer().SetPlayerCurrentTechResearch(m_techNodeQueueList[0].GetComponent<TechNodeScript>().GetTechNodeButtonTech());
								
				m_techNodeQueueList[i].GetComponent<TechNodeScript>().SetCurrentActiveTech();
			}
			GUI_Manager.GetInstance().GetCurrentPlayer().SetTechnologyToQueue(m_techNodeQueueList[i].GetComponent<TechNodeScript>().GetTechNodeButtonTech());
			m_techNodeQueueList[i].GetComponent<TechNodeScript>().SetNodeToQueue();

		}
		
	}
	
	private void continueTechTreeQueue()
	{
		

		m_researchTech = GUI_Manager.GetInstance().GetCurrentPlayer().GetPlayerResearchGoal();
		
		UpdateCurrentTechInResearch();
		
		// Without a saved goal, the buttons keep their state from the tree build.
		if(m_researchTech != null)
		{
			createRoughPath(m_researchTech);
			createTechNodeButtonpath();
		}
		
	}
	
	private void resetTechNodeListButtons()
	{
		for(int i = 0;i<m_techNodeButtonList.Count;i++)
		{
			m_techNodeButtonList[i].GetComponent<TechNodeScript>().ResetTechNodeState();
		}
	}

}
