/*
 * Lowers the object's material alpha each frame by m_fadeSpeed per second and destroys the object
 * once alpha reaches zero, with SetFadeSpeed setting the rate. While the action view is shown in
 * action mode, it first turns a hidden renderer back on.
 */
using UnityEngine;

public class Fading : MonoBehaviour {
	
	private float m_fadeSpeed = 0.8f;
	
	void Update () 
	{
		if(GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.ActionView &&
		GameManager.GetCurrentGameManager.GetCurrentTurnStatus() == GameManager.TurnStatus.ActionMode &&
		gameObject.renderer.enabled == false)
		{
			gameObject.renderer.enabled = true;	

		}			
		// With a MeshRenderer attached, alpha is lowered here and again below, so it drops twice
		// per frame.
		if(gameObject.GetComponent<MeshRenderer>() != null)
		{
			gameObject.GetComponent<MeshRenderer>().material.color = new Color(gameObject.renderer.material.color.r, gameObject.renderer.material.color.g, gameObject.renderer.material.color.b, gameObject.renderer.material.color.a - m_fadeSpeed * Time.deltaTime);
		}

		gameObject.renderer.material.color = new Color(gameObject.renderer.material.color.r, 
		                                               gameObject.renderer.material.color.g, 
		                                               gameObject.renderer.material.color.b, 
		                                               gameObject.renderer.material.color.a - m_fadeSpeed * Time.deltaTime);
		// At speed 0.8 with one drop per frame, alpha 1.0 reaches zero after about 1.25 seconds.
		// With two drops per frame it takes about 0.625 seconds.
		if(gameObject.renderer.material.color.a <= 0.00f)
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	public void SetFadeSpeed(float _fadeSpeed)
	{
		m_fadeSpeed = _fadeSpeed;
	}
}
