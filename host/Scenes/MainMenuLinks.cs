// Main menu additions (called from MainMenu.Build): the store-page logo that opens its link and
// the custom mouse cursor, set by the menu background.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class MainMenuLinks
	{
		public static void Add(GameObject panel, GameObject background)
		{
			GameObject logo = Kit.Obj("GreenlightLogo", panel);
			logo.transform.localPosition = new Vector3(700f, -400f, 0f);
			logo.AddComponent<UITexture>().mainTexture = Placeholders.Texture("greenlight_logo", 256, 128);
			logo.AddComponent<BoxCollider>().size = new Vector3(256f, 128f, 0f);
			logo.AddComponent<GreenlightLogoScript>();

			background.AddComponent<CustomMouseCursor>().CursorTexture = Placeholders.Texture("mouse_cursor", 32, 32);
		}
	}
}
