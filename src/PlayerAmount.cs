/*
 * Keeps the hotseat player count between two and four, shows it on a label, and keeps one
 * name-entry field per player under Parent. Each change in count updates the field list. The
 * hotseat start button reads the names back in field order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Interplanetary.Generic;

/// <summary>
/// Represents the logic between the UI and networklogic for picking the amount of players during a 
/// hotseat play. 
/// </summary>
public class PlayerAmount : MonoBehaviour {

    public UILabel playerAmountLabel;
    public GameObject PlayerNamePrefab;
    public GameObject Parent;

    private List<GameObject> m_playerbuttons; //each hotseatplayername includes a label and a bgsprite
    private int m_players = 2;
    private int m_maxPlayers = 4;
    private int m_minPlayers = 2;

	// Use this for initialization
	void Start () {
        // The list is created here, so ChangePlayerAmount and GetPlayerNames need Start to have
        // run first.
        m_playerbuttons = new List<GameObject>();
        UpdatePlayerLabel();
	}
	
    public void ChangePlayerAmount(bool increase)
    {
        if(increase)
        {
            // The count is clamped, not wrapped: increasing at four stays at four.
            if(m_players >= m_maxPlayers)
                m_players = m_maxPlayers;
            else
                m_players++; 
        }
        else
        {
            if(m_players <= m_minPlayers)
                m_players = m_minPlayers;
            else
                m_players--;
        }
        UpdatePlayerLabel();
    }

    public List<string> GetPlayerNames()
    {
        List<string> names = new List<string>();
        for(int i = 0; i < m_playerbuttons.Count; i++)
        {
            names.Add(m_playerbuttons[i].GetComponent<HotseatPlayerName>().GetPlayerName());
        }
        return names;
    }
    

    private void UpdatePlayerLabel()
    {
        playerAmountLabel.text = m_players.ToString();
        updatePlayerInsertFields();
    }

    /// <summary>
    /// Adds/decrements insertfields to the scene to correct the amount of players.
    /// </summary>
    private void updatePlayerInsertFields()
    {
        for(int i = 0; i < m_playerbuttons.Count; i++)
        {
            if(i >= m_players)
            {
                Destroy(m_playerbuttons[i]);
                m_playerbuttons.Remove(m_playerbuttons[i]);
            }
        }
        for(int i = 0; i < m_players; i++)
        {
            if(i >= m_playerbuttons.Count)
            {
                GameObject insert = NGUITools.AddChild(Parent, PlayerNamePrefab);
                // Fields stack downward 50 units apart, starting from this object's own height.
                // With this object at y 0, the third field sits at y -150.
                insert.transform.localPosition = new Vector3(0,(this.gameObject.transform.localPosition.y-50*(i+1)),0);
                // Default name: index 2 gives "Player 3", which GetPlayerNames returns if the
                // field is left unedited.
                insert.GetComponent<HotseatPlayerName>().playerNameLabel.text = "Player " +(i+1);
                m_playerbuttons.Add(insert);
                
            }
        }
    }
}
