/*
 * Keeps a vertical stack of timed messages under ErrorMessageParent. New messages are appended and
 * the stack is re-laid-out. A message whose text is already listed is not duplicated; its existing
 * timer is reset instead. MessageSystemUpdate advances every message's timer and removes expired
 * ones. The list is created in Start, so messages can only be added after Start has run.
 * InitToggleMessage adds an immortal message and returns it, so the caller can dismiss it later.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageSystem : MonoBehaviour 
{

	public enum MessageSystemTypes
	{
		infomessage,
		errormessage
	}

	List<GameObject> m_messageList;
	public GameObject ErrorMessageParent;
	public GameObject GenericMessagePrefab;

	string MessageBackgroundName = "placeholder_message_background2";
	string ErrorMessageBackgroundName = "error_message_background_2";

	float m_messageTimer = 1.5f;
	int m_messageGap = 60;

	// Use this for initialization
	void Start()
	{
		m_messageList = new List<GameObject>();
		// Calls GUI_Manager's StartMessageSystemUpdate. MessageSystemUpdate is public and is not
		// called within this class.
		GUI_Manager.GetInstance().StartMessageSystemUpdate();
	}
	
	public void MessageSystemUpdate()
	{
		for(int i = 0; i < m_messageList.Count; i++)
		{
			m_messageList[i].GetComponent<ErrorMessageButton>().UpdateErrorMessageTimer();
			// Each message is told its current index on every update.
			m_messageList[i].GetComponent<ErrorMessageButton>().SetListPosition(i);
			if(m_messageList[i].GetComponent<ErrorMessageButton>().IsExpired())
			{
				removeMessageFromList(m_messageList[i]);
				updateListPositions();
				
			}
		}
	}

	void removeMessageFromList(GameObject messageObject)
	{
		Destroy(messageObject);
		m_messageList.Remove(messageObject);
	}

	void addMessageToList(GameObject messageObject)
	{
		m_messageList.Add(messageObject);
		updateListPositions();
	}

	void updateListPositions()
	{
		for(int i = 0; i < m_messageList.Count; i++)
		{
			// Message i sits 60 units below message i - 1. For example, the third message is at y
			// = -120.
			m_messageList[i].transform.localPosition = new Vector3(0,0-(i*m_messageGap),0);
		}
	}

	/// <summary>
	/// Unlike InitMessageSystemMessage, this does no duplicate check, keeps the prefab's background
	/// and marks the message immortal.
	/// </summary>
	public ErrorMessageButton InitToggleMessage(string message)
	{
		GameObject buttonMessage = NGUITools.AddChild(ErrorMessageParent, GenericMessagePrefab);
		buttonMessage.GetComponent<ErrorMessageButton>().SetMessage(message);
		buttonMessage.GetComponent<ErrorMessageButton>().SetMessageAliveTimer(m_messageTimer);
		buttonMessage.GetComponent<ErrorMessageButton>().SetAsImmortal();
		NGUITools.AddWidgetCollider(buttonMessage);
		addMessageToList(buttonMessage);
		return buttonMessage.GetComponent<ErrorMessageButton>();
	}
	
	public void InitMessageSystemMessage(MessageSystemTypes messagetype, string message)
	{
		bool tryMessage = true;
		
		for(int i = 0; i < m_messageList.Count; i++)
		{
			// Matching is on exact text. A repeat resets the old message's timer and alpha instead
			// of adding another.
			if(m_messageList[i].GetComponent<ErrorMessageButton>().GetMessage() == message)
			{
				tryMessage = false;
				m_messageList[i].GetComponent<ErrorMessageButton>().ResetMessage();
			}
		}
		
		if(tryMessage)
		{
			GameObject buttonMessage = NGUITools.AddChild(ErrorMessageParent, GenericMessagePrefab);

			if(messagetype == MessageSystemTypes.infomessage)
			{
				buttonMessage.GetComponentInChildren<GeneralIconScript>().ChangeSpriteName(MessageBackgroundName);
			}
			else if(messagetype == MessageSystemTypes.errormessage)
			{
				buttonMessage.GetComponentInChildren<GeneralIconScript>().ChangeSpriteName(ErrorMessageBackgroundName);
			}

			buttonMessage.GetComponent<ErrorMessageButton>().SetMessage(message);
			buttonMessage.GetComponent<ErrorMessageButton>().SetMessageAliveTimer(m_messageTimer);
			NGUITools.AddWidgetCollider(buttonMessage);
			addMessageToList(buttonMessage);
		}
	}

	/// <summary>
	/// This is the same as the overload above, except that the alive time comes from customTime
	/// instead of the default 1.5.
	/// </summary>
	public void InitMessageSystemMessage(MessageSystemTypes messagetype, string message, float customTime)
	{
		bool tryMessage = true;
		
		for(int i = 0; i < m_messageList.Count; i++)
		{
			if(m_messageList[i].GetComponent<ErrorMessageButton>().GetMessage() == message)
			{
				tryMessage = false;
				m_messageList[i].GetComponent<ErrorMessageButton>().ResetMessage();
			}
		}
		
		if(tryMessage)
		{
			GameObject buttonMessage = NGUITools.AddChild(ErrorMessageParent, GenericMessagePrefab);
			
			if(messagetype == MessageSystemTypes.infomessage)
			{
				buttonMessage.GetComponentInChildren<GeneralIconScript>().ChangeSpriteName(MessageBackgroundName);
			}
			else if(messagetype == MessageSystemTypes.errormessage)
			{
				buttonMessage.GetComponentInChildren<GeneralIconScript>().ChangeSpriteName(ErrorMessageBackgroundName);
			}
			
			buttonMessage.GetComponent<ErrorMessageButton>().SetMessage(message);
			buttonMessage.GetComponent<ErrorMessageButton>().SetMessageAliveTimer(customTime);
			NGUITools.AddWidgetCollider(buttonMessage);
			addMessageToList(buttonMessage);
		}
	}
}
