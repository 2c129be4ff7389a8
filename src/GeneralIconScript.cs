/*
 * Wraps the sprite on its own game object so other code can change its name, colour, alpha and
 * pixel size.
 */
using UnityEngine;

public class GeneralIconScript : MonoBehaviour {

	private UISprite m_generalSprite;

	void Awake () {
		m_generalSprite = GetComponent<UISprite>();
	}

	public void ChangeSpriteName(string iconName){
		m_generalSprite.spriteName = iconName;
	}

	public void MakeSpritePixelPerfect(){
		m_generalSprite.MakePixelPerfect ();
	}

	public void SetSpriteVisibility(bool state){
		// Turns off the whole game object rather than only the sprite, so its children are hidden
		// too.
		NGUITools.SetActiveSelf (gameObject, state);
	}

	public void SetSpriteColor(Color spriteColor){
		m_generalSprite.color = spriteColor;
	}

	public void ChangeSpriteAlpha(float alpha){
		m_generalSprite.alpha = alpha;
	}
}
