using UnityEngine;

public class CustomMouseCursor : MonoBehaviour
{
	public Texture2D CursorTexture;

	//Fixes problem with custom mouse cursor and fullscreen mode
	void Start()
	{
		// Setting the cursor is delayed a tenth of a second after Start rather than applied at
		// once.
		Invoke("SetCustomCursor", 0.1f);
	}
	
	void SetCustomCursor()
	{
		// The hotspot is the texture's top-left corner.
		Cursor.SetCursor(CursorTexture, Vector2.zero, CursorMode.Auto);
	}
}
