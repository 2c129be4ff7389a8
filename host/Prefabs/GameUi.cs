// The in-game GUI panels that GUI_Manager finds (each registered by AddPanelToManagerScript, shown per
// view by UIManagerScript) and the prefab templates their scripts add at run time: messages,
// tooltips, population entries, the build menu buttons, weapon list buttons and the tech tree parts.
using System;
using UnityEngine;
using GameHost;

namespace GameHost.Prefabs
{
	/// <summary>
	/// Each view is one bit: Hud = 2|4|8|32|64|128 = 238, everything but Action, Options and
	/// Waiting, and All = 511 sets all nine bits.
	/// </summary>
	[Flags]
	public enum Views { Action = 1, Build = 2, Colony = 4, Intel = 8, Options = 16, Over = 32, Targeting = 64, TechTree = 128, Waiting = 256, Hud = Build | Colony | Intel | Over | Targeting | TechTree, All = 511 }

	/// <summary>
	/// Each public builder adds one registered panel under the UI parent it is given; the templates
	/// it hangs on scripts come from Kit.Prefab and stay out of the running scene.
	/// </summary>
	public static class GameUi
	{
		// A registered panel: GUI_Manager shows or hides its children by view.
		public static GameObject Panel(GameObject parent, string name, Views views)
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<AddPanelToManagerScript>();
			UIManagerScript m = go.AddComponent<UIManagerScript>();
			// Each flag is the matching bit of views; Views.Hud | Views.Action, for one, turns on
			// Action, Build, Colony, Intel, Over, Targeting and TechTree and leaves Options and
			// Waiting off.
			m.Actionview = (views & Views.Action) != 0;
			m.Buildview = (views & Views.Build) != 0;
			m.Colonyview = (views & Views.Colony) != 0;
			m.Intelligenceview = (views & Views.Intel) != 0;
			m.Optionsview = (views & Views.Options) != 0;
			m.Overview = (views & Views.Over) != 0;
			m.Targetingview = (views & Views.Targeting) != 0;
			m.TechTreeview = (views & Views.TechTree) != 0;
			m.WaitingRemotePlayersView = (views & Views.Waiting) != 0;
			return go;
		}

