/*
 * Wraps the UISprite on its object, cached in Awake, so callers can change its sprite name, color,
 * pixel-perfect size and visibility.
 */
using UnityEngine;

public class TechTreeFlavorIcon : MonoBehaviour {
	
	#region REFERENCES
	private UISprite m_generalSprite;

	#endregion

	void Awake(){
		m_generalSprite = GetComponent<UISprite>();
	}

	public void ChangeSpriteName(string iconName){
		m_generalSprite.spriteName = iconName;
	}

	public void MakeSpritePixelPerfect(){
		m_generalSprite.MakePixelPerfect();
	}

	/// <summary>
	/// Toggles the whole object active, not just the sprite.
	/// </summary>
	public void SetSpriteVisibility(bool state){
		NGUITools.SetActiveSelf(gameObject,state);
	}

	public void SetSpriteColor(Color spriteColor){
		m_generalSprite.color = spriteColor;
	}
}
