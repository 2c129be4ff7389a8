// Scene "CreditsScreen": CreditsManager with its texts (CreditsTexts), the label template it fills,
// the parent it scrolls, the back button and the Escape handler.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class CreditsScreen
	{
		public static void Build()
		{
			Kit.Obj("LobbySceneController").AddComponent<LobbySceneController>();

			GameObject label = Kit.Prefab("CreditLabel");
			label.AddComponent<CreditLabelControl>().MyLabel = label.AddComponent<UILabel>();

			GameObject panel = Kit.UiRoot();
			GameObject credits = Kit.Obj("Credits", panel);
			// The credits scroll through a clipped panel of their own.
			credits.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 1920f, 400f);
			CreditsTexts texts = credits.AddComponent<CreditsTexts>();
			texts.Credits.AddRange(new[] { "Credits", "Game design and programming: the Interplanetary team", "Art and sound: the Interplanetary team", "Thanks to everyone who played and tested" });
			texts.LicenceNames.AddRange(new[] { "NLog", "ServiceStack.Text", "Mono.Nat", "Lidgren.Network" });
			texts.LicenceTexts.AddRange(new[] { "BSD 3-Clause licence", "ServiceStack licence", "MIT licence", "MIT licence" });
			CreditsManager manager = credits.AddComponent<CreditsManager>();
			manager.targetParent = Kit.Obj("CreditsList", credits);
			manager.CreditsList = texts;
			manager.NameLabelPrefab = label;
			manager.ScrollingSpeed = 40f;

			Kit.Button(panel, "Back", "Back", new Vector3(-800f, -450f, 0f)).AddComponent<CreditsScreenButton>();
		}
	}
}
