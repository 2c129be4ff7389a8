// Building templates for SolarSystemScript.BuildingPrefabs: one per BuildingType the game builds, each
// with its BaseBuilding subclass (the city, every type in building_values.txt, the under-construction
// and ruins wrappers), a collider and body on layer 10 tagged "Building", the needle and the world
// icon (name, health, population, power connectors, no-power flash), damage smoke; weapons with their
// projectile, crosshairs and trajectory material, defences with their range plane.
using System;
using System.Collections.Generic;
using UnityEngine;
using Interplanetary;
using GameHost;

namespace GameHost.Prefabs
{
	public static class GameBuildings
	{
		/// <summary>
		/// Each call builds one needle, one world icon and one damage smoke template, and all 17
		/// templates below hold references to these same three objects.
		/// </summary>
		public static GameObject[] All()
		{
			GameObject needle = GameWorld.Shape("BuildingNeedle", Placeholders.Quad("needle"), Color.white);
			needle.transform.localScale = new Vector3(0.2f, 8f, 0.2f);
			GameObject icon = WorldIcon();
			GameObject smoke = Particles("DamageSmoke", 3f);
			// The script type must derive from BaseBuilding, or the cast on the AddComponent
			// result throws; type, colour and placement sound are then written onto that script.
			Func<BuildingType, Type, Color, SoundManager.BuildingPlacement, GameObject> make = (type, script, color, sound) =>
			{
				GameObject go = GameWorld.Shape(type.ToString(), Placeholders.Sphere("building", 8, 4), color);
				go.tag = "Building";
				go.layer = GameWorld.BuildingLayer;
				BaseBuilding b = (BaseBuilding)go.AddComponent(script);
				b.BuildingType = type;
				b.BuildingColor = color;
				b.BuildingPlacementSound = sound;
				b.BuildingNeedle = needle;
				b.BuildingWorldIcon = icon;
				// Each template gets its own texture, named from type.GetFileID().
				b.BuildingIconMainTexture = Placeholders.Texture(type.GetFileID());
				b.DamageSmokePrefab = smoke;
				// Radius 0.5 matches the 0.5 radius of Placeholders.Sphere, so the collider covers
				// the drawn body.
				go.AddComponent<SphereCollider>().radius = 0.5f;
				go.AddComponent<Rigidbody>();
				// Lists the inspector serializes are empty, not null.
				b.techReqIDList = new List<string>(); b.buildReqIDList = new List<string>(); b.projectReqIDList = new List<string>();
				b.upgrades = new List<string>(); b.PowerGridBuildings = new List<GameObject>();
				// The city and the under-construction wrapper get no surface mark; ruins get one
				// set to the rubble type, every other building the upgrade type.
				if (type != BuildingType.UNDER_CONSTRUCTION && type != BuildingType.CITY) Decal(go, type == BuildingType.RUINS);
				return go;
			};
			// Weapon, Defence and Asteroids run after make, since they look up the building script
			// make added; the super railgun passes through Weapon first and then Asteroids.
			return new[]
			{
				make(BuildingType.CITY, typeof(BuildingCityScript), new Color(0.9f, 0.9f, 0.7f), SoundManager.BuildingPlacement.buildv_kinetic_comms_place),
				make(BuildingType.MINE_LAND, typeof(BuildingMineScript), new Color(0.7f, 0.5f, 0.3f), SoundManager.BuildingPlacement.buildv_mine_place),
				make(BuildingType.MINE_WATER, typeof(BuildingMineScript), new Color(0.3f, 0.5f, 0.9f), SoundManager.BuildingPlacement.buildv_mine_water_place),
				make(BuildingType.POWER_PLANT_SOLAR, typeof(BuildingPowerSolarScript), Color.yellow, SoundManager.BuildingPlacement.buildv_solarplant_place),
				make(BuildingType.POWER_PLANT_NUCLEAR, typeof(BuildingPowerNuclearScript), new Color(0.6f, 1f, 0.3f), SoundManager.BuildingPlacement.buildv_nuclearplant_place),
				make(BuildingType.INTELLIGENCE, typeof(BuildingIntelligenceScript), Color.cyan, SoundManager.BuildingPlacement.buildv_rtarray_place),
				make(BuildingType.COUNTER_INTELLIGENCE, typeof(BuildingCounterIntelligenceScript), new Color(1f, 0f, 1f), SoundManager.BuildingPlacement.buildv_rtarray_place),
				Defence(make(BuildingType.DEFENCE_KINETIC, typeof(BuildingKineticDefenceScript), Color.gray, SoundManager.BuildingPlacement.buildv_kinetic_comms_place)),
				Defence(make(BuildingType.DEFENCE_FORCE_FIELD, typeof(BuildingForceFieldScript), new Color(0.5f, 0.7f, 1f), SoundManager.BuildingPlacement.buildv_shield_place)),
				Weapon(make(BuildingType.WEAPON_RAILGUN, typeof(BuildingWeaponRailgunScript), Color.red, SoundManager.BuildingPlacement.buildv_railgun_place), GameProjectiles.Make<ProjectileRailgunScript>("RailgunProjectile")),
				Weapon(make(BuildingType.WEAPON_MISSILE, typeof(BuildingWeaponMissileScript), new Color(1f, 0.5f, 0f), SoundManager.BuildingPlacement.buildv_missile_place), GameProjectiles.Make<ProjectileMissileScript>("MissileProjectile")),
				Weapon(make(BuildingType.WEAPON_LASER, typeof(BuildingWeaponLaserScript), new Color(1f, 0.2f, 0.6f), SoundManager.BuildingPlacement.buildv_laser_place), GameProjectiles.Make<ProjectileLaserScript>("LaserProjectile")),
				Asteroids(Weapon(make(BuildingType.WEAPON_SUPER_RAILGUN, typeof(BuildingSuperWeaponRailgunScript), new Color(0.6f, 0.3f, 0.1f), SoundManager.BuildingPlacement.buildv_railgun_place), GameProjectiles.Make<ProjectileSuperRailgunScript>("AsteroidProjectile"))),
				Weapon(make(BuildingType.WEAPON_SUPER_LASER, typeof(BuildingSuperWeaponLaserScript), new Color(1f, 1f, 0.5f), SoundManager.BuildingPlacement.buildv_solar_laser_place), GameProjectiles.Make<ProjectileSuperLaserScript>("SunlanceProjectile")),
				Weapon(make(BuildingType.WEAPON_SUPER_MISSILE, typeof(BuildingSuperWeaponMissileScript), new Color(0.4f, 0.9f, 0.4f), SoundManager.BuildingPlacement.buildv_missile_place), GameProjectiles.Make<ProjectileSuperMissileScript>("SwarmProjectile")),
				make(BuildingType.UNDER_CONSTRUCTION, typeof(BuildingUnderConstScript), Color.gray, SoundManager.BuildingPlacement.buildv_mine_place),
				make(BuildingType.RUINS, typeof(BuildingRuins), new Color(0.3f, 0.3f, 0.3f), SoundManager.BuildingPlacement.buildv_mine_place),
			};
		}

