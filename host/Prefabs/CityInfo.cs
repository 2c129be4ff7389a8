// The city box that CityInfoSystem opens for a selected city (its CityInfoPrefab): name, population and
// its bar, work, science, morale, the ongoing project's name, text and bar, and the row of project
// slots; the project list a slot opens, and its buttons, one per project.
using UnityEngine;
using GameHost;

namespace GameHost.Prefabs
{
	public static class CityInfo
	{
		public static GameObject Box()
		{
			GameObject go = Kit.Prefab("CityInfoBox");
			CityInfoBox box = go.AddComponent<CityInfoBox>();
			Kit.Sprite(go, "Background", "citybox_background").transform.localScale = new Vector3(420f, 300f, 1f);
			GameUi.With<Cityname>(Kit.Label(go, "CityName", ""));
			GameUi.With<CityPopulationAmount>(Kit.Label(go, "Population", ""));
			GameUi.With<CityPopulationBarToolTip>(Bar<CityPopulationBar>(go, "PopulationBar"));
			GameUi.With<CityWorkAmount>(Kit.Label(go, "Work", ""));
			GameUi.With<CityScienceAmount>(Kit.Label(go, "Science", ""));
			GameUi.With<CityMoraleIcon>(Kit.Sprite(go, "Morale", "smiley_neutral"));
			GameUi.With<CityProjectInfo>(Kit.Label(go, "ProjectName", ""));
			GameUi.With<CityInfoText>(Kit.Label(go, "ProjectText", ""));
			GameUi.With<CityProjectBarToolTip>(Bar<CityProjectBar>(go, "ProjectBar"));
			Kit.Obj("ProjectSlots", go).AddComponent<CityProjectHandler>().CityProjectSlotPrefab = Slot();
			box.projectListPrefab = List();
			return go;
		}

		// A bar: a UISlider whose "Foreground" sprite starts at full width, and the bar's script.
		static T Bar<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<UISlider>().foreground = Kit.Sprite(go, "Foreground", "bar_foreground").transform;
			go.GetComponent<UISlider>().foreground.localScale = new Vector3(200f, 10f, 1f);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(200f, 10f, 0f);
			box.isTrigger = true;
			return go.AddComponent<T>();
		}

		// A project slot (CityProjectHandler names each "CityProjectSlot0N"): its base sprite, and the icon
		// and priority connector that CityProject adds on it.
		static GameObject Slot()
		{
			GameObject go = Kit.Prefab("CityProjectSlot");
			CityProject p = go.AddComponent<CityProject>();
			GameObject b = Kit.Sprite(go, "Base", "box_notactive").gameObject;
			b.transform.localScale = new Vector3(50f, 50f, 1f);
			p.projectBaseIconPrefab = b;
			b.AddComponent<GeneralIconScript>();
			p.projectIconPrefab = Kit.Prefab("ProjectIcon");
			p.projectIconPrefab.AddComponent<UISprite>();
			p.projectIconPrefab.AddComponent<GeneralIconScript>();
			p.connectorIconPrefab = Kit.Prefab("ProjectConnector");
			p.connectorIconPrefab.AddComponent<UISprite>();
			p.connectorIconPrefab.AddComponent<CityProjectConnectorIcon>();
			return go;
		}

		// The project list: its buttons go in a grid under a scroll area, four levels below the city box
		// as CityProjectListButton walks up to it. The buttons are named "Project1", "Project2"... in
		// the list's order.
		static GameObject List()
		{
			GameObject go = Kit.Prefab("CityProjectList");
			CityProjectList l = go.AddComponent<CityProjectList>();
			l.buttonListParent = Kit.Obj("ProjectGrid", Kit.Obj("ProjectScroll", go));
			GameObject button = Kit.Prefab("CityProjectButton");
			CityProjectListButton b = button.AddComponent<CityProjectListButton>();
			BoxCollider box = button.AddComponent<BoxCollider>();
			box.size = new Vector3(250f, 40f, 0f);
			box.isTrigger = true;
			b.m_projectName = GameUi.With<GenericLabelScript>(Kit.Label(button, "Name", "")).gameObject;
			b.m_projectInfo = GameUi.With<GenericLabelScript>(Kit.Label(button, "Info", "")).gameObject;
			b.m_projectIcon = GameUi.With<GeneralIconScript>(Kit.Sprite(button, "Icon", "")).gameObject;
			button.AddComponent<NumberedName>().Prefix = "Project";
			l.CityprojectButtonPrefab = button;
			return go;
		}
	}
}
