// Prefab templates of the game world that GameStart instantiates: the SolarSystem (SolarSystemScript
// with its sun, rocky, gas and player planet templates, the asteroid, the building templates and the
// orbit colours), the InputManager, the SoundLibrary (a blank clip for every sound the game names)
// and the sky sphere. Layers and tags as the game casts against them: planets 9 "Planet", the sun 17
// "Sun", buildings 10 "Building" (GameBuildings.cs).
using System;
using UnityEngine;

namespace GameHost.Prefabs
{
	public static class GameWorld
	{
		public const int PlanetLayer = 9, BuildingLayer = 10, SunLayer = 17;

		public static GameObject SolarSystem()
		{
			GameObject root = Kit.Prefab("SolarSystem");
			SolarSystemScript s = root.AddComponent<SolarSystemScript>();
			GameObject arrow = Shape("OrbitDirection", Placeholders.Quad("orbit_arrow"), Color.white);
			GameObject craters = Decals("CraterDecals");
			s.SunPrefab = Body<SunScript>("Sun", "Sun", SunLayer, new Color(1f, 0.85f, 0.3f), null, null);
			s.RockyPlanetPrefab = Body<RockyPlanetScript>("RockyPlanet", "Planet", PlanetLayer, new Color(0.6f, 0.5f, 0.4f), arrow, craters);
			s.GasPlanetPrefab = Body<GasPlanetScript>("GasPlanet", "Planet", PlanetLayer, new Color(0.5f, 0.6f, 0.8f), arrow, craters);
			s.PlayerPlanetPrefab = PlayerPlanet(arrow, craters);
			s.AsteroidPrefab = Shape("Asteroid", Placeholders.Sphere("asteroid", 6, 4), Color.gray);
			s.AsteroidAmount = 24;
			s.BuildingPrefabs = GameBuildings.All();
			s.OrbitColorMaterial = Placeholders.Material("orbit");
			s.OrbitColorNeutralPlanet = Color.gray;
			s.PlayerOrbitColors = new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.5f, 1f), new Color(0.2f, 0.9f, 0.3f), new Color(1f, 0.85f, 0.1f) };
			return root;
		}

		// The home planet: a readable placement texture (red = land; a blue band of water round the
		// equator), the owner-name label, the power grid link and materials, the targeting marker.
		static GameObject PlayerPlanet(GameObject arrow, GameObject craters)
		{
			GameObject go = Body<PlayerPlanetScript>("PlayerPlanet", "Planet", PlanetLayer, Color.white, arrow, craters);
			PlayerPlanetScript p = go.GetComponent<PlayerPlanetScript>();
			go.GetComponent<DecalController>().BuildingDecalsProjector = Decals("BuildingDecals").GetComponent<DS_Decals>();
			Texture2D placement = Placeholders.Texture("building_placement", 64, 32);
			for (int y = 0; y < 32; y++)
				for (int x = 0; x < 64; x++)
					placement.SetPixel(x, y, y >= 15 && y <= 16 ? new Color(0f, 0f, 1f, 0f) : new Color(1f, 0f, 0f, 0f));
			p.BuildingPlacementTexture = placement;
			p.PowerGridMaterial = Placeholders.Material("power_grid", Color.yellow);
			p.PowerGridInRange = Placeholders.Material("power_grid_in_range", Color.green);
			p.PowerGridOutOfRange = Placeholders.Material("power_grid_out_of_range", Color.red);
			p.PowerGridAnimation = Kit.Prefab("PowerGridLink");
			p.PowerGridAnimation.AddComponent<ParticleSystem>();
			p.PowerGridAnimation.AddComponent<ParticleEmitter>();
			GameObject name = Kit.Prefab("PlanetOwnerName");
			name.transform.localScale = new Vector3(10f, 10f, 1f);
			name.AddComponent<UILabel>();
			name.AddComponent<PlanetOwnerNameScript>();
			p.PlayerNameTextPrefab = name;
			p.BuildingTargetingPrefab = Shape("BuildingTargeting", Placeholders.Quad("targeting_marker"), Color.green);
			p.BuildingTargetingPrefab.tag = "TargetingIndicator";
			go.AddComponent<LineRenderer>().enabled = false;
			return go;
		}

		// A body template: its CelestialBody script, a mesh, SGT_Planet (the surface the game reads
		// its mesh collider from) and the decal projectors, except for the sun.
		static GameObject Body<T>(string name, string tag, int layer, Color color, GameObject arrow, GameObject craters) where T : CelestialBody
		{
			GameObject go = Shape(name, Placeholders.Sphere(name.ToLowerInvariant()), color);
			go.tag = tag;
			go.layer = layer;
			T body = go.AddComponent<T>();
			body._orbitDir_f = arrow;
			body._orbitDir_b = arrow;
			if (typeof(T) != typeof(SunScript))
			{
				go.AddComponent<SGT_Planet>();
				go.AddComponent<DecalController>().CraterDecalsProjector = craters.GetComponent<DS_Decals>();
				Ambient<PlanetAmbientVolume>(go, "amb_planet");
			}
			return go;
		}

		// A looping ambient sound whose volume the script T sets from the options.
		public static void Ambient<T>(GameObject go, string clip) where T : MonoBehaviour
		{
			AudioSource a = go.AddComponent<AudioSource>();
			a.clip = Placeholders.Clip(clip, 10f);
			a.loop = true;
			go.AddComponent<T>();
		}

		static GameObject Decals(string name)
		{
			GameObject go = Kit.Prefab(name);
			go.AddComponent<DS_Decals>();
			return go;
		}

		// A template with a mesh and a renderer of its own colour.
		public static GameObject Shape(string name, Mesh mesh, Color color)
		{
			GameObject go = Kit.Prefab(name);
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = Placeholders.Material(name, color);
			return go;
		}

		public static GameObject InputManager()
		{
			GameObject go = Kit.Prefab("InputManager");
			go.AddComponent<Interplanetary.InputManager>();
			return go;
		}

		// Clips in the order of SoundManager's enums, which index the arrays.
		public static GameObject SoundLibrary()
		{
			GameObject go = Kit.Prefab("SoundLibrary");
			SoundLibrary lib = go.AddComponent<SoundLibrary>();
			lib.MusicArray = Clips<SoundManager.MusicLibrary>(60f);
			lib.SoundEffectArray = Clips<SoundManager.SoundEffectLibrary>(0.5f);
			lib.BuildingPlacementArray = Clips<SoundManager.BuildingPlacement>(0.5f);
			// Weapon hits and launches are picked by fixed index (hits up to 14, launches up to 9).
			lib.WeaponHitArray = Clips<SoundManager.WeaponHit>(1f, 15);
			lib.WeaponShootArray = Clips<SoundManager.WeaponLaunch>(1f, 10);
			lib.DefenceEventsArray = Clips<SoundManager.DefenceEvents>(1f);
			return go;
		}

		static AudioClip[] Clips<T>(float seconds, int count = 0) where T : struct, Enum
		{
			string[] names = Enum.GetNames(typeof(T));
			if (count > names.Length) Array.Resize(ref names, count);
			return Array.ConvertAll(names, n => Placeholders.Clip(n ?? typeof(T).Name, seconds));
		}

		public static GameObject SkySphere()
		{
			GameObject go = Shape("SkySphere", Placeholders.Sphere("sky"), Color.black);
			go.transform.localScale = new Vector3(40000f, 40000f, 40000f);
			return go;
		}
	}
}