		// The building's mark on the planet surface (drawn at a round start): a level per upgrade, or for ruins
		// a rubble mark.
		static void Decal(GameObject go, bool ruins)
		{
			// Every building that gets a mark gets the same tables, one upgrade row holding 1, 2,
			// 3 and the ruins pair 4, 5; only CurrentType differs.
			DecalDataBuildings d = go.AddComponent<DecalDataBuildings>();
			d.Upgrades = new[] { new BuildingUpgrade2DArray { UpgradeLevel = new[] { 1, 2, 3 } } };
			d.RuinsDecals = new[] { 4, 5 };
			d.CurrentType = ruins ? BuildingDecalType.Ruins : BuildingDecalType.Upgrade;
		}

		static GameObject Weapon(GameObject go, GameObject projectile)
		{
			// The script given to make must be a BuildingWeaponSystemScript; otherwise w is null
			// and the next line throws.
			BuildingWeaponSystemScript w = go.GetComponent<BuildingWeaponSystemScript>();
			w.ProjectilePreFab = projectile;
			// Each weapon gets its own two crosshairs and trajectory material, unlike the needle
			// and icon that all buildings share.
			w.TargetingCrosshair = GameWorld.Shape("TargetingCrosshair", Placeholders.Quad("crosshair"), Color.red);
			w.Phase2TargetingCrosshair = GameWorld.Shape("Phase2TargetingCrosshair", Placeholders.Quad("crosshair2"), Color.red);
			w.m_trajectoryMaterial = Placeholders.Material("trajectory", Color.white);
			return go;
		}