		/// <summary>
		/// Adds T to the game object behind c and returns the new component, so a Kit.Label or
		/// Kit.Sprite result can take its script in one expression.
		/// </summary>
		public static T With<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }
		/// <summary>
		/// LabelWith and SpriteWith build a label or sprite child and put script T on it; labels
		/// start with empty text unless one is given.
		/// </summary>
		static T LabelWith<T>(GameObject parent, string name, string text = "") where T : Component { return With<T>(Kit.Label(parent, name, text)); }
		static T SpriteWith<T>(GameObject parent, string name, string sprite) where T : Component { return With<T>(Kit.Sprite(parent, name, sprite)); }

		static GameObject PrefabLabel(string name)
		{
			// Unlike Kit.Label, the UILabel sits on the template's root, and the scale is 20
			// rather than 22.
			GameObject go = Kit.Prefab(name);
			go.transform.localScale = new Vector3(20f, 20f, 1f);
			go.AddComponent<UILabel>();
			return go;
		}

		static GameObject PrefabSprite(string name, string sprite)
		{
			GameObject go = Kit.Prefab(name);
			go.AddComponent<UISprite>().spriteName = sprite;
			return go;
		}

		static void Collider(GameObject go, float w, float h)
		{
			// A trigger box of w × h and zero depth; Commands.TakesClicks counts an object as
			// clickable only with an enabled collider and a script declaring OnClick, so any
			// object the click command should reach needs one.
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(w, h, 0f);
			box.isTrigger = true;
		}

		// InfoUIScript and the systems it hands out: building inspector, tooltips, tutorial, city info
		// and messages (the codex: CodexAndTutorial.cs).
		public static void Info(GameObject root)
		{
			// Views.All keeps this panel shown in every view.
			GameObject go = Panel(root, "InfoUI", Views.All);
			InfoUIScript info = go.AddComponent<InfoUIScript>();
			info.m_buildingInfoController = Kit.Obj("BuildingInfo", go).AddComponent<BuildingInfoControlsScript>();
			// Fills the inspector templates right after the controller exists, since Inspectors
			// writes them onto it.
			Inspectors(info.m_buildingInfoController);
			info.m_popupSystem = Kit.Obj("PopUps", go).AddComponent<PopUpSystem>();
			info.m_popupSystem.mouseOver = Tooltip();
			info.m_tutorialSystem = Kit.Obj("Tutorial", go).AddComponent<TutorialSystem>();
			info.m_tutorialSystem.TutorialParent = info.m_tutorialSystem.gameObject;
			info.m_cityInfoSystem = Kit.Obj("CityInfo", go).AddComponent<CityInfoSystem>();
			info.m_cityInfoSystem.CityInfoPrefab = CityInfo.Box();
			info.m_messageSystem = Kit.Obj("Messages", go).AddComponent<MessageSystem>();
			// Messages sit 300 units above the panel's origin, and their parent is the Messages
			// object itself.
			info.m_messageSystem.transform.localPosition = new Vector3(0f, 300f, 0f);
			info.m_messageSystem.ErrorMessageParent = info.m_messageSystem.gameObject;
			GameObject message = Kit.Prefab("Message");
			message.AddComponent<ErrorMessageButton>();
			SpriteWith<GeneralIconScript>(message, "Background", "placeholder_message_background2");
			LabelWith<GenericLabelScript>(message, "Text");
			info.m_messageSystem.GenericMessagePrefab = message;
		}

		// The boxes a selected building opens: its own (values, upgrade slots, sell, repair, connect, clear
		// links, close), an enemy building's (set as target) and ruins' (clear).
		static void Inspectors(BuildingInfoControlsScript c)
		{
			// BuildingInspector is a template; the two upgrade slots and five buttons below are
			// its children.
			GameObject go = Kit.Prefab("BuildingInspector");
			BuildingInfoBox box = go.AddComponent<BuildingInfoBox>();
			box.BuildingName = Kit.Label(go, "BuildingName", "");
			box.BuildingInformation = Kit.Label(go, "BuildingInformation", "");
			box.BuildingSubImage = Kit.Sprite(go, "BuildingImage", "building_image");
			box.BuildingValuesPrefab = Kit.Prefab("BuildingValue");
			Kit.Label(box.BuildingValuesPrefab, "Value", "");
			// Two slots, named UpgradeSlot1 and UpgradeSlot2 while their SlotID is 0 and 1; each
			// gets a 40 × 40 collider so it takes clicks.
			box.UpgradeSlots = new BuildingUpgradeSlot[2];
			for (int i = 0; i < box.UpgradeSlots.Length; i++)
			{
				GameObject slot = Kit.Obj("UpgradeSlot" + (i + 1), go);
				Collider(slot, 40f, 40f);
				BuildingUpgradeSlot u = slot.AddComponent<BuildingUpgradeSlot>();
				u.Background = Kit.Sprite(slot, "Background", "buildbox_buildslot_empty");
				u.UpgradeIcon = Kit.Sprite(slot, "Icon", "buildbox_buildslot_addicon");
				u.Highlight = Kit.Sprite(slot, "Highlight", "buildbox_buildslot_highlight");
				// Each slot keeps a link back to the box, and the box keeps the slot at index
				// SlotID.
				u.InfoBox = box;
				u.SlotID = i;
				box.UpgradeSlots[i] = u;
			}
			// Rows stack 45 units apart from y = -60: Sell -60, Repair -105, Connect -150, Clear
			// links -195, Close -240.
			InspectorButton<SellButtonScript>(go, "Sell", "Sell", 0).BuildingInfoController = box;
			InspectorButton<FixButtonScript>(go, "Repair", "Repair", 1).BuildingInfoController = box;
			InspectorButton<ConnectButtonScript>(go, "Connect", "Connect", 2).BuildingInfoController = box;
			InspectorButton<ClearPowerConnectorScript>(go, "ClearConnections", "Clear links", 3).BuildingInfoController = box;
			CloseBuildingControls close = InspectorButton<CloseBuildingControls>(go, "CloseInspector", "Close", 4);
			// Close is set to the BuildingMenu closing type and told which box to close.
			close.Type = CloseBuildingControls.ClosingType.BuildingMenu;
			close.InfoBox = box;
			c.BuildingInspector = go;

			// The enemy and ruins inspectors each hold one button at row 0 (y = -60); the
			// set-as-target button has empty text, and neither script is given the box.
			c.IntelInspector = Kit.Prefab("IntelInspector");
			InspectorButton<SetAsTargetButtonScipt>(c.IntelInspector, "SetAsTarget", "", 0);
			c.RuinsInspector = Kit.Prefab("RuinsInspector");
			InspectorButton<ClearRuinsScript>(c.RuinsInspector, "ClearRuins", "Clear ruins", 0);
		}

		// A button of an inspector, its script given the button's background as highlight where it has one.
		static T InspectorButton<T>(GameObject parent, string name, string text, int row) where T : MonoBehaviour
		{
			// Kit.Button gives the button a collider, a Background sprite and a Label at the given
			// position.
			GameObject b = Kit.Button(parent, name, text, new Vector3(0f, -60f - 45f * row, 0f));
			T t = b.AddComponent<T>();
			// GetField finds only a public field named HighlightSprite; when T has one it gets the
			// first UISprite from the button down, which is the Background sprite, since the root
			// has none and the label is a UILabel. A field whose type cannot hold a UISprite makes
			// SetValue throw.
			System.Reflection.FieldInfo highlight = typeof(T).GetField("HighlightSprite");
			if (highlight != null) highlight.SetValue(t, b.GetComponentInChildren<UISprite>());
			return t;
		}

		static GameObject Tooltip()
		{
			GameObject go = Kit.Prefab("MouseOver");
			go.AddComponent<MouseOverTextBox>();
			// Background must be the first child: the next line reaches it through GetChild(0), so
			// creating Content before it would put MouseOverBackground on the label.
			Kit.Obj("Background", go).AddComponent<UISlicedSprite>().spriteName = "tooltip_background";
			With<MouseOverBackground>(go.transform.GetChild(0));
			LabelWith<mouseOverContent>(go, "Content");
			return go;
		}

		// The resource bar: player name, energy and material bars, the planet's material pie.
		public static void Resources(GameObject root)
		{
			// Views.Hud | Action | Waiting = 238 + 1 + 256 = 495, every view but Options.
			GameObject go = Panel(root, "RecourceUI", Views.Hud | Views.Action | Views.Waiting);
			RecourceUIScript r = go.AddComponent<RecourceUIScript>();
			LabelWith<PlayerNameScript>(go, "PlayerName");
			// Energy bar at y = -60, material bar 40 below it at -100.
			r.energyBar = Bar(go, "EnergyBar", ResourceBar.ResourceBarType.Energy, -60f);
			r.materialBar = Bar(go, "MaterialBar", ResourceBar.ResourceBarType.Material, -100f);
			GameObject planet = Kit.Obj("PlanetBar", go);
			r.planetBar = planet.AddComponent<PlanetResourceBar>();
			Collider(planet, 40f, 40f);
			Kit.Obj("PlanetPie", planet).AddComponent<UIFilledSprite>().spriteName = "planet_pie";
			// The pie is the planet bar's only child, so GetChild(0) reaches it and PlanetPieValue
			// goes on the pie itself.
			planet.transform.GetChild(0).gameObject.AddComponent<PlanetPieValue>();
		}

		static ResourceBar Bar(GameObject parent, string name, ResourceBar.ResourceBarType type, float y)
		{
			// Each part is linked both ways: the value label, yield label and tooltip get
			// MyResourceBar pointing back at bar, and the highlight script on the foreground gets
			// the background.
			GameObject go = Kit.Obj(name, parent);
			go.transform.localPosition = new Vector3(0f, y, 0f);
			ResourceBar bar = go.AddComponent<ResourceBar>();
			bar.MyType = type;
			bar.Background = Kit.Sprite(go, "Background", "bar_background");
			bar.Background.transform.localScale = new Vector3(300f, 20f, 1f);
			bar.Foreground = Kit.Sprite(go, "Foreground", "bar_foreground");
			With<ResourceHighlightScript>(bar.Foreground).TargetBackground = bar.Background;
			bar.Highlight = Kit.Sprite(go, "Highlight", "bar_highlight");
			bar.ResourceBarValue = LabelWith<ResourceBarValueScript>(go, "Value");
			// CurrentValue is the UILabel that Kit.Label put on the same object as
			// ResourceBarValueScript.
			bar.ResourceBarValue.CurrentValue = bar.ResourceBarValue.GetComponent<UILabel>();
			bar.ResourceBarValue.MyResourceBar = bar;
			bar.ResourceBarValuePlacement = With<CommonPlacementScript>(bar.ResourceBarValue);
			bar.ResourceYieldValue = LabelWith<ResourceYieldValue>(go, "Yield");
			bar.ResourceYieldValue.MyResourceBar = bar;
			bar.ResourceBarTooltip = go.AddComponent<ResourceBarTooltip>();
			bar.ResourceBarTooltip.MyResourceBar = bar;
			// The 300 × 20 collider matches the background's 300 × 20 scale, so the hover area
			// covers the bar.
			Collider(go, 300f, 20f);
			return bar;
		}

		// Population per city and the total, rebuilt at each turn start.
		public static void Population(GameObject root)
		{
			GameObject go = Panel(root, "PopulationUI", Views.Hud);
			go.transform.localPosition = new Vector3(-300f, 250f, 0f);
			PopulationUIScript p = go.AddComponent<PopulationUIScript>();
			GameObject area = Kit.Prefab("CityPopulation");
			CityPopulation city = area.AddComponent<CityPopulation>();
			// City entry template: one population slot template with PopulationSlotIcon and a city
			// silhouette, both built by PrefabSprite.
			city.populationSlot = PrefabSprite("PopulationSlot", "population_slot");
			city.populationSlot.AddComponent<PopulationSlotIcon>();
			city.citySilhouette = PrefabSprite("CitySilhouette", "populationline_city");
			p.populationArea = area;
			GameObject total = Kit.Prefab("AllPopulationInfo");
			OverallPopulationInfoScript info = total.AddComponent<OverallPopulationInfoScript>();
			info.MyTextLabel = Kit.Label(total, "TotalPopulation", "");
			// The collider lets the total label take hover for OverallPopulationToolTip, which
			// reaches OverallPopulationInfoScript through MyParent.
			Collider(info.MyTextLabel.gameObject, 200f, 22f);
			info.MyTextLabel.gameObject.AddComponent<OverallPopulationToolTip>().MyParent = info;
			p.AllPopulationInfo = total;
		}

		// Turn counter and the end turn button.
		public static void EndTurn(GameObject root)
		{
			GameObject go = Panel(root, "EndTurnUI", Views.Hud);
			go.AddComponent<EndTurnUIScript>();
			LabelWith<EndTurnTurnCounter>(go, "TurnCounter");
			// The end-turn button sits 40 below the turn counter's origin and gets
			// EndTurnButtonScript next to Kit.Button's collider.
			Kit.Button(go, "EndTurn", "End turn", new Vector3(0f, -40f, 0f)).AddComponent<EndTurnButtonScript>();
		}

		// The time slider (0..1, shown as 0..200 %) and its value label.
		public static void TimeControl(GameObject root)
		{
			// Build | Intel | Over | Targeting = 2 + 8 + 32 + 64 = 106, so the slider is not shown
			// in the colony, tech tree, action, options or waiting views.
			GameObject go = Panel(root, "TimeControlUI", Views.Build | Views.Intel | Views.Over | Views.Targeting);
			go.AddComponent<TimeControlUIScript>();
			GameObject slider = Kit.Obj("TimeSlider", go);
			UISlider s = slider.AddComponent<UISlider>();
			s.sliderValue = 0f;
			// The slider sends its change messages to its own object, where
			// TimeControlSliderScript is added next.
			s.eventReceiver = slider;
			s.foreground = Kit.Sprite(slider, "Foreground", "slider_foreground").transform;
			slider.AddComponent<TimeControlSliderScript>();
			Collider(slider, 300f, 20f);
			LabelWith<TimeControlValueScript>(go, "TimeValue");
		}

		// The current research: name, progress, turns left.
		public static void Technology(GameObject root)
		{
			GameObject bar = Panel(root, "TechnologyUI", Views.Hud);
			TechnologyUIScript t = bar.AddComponent<TechnologyUIScript>();
			t.TechNameLabel = LabelWith<TechnologyBarName>(bar, "TechName");
			t.TechFlavorImage = Kit.Obj("TechImage", bar).AddComponent<UITexture>();
			t.TurnProgressionValue = Kit.Label(bar, "TurnsLeft", "");
			t.techIcon = Kit.Sprite(bar, "TechIcon", "littleicon_research");
			t.NewProgressBar = Kit.Obj("Progress", bar).AddComponent<UIFilledSprite>();
			// The bar's hover area: its completion tooltip, and a click opens the tech tree.
			GameObject area = Kit.Obj("ResearchBar", t.NewProgressBar.gameObject);
			Collider(area, 300f, 20f);
			area.AddComponent<TechnologyBarTooltip>();
			// parentReference is the TechnologyUI panel, the object holding TechnologyUIScript,
			// two levels above the area.
			area.AddComponent<TriggerParentScript>().parentReference = bar;
		}

		// The name of the current view, and the view buttons' colours.
		public static void ViewLabelAndMenu(GameObject root)
		{
			// Two separate panels, both shown in the HUD views; the five view buttons are bare
			// sprites with no collider.
			GameObject label = Panel(root, "ViewLabelUI", Views.Hud);
			LabelWith<CurrentViewLabelText>(label, "ViewLabel");
			GameObject menu = Panel(root, "MenuUI", Views.Hud);
			MenuUIScript m = menu.AddComponent<MenuUIScript>();
			m.BuildViewButton = Kit.Sprite(menu, "BuildViewButton", "hud_build");
			m.OverViewButton = Kit.Sprite(menu, "OverViewButton", "hud_overview");
			m.IntelligenceViewButton = Kit.Sprite(menu, "IntelligenceViewButton", "hud_intelligence");
			m.TargetingViewButton = Kit.Sprite(menu, "TargetingViewButton", "hud_targeting");
			m.TechTreeViewButton = Kit.Sprite(menu, "TechTreeViewButton", "hud_techtree");
		}

		// The overlay: its toggle and background, the checkboxes it opens (orbits, city debug info), the alpha
		// version note and the chat box a network game opens (GameManager makes it when there are remote players).
		public static void Overlay(GameObject root)
		{
			GameObject go = Panel(root, "GFXUI", Views.Hud | Views.Action);
			// A checkbox template with a collider, UICheckbox, GFXVisibilityControlScript and a
			// label, handed to GFXElementScript as OverlayCheckbox.
			GameObject box = Kit.Prefab("OverlayCheckbox");
			Collider(box, 140f, 30f);
			box.AddComponent<UICheckbox>();
			box.AddComponent<GFXVisibilityControlScript>();
			Kit.Label(box, "Label", "");
			GameObject version = Kit.Obj("VersionNumber", go);
			// VersionNumber starts with its panel alpha at 0.
			version.AddComponent<UIPanel>().alpha = 0f;
			Kit.Label(version, "Version", "").gameObject.AddComponent<VersionLabel>();
			Kit.Button(go, "Overlay", "Overlay", new Vector3(0f, -25f, 0f)).AddComponent<GXFOverlayLabelScript>();
			Kit.Sprite(go, "OverlayBackground", "overlay_background").gameObject.AddComponent<GFXOverlayBackgroundScript>();
			// GFXElementScript is added after its parts exist and then given the checkbox
			// template, the version object, the chat parent and the chat box template.
			GFXElementScript g = go.AddComponent<GFXElementScript>();
			g.OverlayCheckbox = box;
			g.VersionNumber = version;
			g.ChatParent = Kit.Obj("Chat", go);
			g.ChatBoxPrefab = ChatBox();
		}

		static GameObject ChatBox()
		{
			GameObject go = Kit.Prefab("ChatBox");
			ChatboxUI c = go.AddComponent<ChatboxUI>();
			GameObject input = Kit.Obj("ChatInput", go);
			Collider(input, 300f, 30f);
			c.ChatInput = input.AddComponent<UIInput>();
			c.ChatInput.label = Kit.Label(input, "Text", "");
			// The input's event receiver is the chat box root, so its messages reach ChatboxUI on
			// that object.
			c.ChatInput.eventReceiver = go;
			c.ChatLog = Kit.Label(go, "ChatLog", "");
			GameObject toggle = Kit.Obj("ChatToggle", go);
			Collider(toggle, 30f, 30f);
			c.ToggleButton = toggle.AddComponent<ChatboxToggle>();
			c.ToggleButton.Chatbox = c;
			c.NewMessageIcon = Kit.Sprite(go, "NewMessage", "chat_new_message").gameObject;
			// The new-message icon has its own 30 × 30 collider, as does the toggle above.
			Collider(c.NewMessageIcon, 30f, 30f);
			c.NewMessageIcon.AddComponent<ChatboxNewMessage>();
			// Send sits 200 to the right; its ChatInput is the input's UILabel, not the UIInput.
			ChatSendButton send = Kit.Button(go, "ChatSend", "Send", new Vector3(200f, 0f, 0f)).AddComponent<ChatSendButton>();
			send.Chatbox = c;
			send.ChatInput = c.ChatInput.label;
			c.PlayerIconParent = Kit.Obj("PlayerIcons", go);
			GameObject icon = Kit.Prefab("ChatPlayerIcon");
			ChatboxPlayerIcon i = icon.AddComponent<ChatboxPlayerIcon>();
			i.PlayerSprite = Kit.Sprite(icon, "Icon", "chat_player");
			i.PlayerName = Kit.Label(icon, "Name", "");
			c.PlayerIconPrefab = icon;
			return go;
		}

		// The event log: the list of the current player's open events (name, type icon, colour, a dismiss
		// button) with its show/hide toggle and a dismiss-all button, and the window of all past events.
		public static void EventLog(GameObject root)
		{
			GameObject go = Panel(root, "EventLogUI", Views.Hud);
			go.transform.localPosition = new Vector3(600f, 200f, 0f);
			EventLogUIScript log = go.AddComponent<EventLogUIScript>();
			// The toggle and the all-events opener are sprites given 30 × 30 colliders so they
			// take clicks.
			GameObject toggle = Kit.Sprite(go, "EventToggler", "arrow_left").gameObject;
			Collider(toggle, 30f, 30f);
			toggle.AddComponent<EventToggler>();
			GameObject wiki = Kit.Sprite(go, "AllEventsToggler", "eventpedia").gameObject;
			Collider(wiki, 30f, 30f);
			EventWikiToggler w = wiki.AddComponent<EventWikiToggler>();
			w.EventParent = go;
			// EventWikiToggler gets the panel as EventParent and the all-events window template.
			w.AllEventsPrefab = AllEvents();
			GameObject clear = Kit.Button(go, "DismissAllEvents", "Dismiss all", new Vector3(0f, 40f, 0f));
			clear.AddComponent<ClearEventLogScript>();
			log.EventLogPanelParent = Kit.Obj("EventList", go);
			// EventList is a draggable area on the panel; EventGrid, a UIGrid, is a template, not
			// a child of it.
			log.EventLogPanelParent.AddComponent<UIDraggablePanel>();
			log.EventLogPanel = Kit.Prefab("EventGrid");
			log.EventLogPanel.AddComponent<UIGrid>();

			GameObject button = Kit.Prefab("EventButton");
			Collider(button, 250f, 40f);
			EventLogButton b = button.AddComponent<EventLogButton>();
			SpriteWith<EventBackgroundColor>(button, "Background", "event_background");
			SpriteWith<EventlogType>(button, "TypeIcon", "");
			LabelWith<EventName>(button, "Name");
			// SpriteWith returns the CloseEvent script, so GetComponent fetches the UISprite on
			// the same object; its 20 × 20 collider lets the dismiss icon take clicks apart from
			// the 250 × 40 button around it.
			b.CloseEventButton = SpriteWith<CloseEvent>(button, "Dismiss", "event_close").GetComponent<UISprite>();
			Collider(b.CloseEventButton.gameObject, 20f, 20f);
			log.eventLogPrefab = button;
		}

		// The window of all the player's events, each with its turn; it closes with its own button.
		static GameObject AllEvents()
		{
			// Built like the event list: a draggable list area, a grid template and a row
			// template, plus a close button at y = 200.
			GameObject go = Kit.Prefab("AllEvents");
			EventWikia w = go.AddComponent<EventWikia>();
			w.EventListParent = Kit.Obj("AllEventsList", go);
			w.EventListParent.AddComponent<UIDraggablePanel>();
			w.EventGrid = Kit.Prefab("AllEventsGrid");
			w.EventGrid.AddComponent<UIGrid>();
			Kit.Button(go, "CloseAllEvents", "Close", new Vector3(0f, 200f, 0f)).AddComponent<EventListCloseButton>();
			// Each past-event row carries the same background and type icon as the event button,
			// plus a turn label.
			GameObject row = Kit.Prefab("PastEvent");
			Collider(row, 250f, 30f);
			row.AddComponent<EventLogListButton>();
			SpriteWith<EventBackgroundColor>(row, "Background", "event_background");
			SpriteWith<EventlogType>(row, "TypeIcon", "");
			LabelWith<EventLogListButtonInfo>(row, "Name");
			LabelWith<EventTurnNumber>(row, "Turn");
			w.SimpleEventButtonPrefab = row;
			return go;
		}

		// The pause menu opener; its darkening backdrop lies outside the registered panels, so it is
		// found whatever view is shown.
		public static void Options(GameObject root)
		{
			// BackLight starts with its panel alpha at 0.
			GameObject back = Kit.Obj("BackLight", root);
			back.AddComponent<UIPanel>().alpha = 0f;
			Kit.Obj("Stretch", back).AddComponent<UIStretch>();
			// Stretch is BackLight's only child at this point, so GetChild(0) reaches it and the
			// dark sprite goes under it.
			Kit.Sprite(back.transform.GetChild(0).gameObject, "Dark", "black");
			GameObject go = Panel(root, "OptionsUI", Views.Options);
			OptionsUIScript o = go.AddComponent<OptionsUIScript>();
			o.backLightParent = back;
			// The pause menu template has its own UIPanel and the PauseMenu script.
			o.PauseMenuPrefab = Kit.Prefab("PauseMenu");
			o.PauseMenuPrefab.AddComponent<UIPanel>();
			o.PauseMenuPrefab.AddComponent<PauseMenu>();
		}

		// Own intelligence and counter-intelligence; the watched enemy's counter-intelligence and the
		// vision through it.
		public static void Intelligence(GameObject root)
		{
			GameObject go = Panel(root, "IntelligenceUI", Views.Intel);
			IntelligenceUIScript i = go.AddComponent<IntelligenceUIScript>();
			i.IntelligenceTargeting = Kit.Obj("IntelligenceTargeting", go);
			// Both sides use PlayerIntelligenceScript: the player's holds Intelligence and
			// CounterIntelligence labels, the enemy's CounterIntelligence and Visibility; the two
			// "CounterIntelligence" objects share a name, so a lookup by name alone cannot tell
			// them apart.
			i.PlayerIntelligence = Kit.Obj("PlayerIntelligence", go).AddComponent<PlayerIntelligenceScript>();
			LabelWith<IntelligenceValueScript>(i.PlayerIntelligence.gameObject, "Intelligence");
			LabelWith<CounterIntelligenceValueScript>(i.PlayerIntelligence.gameObject, "CounterIntelligence");
			i.EnemyIntelligence = Kit.Obj("EnemyIntelligence", go).AddComponent<PlayerIntelligenceScript>();
			LabelWith<CounterIntelligenceValueScript>(i.EnemyIntelligence.gameObject, "CounterIntelligence");
			LabelWith<VisibilityValueScript>(i.EnemyIntelligence.gameObject, "Visibility");
		}

		// The list of the player's weapons and the power bar of the chosen one (its name and power), in a frame:
		// while the player aims the panel hides its direct children, the frame, and the bar itself stays active
		// and finds its labels when Targeting updates it.
		public static void WeaponSelect(GameObject root)
		{
			GameObject go = Panel(root, "WeaponSelectUI", Views.Targeting);
			go.AddComponent<WeaponSelectUIScript>();
			GameObject power = Kit.Obj("WeaponPowerBar", Kit.Sprite(go, "PowerBarFrame", "powerbar_frame").gameObject);
			// The foreground is set on the slider as it is added; WeaponPowerBarScript and the
			// name and power labels go on the same bar object.
			power.AddComponent<UISlider>().foreground = Kit.Sprite(power, "Foreground", "powerbar_foreground").transform;
			power.AddComponent<WeaponPowerBarScript>();
			LabelWith<WeaponbarNameScript>(power, "WeaponName");
			LabelWith<WeaponbarValueScript>(power, "WeaponPower");
			GameObject list = Kit.Obj("WeaponList", go);
			list.AddComponent<UIDraggablePanel>();
			WeaponlistController w = list.AddComponent<WeaponlistController>();
			w.WeaponlistGrid = Kit.Prefab("WeaponGrid");
			// Weapon buttons stack vertically in the grid template.
			w.WeaponlistGrid.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
			GameObject button = Kit.Prefab("WeaponButton");
			Collider(button, 200f, 40f);
			// Button template: UIButton, a 200 × 40 collider and WeaponlistButtonScript with its
			// sprites and labels; NumberedName gets the prefix "Weapon", as CityInfo's project
			// buttons get "Project".
			button.AddComponent<UIButton>();
			WeaponlistButtonScript b = button.AddComponent<WeaponlistButtonScript>();
			b.BackgroundSprite = Kit.Sprite(button, "Background", "weapon_button");
			b.WeaponIconSprite = Kit.Sprite(button, "WeaponIcon", "");
			b.EnergyIconSprite = Kit.Sprite(button, "EnergyIcon", "icon_energy");
			b.WeaponStatusIconSprite = Kit.Sprite(button, "StatusIcon", "");
			b.WeapontypeLabel = Kit.Label(button, "WeaponType", "");
			b.WeaponCostLabel = Kit.Label(button, "WeaponCost", "");
			button.AddComponent<NumberedName>().Prefix = "Weapon";
			w.WeaponlistButton = button;
		}

		// The build menu: a button per building the player may build, in a grid.
		public static void Build(GameObject root)
		{
			// Build | Colony = 2 + 4 = 6, so the menu is shown in the build and colony views only.
			GameObject go = Panel(root, "BuildUI", Views.Build | Views.Colony);
			BuildUIScript b = go.AddComponent<BuildUIScript>();
			b.BuildingButtonGrid = Kit.Prefab("BuildingButtonGrid");
			UIGrid grid = b.BuildingButtonGrid.AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			// Cell height 50 matches the 50-high button collider below.
			grid.cellHeight = 50f;
			GameObject button = Kit.Prefab("BuildingButton");
			button.AddComponent<UIButton>();
			Collider(button, 250f, 50f);
			BuildingButtonScript s = button.AddComponent<BuildingButtonScript>();
			s.background = SpriteWith<BuildingButtonBackGroundScript>(button, "Background", "buildbox_middle").GetComponent<UISprite>();
			s.buildingIcon = SpriteWith<GeneralIconScript>(button, "BuildingIcon", "").GetComponent<UISprite>();
			s.materialIcon = Kit.Sprite(button, "MaterialIcon", "icon_material");
			s.energyIcon = Kit.Sprite(button, "EnergyIcon", "icon_energy");
			s.chooseIcon = SpriteWith<GeneralIconScript>(button, "YieldIcon", "").GetComponent<UISprite>();
			s.m_buildingName = LabelWith<GenericLabelScript>(button, "BuildingName").gameObject;
			s.m_materialCost = LabelWith<BuildingButtonValueScript>(button, "MaterialCost").gameObject;
			// The three BuildingButtonValueScript labels differ only in which flag is set:
			// materialCost, energyCost or myYield, one each.
			s.m_materialCost.GetComponent<BuildingButtonValueScript>().materialCost = true;
			s.m_powerCost = LabelWith<BuildingButtonValueScript>(button, "EnergyCost").gameObject;
			s.m_powerCost.GetComponent<BuildingButtonValueScript>().energyCost = true;
			s.m_myYield = LabelWith<BuildingButtonValueScript>(button, "Yield").gameObject;
			s.m_myYield.GetComponent<BuildingButtonValueScript>().myYield = true;
			s.m_categoryText = LabelWith<GenericLabelScript>(button, "Category").gameObject;
			// BUILD and /t are fixed label texts with no script.
			s.m_buildText = Kit.Label(button, "BuildText", "BUILD").gameObject;
			s.m_perUseText = Kit.Label(button, "PerUse", "/t").gameObject;
			b.BuildingButton = button;
		}

		// The tech tree and the parts TechTreeUIScript lays out when it opens.
		public static void TechTree(GameObject root)
		{
			GameObject go = Panel(root, "TechTreeUI", Views.TechTree);
			TechTreeUIScript t = go.AddComponent<TechTreeUIScript>();
			go.AddComponent<TechNodeInfoBank>();
			// Every tech tree part below is a template from Kit.Prefab; the panel itself holds
			// only the scripts.
			t.TechTreeBackground = PrefabSprite("TechTreeBackground", "techtree_background");
			t.TechTreeTopFrame = PrefabSprite("TechTreeTopFrame", "techtree_frame");
			t.TechTreeFrameBackground = PrefabSprite("TechTreeFrameBackground", "techtree_frame_background");
			t.TechnologyNameLabel = PrefabLabel("TechnologyName");
			t.TechnologyEffectsLabel = PrefabLabel("TechnologyEffects");
			t.TechnologyTextScrollbar = Kit.Prefab("TechnologyTextScrollbar");
			t.TechnologyTextScrollbar.AddComponent<UIScrollBar>();
			t.TechnologyInfoText = Kit.Prefab("TechnologyInfo");
			t.TechnologyInfoText.AddComponent<UIDraggablePanel>();
			Kit.Label(t.TechnologyInfoText, "Text", "");
			t.TechnologyEffect = Kit.Prefab("TechnologyEffect");
			TechnologyEffectScript effect = t.TechnologyEffect.AddComponent<TechnologyEffectScript>();
			effect.EffectNamelabel = PrefabLabel("EffectName");
			effect.IconPrefab = PrefabSprite("EffectIcon", "");
			t.TechnologyFlavorImage = Kit.Prefab("TechnologyImage");
			t.TechnologyFlavorImage.AddComponent<UITexture>();
			t.TechnologyTree = Kit.Prefab("TechnologyTree");
			t.TechnologyTree.AddComponent<UIPanel>();
			t.TechnologyTree.AddComponent<UIDraggablePanel>();
			t.TechnologyTree.AddComponent<TechnologyTree>().TechnologyParent = Kit.Obj("Technologies", t.TechnologyTree);
			t.TechnologyTreeScrollBar = Kit.Prefab("TechnologyTreeScrollBar");
			t.TechnologyTreeScrollBar.AddComponent<UIScrollBar>();
			t.TechnologyNode = TechNode();
		}

		// A tech tree node; TechTreeUIScript names it after its technology.
		static GameObject TechNode()
		{
			GameObject go = Kit.Prefab("TechNode");
			// The node's 200 × 80 collider lets it take clicks.
			Collider(go, 200f, 80f);
			TechNodeScript n = go.AddComponent<TechNodeScript>();
			// The link connector and unlock icon are separate templates, not children of the node.
			n.Link_Connector = PrefabSprite("TechLink", "techtree_link");
			n.Link_Connector.AddComponent<TechNodeConnectorLinkScript>();
			n.Added_Tech_Icons = PrefabSprite("TechUnlockIcon", "");
			n.TechBackground = Kit.Sprite(go, "Background", "technode_background").gameObject;
			n.TechNodeBorder = Kit.Sprite(go, "Border", "technode_border").gameObject;
			n.TechNodeHighlightBorder = Kit.Sprite(go, "Highlight", "technode_highlight").gameObject;
			n.TechnologuNameLabel = Kit.Label(go, "Name", "");
			n.TurnLeftLabel = Kit.Label(go, "TurnsLeft", "");
			n.SciencePointsProgressLabel = Kit.Label(go, "Progress", "");
			GameObject bar = Kit.Obj("ProgressBar", go);
			// ProgressBar is a UISlider whose foreground is the node's progress sprite.
			n.ProgressBar = bar.AddComponent<UISlider>();
			n.ProgressBar.foreground = Kit.Sprite(bar, "Foreground", "technode_progress").transform;
			return go;
		}
	}
}
