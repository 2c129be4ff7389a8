/*
 * Event that, when activated, moves the main camera to look at a stored target GameObject.
 * EventLogManager destroys these when the target is gone, unless the icon is building-destroyed.
 */
using UnityEngine;

public class EventLog_CameraInfoEvent : EventLog_BaseEvent
{
	private GameObject m_cameraTarget = null;
	
	public void InitCameraInfoEvent (EventSubCategory _subCat, string _eventName, string _eventDescription, EventIconType _iconType, Color _eventIconColor, GameObject _cameraTarget, int _turnsActive)
	{
		m_type = EventType.CameraInfo;
		m_cameraTarget = _cameraTarget; 
		
		InitEvent(_subCat, _eventName, _eventDescription, _iconType, _eventIconColor, _turnsActive);
	}
	
	public GameObject GetCameraEventTarget ()
	{
		return m_cameraTarget;
	}
	
	public override void ActivateEvent ()
	{
		// With no target, activation does nothing, not even the base hook.
		if (m_cameraTarget != null)
		{
			// Camera goal is 75 units along the target's forward direction from its position; the
			// camera then looks back at the target.
			Vector3 directionCameraToPlanet = m_cameraTarget.transform.position + m_cameraTarget.transform.forward * 75.0f;
			
			// The targeting lock is released before the move.
			GameManager.GetCurrentGameManager.CurrentViewManager.ReleaseTargetingLock();
			Camera.main.GetComponent<GameCameraScript>().MoveCameraAndTarget(directionCameraToPlanet, m_cameraTarget.transform.position);
			
			base.ActivateEvent();
		}
	}
}