		static GameObject Asteroids(GameObject go)
		{
			// All four small-asteroid fields point at one rock object.
			BuildingSuperWeaponRailgunScript w = go.GetComponent<BuildingSuperWeaponRailgunScript>();
			GameObject rock = GameWorld.Shape("SmallAsteroid", Placeholders.Sphere("small_asteroid", 6, 4), Color.gray);
			w.Small_asteroid_1 = w.Small_asteroid_2 = w.Small_asteroid_3 = w.Small_asteroid_4 = rock;
			return go;
		}

		static GameObject Defence(GameObject go)
		{
			// The building must carry a BuildingDefenceSystemScript, or GetComponent returns null
			// and the assignment below throws.
			GameObject plane = GameWorld.Shape("DefenceRangePlane", Placeholders.Quad("range_plane"), Color.green);
			plane.tag = "DefenceRangePlane";
			go.GetComponent<BuildingDefenceSystemScript>().RangePlanePrefab = plane;
			return go;
		}

		public static GameObject Particles(string name, float duration)
		{
			// Made with Kit.Prefab, so it stays out of the running scene; with loop off it emits
			// for one duration and does not repeat.
			GameObject go = Kit.Prefab(name);
			ParticleSystem p = go.AddComponent<ParticleSystem>();
			p.duration = duration;
			p.loop = false;
			return go;
		}

		// The floating icon over a building: its texture, name label, health bar, city population
		// slots, power connector icons and the flashing no-power sprite.
		static GameObject WorldIcon()
		{
			GameObject go = Kit.Prefab("BuildingWorldIcon");
			go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			// The script holds a reference to each part built below; every part is a child of the
			// icon, while the population slot and connector icon are separate templates.
			BuildingIconScript icon = go.AddComponent<BuildingIconScript>();
			icon.BuildingIconTexture = Kit.Obj("Icon", go).AddComponent<UITexture>();

			UILabel name = Kit.Label(go, "BuildingName", "");
			// The name label carries BuildingIdDebugUpdater, and that component is what
			// BuildingIDIcon points at.
			icon.BuildingIDIcon = name.gameObject.AddComponent<BuildingIdDebugUpdater>();

			GameObject health = Kit.Obj("Health", go);
			// Health's panel and slider sit on one object, with BuildingHealth added beside them.
			health.AddComponent<UIPanel>();
			health.AddComponent<UISlider>();
			icon.BuildingHealtIcon = health.AddComponent<BuildingHealth>();

			GameObject population = Kit.Obj("Population", go);
			population.AddComponent<UIPanel>();
			// A template of its own, separate from the one GameUi.Population makes under the same
			// name "PopulationSlot".
			GameObject slot = Kit.Prefab("PopulationSlot");
			slot.AddComponent<UISprite>().spriteName = "population_slot";
			slot.AddComponent<PopulationSlotIcon>();
			CityPopulationHealth ph = population.AddComponent<CityPopulationHealth>();
			ph.populationSlot = slot;
			icon.BuildingCityPopulationIcon = ph;

			GameObject connectors = Kit.Obj("PowerConnectors", go);
			PowerConnectorIcons pc = connectors.AddComponent<PowerConnectorIcons>();
			pc.ConnectorIcon = Kit.Prefab("PowerConnector");
			pc.ConnectorIcon.AddComponent<UISprite>().spriteName = "power_connector";
			icon.BuildingPowerConnectorIcons = pc;

			GameObject noPower = Kit.Sprite(go, "NoPower", "no_power").gameObject;
			icon.BuildingFlashingNoPowerIcon = noPower.AddComponent<NoPowerIconController>();
			return go;
		}
	}

