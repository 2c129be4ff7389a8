// GameScene additions (called from GameScene.Build after GameStart): the codex (CodexController with
// an entry per building that has codex texts, the window and row templates) and the tutorial window
// template of the TutorialSystem, both handed to the scene's InfoUIScript. The codex object comes
// after GameStart so that its Start, which reads the current player's building values, runs after
// the game manager has set the game up.
using UnityEngine;
using Interplanetary;

namespace GameHost.Scenes
{
	public static class CodexAndTutorial
	{
		public static CodexController Add(GameObject ui)
		{
			InfoUIScript info = ui.GetComponentInChildren<InfoUIScript>();
			GameObject go = Kit.Obj("CodexController", info.gameObject);
			CodexController codex = go.AddComponent<CodexController>();
			codex.CodexPrefab = Window();
			string[,] entries = {
				{ "POWER_PLANT_NUCLEAR", "bnuclear" }, { "POWER_PLANT_SOLAR", "bsolar" }, { "MINE_LAND", "bmine" },
				{ "INTELLIGENCE", "btelescope" }, { "COUNTER_INTELLIGENCE", "bdata" }, { "DEFENCE_KINETIC", "bkinetic" },
				{ "DEFENCE_FORCE_FIELD", "bshield" }, { "WEAPON_RAILGUN", "brailgun" }, { "WEAPON_LASER", "blaser" },
				{ "WEAPON_MISSILE", "bmissile" }, { "WEAPON_SUPER_RAILGUN", "basteroid" }, { "WEAPON_SUPER_LASER", "bslaser" } };
			codex.CodexEntries = new CodexEntry[entries.GetLength(0)];
			for (int i = 0; i < codex.CodexEntries.Length; i++)
			{
				CodexEntry e = Kit.Obj("Entry_" + entries[i, 1], go).AddComponent<CodexEntry>();
				e.Type = CodexEntry.CodexType.Building;
				e.buildingType = (BuildingType)System.Enum.Parse(typeof(BuildingType), entries[i, 0]);
				e.CodexFlavorShortDictionaryKey = "ui_codex_" + entries[i, 1] + "_flavor_short";
				e.CodexFlavorLongDictionaryKey = "ui_codex_" + entries[i, 1] + "_flavor_long";
				e.CodexTexture = Placeholders.Texture("codex_" + entries[i, 1], 512, 512);
				codex.CodexEntries[i] = e;
			}
			info.Codex = codex;
			info.m_tutorialSystem.TutorialPrefab = Tutorial();
			return codex;
		}

		// CodexUI: name, values, description, picture, the row list with its scroll bar, and Close.
		static GameObject Window()
		{
			GameObject root = Kit.Prefab("CodexWindow");
			root.AddComponent<UIPanel>();
			CodexUI ui = root.AddComponent<CodexUI>();
			ui.CodexName = Kit.Label(root, "CodexName", "");
			ui.BoostList = Kit.Label(root, "BoostList", "");
			ui.BoostListFollow = Kit.Sprite(root, "BoostListBackground", "codex_background");
			ui.LongDescription = Kit.Label(root, "LongDescription", "");
			ui.CodexTexture = Kit.Obj("CodexTexture", root).AddComponent<UITexture>();
			ui.CodexParent = Kit.Obj("CodexList", root);
			ui.ScrollBar = Kit.Obj("CodexScrollBar", root).AddComponent<UIScrollBar>();

			GameObject row = Kit.Prefab("CodexRow");
			CodexListObject item = row.AddComponent<CodexListObject>();
			item.Highlight = Kit.Sprite(row, "Highlight", "codex_highlight");
			item.NameLabel = Kit.Label(row, "Name", "");
			row.AddComponent<BoxCollider>().size = new Vector3(300f, 40f, 0f);
			ui.CodexPrefab = row;

			Kit.Button(root, "CloseCodex", "Close", new Vector3(600f, -450f, 0f)).AddComponent<CloseCodexUI>().CodexUI = ui;
			return root;
		}

		// TutorialUI: five tabs (direct children), the paged texture, the page buttons, the scroll
		// area and Close.
		static GameObject Tutorial()
		{
			GameObject root = Kit.Prefab("TutorialWindow");
			TutorialUI ui = root.AddComponent<TutorialUI>();
			GameObject pages = Kit.Obj("TutorialPages", root);
			ChangeTutorialTexture change = pages.AddComponent<ChangeTutorialTexture>();
			change.MyTexture = Kit.Obj("TutorialTexture", pages);
			change.MyTexture.AddComponent<UITexture>();

			ui.basicTutorial = Tab(root, "Basics", 4, pages, 0);
			ui.NavigationTutorial = Tab(root, "Navigation", 2, pages, 1);
			ui.BuildingTutorial = Tab(root, "Building", 3, pages, 2);
			ui.TargetingTutorial = Tab(root, "Targeting", 2, pages, 3);
			ui.IntelligenceTutorial = Tab(root, "Intelligence", 2, pages, 4);

			foreach (bool down in new[] { false, true })
			{
				GameObject button = Kit.Obj(down ? "PageDown" : "PageUp", root);
				button.transform.localPosition = new Vector3(500f, down ? -200f : 200f, 0f);
				button.transform.localScale = new Vector3(48f, 48f, 1f);
				button.AddComponent<UISprite>().spriteName = down ? "arrow_down" : "arrow_up";
				PageChangerButton pager = button.AddComponent<PageChangerButton>();
				pager.TextureParent = pages;
				pager.RollDown = down;
			}
			GameObject area = Kit.Obj("TutorialScrollArea", root);
			area.AddComponent<BoxCollider>().size = new Vector3(960f, 540f, 0f);
			area.AddComponent<ScrollAreaScript>().textureParent = pages;
			Kit.Button(root, "CloseTutorial", "Close", new Vector3(500f, 300f, 0f)).AddComponent<CloseTutorialButton>();
			return root;
		}

		// A tab named after its topic, with its tutorial texture (540 units a page).
		static GameObject Tab(GameObject root, string topic, int pages, GameObject texture, int place)
		{
			GameObject tab = Kit.Button(root, topic, topic, new Vector3(-400f + 200f * place, 330f, 0f));
			TutorialTabButtonScript script = tab.AddComponent<TutorialTabButtonScript>();
			script.texture = Placeholders.Texture("tutorial_" + topic.ToLowerInvariant(), 960, 540 * pages);
			script.TutorialParent = texture;
			return tab;
		}
	}
}
