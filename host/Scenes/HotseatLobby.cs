// Scene "HotseatLobby": the hotseat setup. HotseatMainLobby with the transition storage prefab, the
// player count (PlayerAmount with its label, the name field prefab and the -/+ buttons), the start
// button (HotseatButton), the back button and the version label.
using UnityEngine;

namespace GameHost.Scenes
{
	public static class HotseatLobby
	{
		public static void Build()
		{
			GameObject storage = TransitionStorage();
			Kit.Obj("HotseatMainLobby").AddComponent<HotseatMainLobby>().TransitionStoragePrefab = storage;

			GameObject panel = Kit.UiRoot();
			Kit.Label(panel, "Title", "Hotseat");

			GameObject names = Kit.Obj("PlayerNames", panel);
			PlayerAmount amount = Kit.Obj("PlayerAmount", panel).AddComponent<PlayerAmount>();
			amount.transform.localPosition = new Vector3(0f, 100f, 0f);
			amount.playerAmountLabel = Kit.Label(amount.gameObject, "PlayerAmountLabel", "");
			amount.PlayerNamePrefab = NameField();
			amount.Parent = names;
			AmountButton(panel, "RemovePlayer", "-", -100f, amount, false);
			AmountButton(panel, "AddPlayer", "+", 100f, amount, true);

			HotseatButton start = Kit.Button(panel, "StartGame", "Start game", new Vector3(110f, -250f, 0f)).AddComponent<HotseatButton>();
			start.TransitionStoragePrefab = storage;
			start.PlayerAmountHolder = amount;

			GameObject back = Kit.Button(panel, "Back", "Back", new Vector3(-110f, -250f, 0f));
			back.AddComponent<UIButtonOffset>();
			back.AddComponent<AudioSource>().playOnAwake = false;
			MainMenuButtonScript backScript = back.AddComponent<MainMenuButtonScript>();
			backScript.MyName = "Back";
			backScript.InvertedbackButton = true;
			backScript.NumberfromTop = 8;
			backScript.ClickSound = Placeholders.Clip("button_click", 0.2f);
			backScript.HoverSound = Placeholders.Clip("button_hover", 0.2f);
			back.AddComponent<MainMenuButton>();

			UILabel version = Kit.Label(panel, "VersionLabel", "");
			version.gameObject.tag = "VersionNumber";
			version.gameObject.AddComponent<VersionLabel>();
		}

		// The persistent SceneTransitionStorage, found by its tag.
		static GameObject TransitionStorage()
		{
			GameObject storage = Kit.Prefab("SceneTransitionStorage", "LobbyTransitionStorage");
			storage.AddComponent<SceneTransitionStorage>();
			return storage;
		}

		static void AmountButton(GameObject parent, string name, string text, float x, PlayerAmount amount, bool increase)
		{
			ChangePlayerAmount change = Kit.Button(parent, name, text, new Vector3(x, 100f, 0f)).AddComponent<ChangePlayerAmount>();
			change.PlayerAmountController = amount;
			change.Increase = increase;
		}

		// A player's name field: an NGUI input whose label is the name (HotseatPlayerName reads it).
		static GameObject NameField()
		{
			GameObject field = Kit.Prefab("HotseatPlayerName");
			UIInput input = field.AddComponent<UIInput>();
			input.label = Kit.Label(field, "Label", "");
			input.maxChars = 20;
			field.AddComponent<HotseatPlayerName>().playerNameLabel = input.label;
			BoxCollider box = field.AddComponent<BoxCollider>();
			box.size = new Vector3(300f, 40f, 0f);
			box.isTrigger = true;
			field.AddComponent<NumberedName>().Prefix = "PlayerName";
			return field;
		}
	}
}

namespace GameHost
{
	// Host side, not the game's: names each copy of a repeated field by its place among its siblings
	// ("PlayerName1", "PlayerName2"...), so a typed command can pick the field as a mouse would.
	public class NumberedName : MonoBehaviour
	{
		public string Prefix;

		void Start()
		{
			int n = 1;
			foreach (Transform sibling in transform.parent)
			{
				if (sibling == transform) break;
				if (sibling.GetComponent<NumberedName>() != null) n++;
			}
			gameObject.name = Prefix + n;
		}
	}
}