	// Projectile templates, one per weapon: the projectile script, a body (Rigidbody, SphereCollider),
	// its trail particles, the explosions it makes (each a particle system whose duration the game
	// reads), the split sub-projectile and the crater decal data.
	public static class GameProjectiles
	{
		public static GameObject Make<T>(string name) where T : BaseProjectile
		{
			// Every call makes a fresh set of explosion, smoke and sub-projectile templates, so
			// the six weapon projectiles share none of them.
			GameObject go = GameWorld.Shape(name, Placeholders.Sphere("projectile", 6, 4), Color.white);
			T p = go.AddComponent<T>();
			p.InterceptingDefences = new System.Collections.Generic.List<BuildingType>(); // serialized empty, as the inspector keeps it
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<ParticleSystem>();
			GameWorld.Ambient<ProjectileAmbientVolume>(go, "amb_projectile");
			p.Explosion = GameBuildings.Particles("Explosion", 2f);
			p.SplitExplosion = GameBuildings.Particles("SplitExplosion", 1f);
			p.ForceFieldExplosionPrefab = GameBuildings.Particles("ForceFieldExplosion", 1f);
			p.KineticExplosionPrefab = GameBuildings.Particles("KineticExplosion", 1f);
			p.SmokePrefab = GameBuildings.Particles("Smoke", 3f);
			p.SpaceExplosion = GameBuildings.Particles("SpaceExplosion", 1f);
			p.WaterExplosion = GameBuildings.Particles("WaterExplosion", 2f);
			// Must come after the explosion fields are set, because Subprojectile copies them from
			// p; moved earlier, the sub-projectile would get nulls.
			p.SubprojectilePrefab = Subprojectile(p);
			CraterDecal(go);
			// GetComponent finds these only when T is the laser or sunlance script or derives from
			// it; for other projectiles both are null and nothing more is added.
			ProjectileLaserScript laser = go.GetComponent<ProjectileLaserScript>();
			if (laser != null) { laser.Particles = GameBuildings.Particles("LaserParticles", 1f); laser.LaserMaterial = Placeholders.Material("laser", Color.red); }
			ProjectileSuperLaserScript sunlance = go.GetComponent<ProjectileSuperLaserScript>();
			if (sunlance != null) { sunlance.Particles = GameBuildings.Particles("SunlanceParticles", 1f); sunlance.LaserMaterial = Placeholders.Material("sunlance", Color.yellow); }
			return go;
		}

		// The crater a hit leaves.
		static void CraterDecal(GameObject go)
		{
			DecalData decal = go.AddComponent<DecalData>();
			// One decal type entry, 0, and a scale range of 5 to 10; a projectile and its
			// sub-projectile both get exactly these values.
			decal.DecalType = new[] { 0 };
			decal.DecalScaleMin = 5f;
			decal.DecalScaleMax = 10f;
			decal.DecalProjectorScale = Vector3.one;
			decal.CullingAngle = 90f;
			decal.MeshOffset = 0.1f;
			decal.DecalProjectorOffset = 1f;
		}

		static GameObject Subprojectile(BaseProjectile p)
		{
			GameObject go = GameWorld.Shape("Subprojectile", Placeholders.Sphere("subprojectile", 6, 4), Color.white);
			Subprojectile s = go.AddComponent<Subprojectile>();
			CraterDecal(go);
			s.Speed = 50f;
			// The sub-projectile points at its parent's explosion, smoke and water templates, the
			// same objects rather than copies; SplitExplosion and SpaceExplosion are not passed
			// on.
			s.PlanetExplosionPrefab = p.Explosion;
			s.ForceFieldExplosionPrefab = p.ForceFieldExplosionPrefab;
			s.KineticExplosionPrefab = p.KineticExplosionPrefab;
			s.SmokePrefab = p.SmokePrefab;
			s.WaterExplosion = p.WaterExplosion;
			go.AddComponent<ParticleSystem>();
			return go;
		}
	}
}
