/*
 * Simulates an orbiting planet or sun as a Unity component: it moves the body along its orbit,
 * keeps the list of buildings and moons on it, draws and fades an orbit ring, and adds up per-turn
 * resource yields from its buildings. Movement runs on its own in FixedUpdate, while
 * UpdateCelestialBody, called from elsewhere, runs building updates, dead-building cleanup, orbit
 * fading, the camera-distance check and orbit-ring alignment, in that order. The building list is
 * the shared state: AddBuilding and CleanDeadBuildings change it and rebuild the power grid, and
 * every production and turn method reads it. Awake must run first because it creates the orbit
 * material and lists. InitCelestialBody must come before anything that uses Radius, the colliders
 * or the double-click collider. CreatePlanetOrbit must come before MoveOrbit or ShowPlanetOrbit
 * have a ring to act on.
 */
using Interplanetary;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Base component for every celestial body. Subclasses can override InitCelestialBody,
/// UpdateCelestialBody and ProcessEndOfturn, and other code checks for SunScript,
/// PlayerPlanetScript and SGT_Planet on the same GameObject to branch its behaviour.
/// </summary>
public class CelestialBody : MonoBehaviour
{
    /// <summary>
    /// Per-body copy of the solar system's orbit material, made in Awake so that changing one
    /// body's orbit colour or alpha leaves the others alone; the copying InitCelestialBody overload
    /// makes two bodies share one instance.
    /// </summary>
    private Material m_orbitMaterial;
    public Interplanetary.Identifier PlanetNetworkID { get; private set; }

    public float OrbitDistance { get; set; }

    public float Radius { get; private set; }

    /// <summary>
    /// Centre of the orbit in world space; Move and SetStartingPosition pivot around it.
    /// </summary>
    public Vector3 OrbitingPoint = Vector3.zero;
    public Vector3 OrbitingAxis = Vector3.up;

    public int PlanetMass;
    public int PlanetDensity = 1;

    public int TotalPlanetMaterial = 0;
    public int MaterialPool = 0;

    /// <summary>
    /// Read every physics step by PlanetMovementUpdate; when false the body stays in place.
    /// </summary>
    private bool m_planetMoving = true;
    private bool m_planetRotating = true;

    public int RotateDirection = 1;
    public float OrbitingSpeed = 0;
    /// <summary>
    /// Holds the orbit speed swapped out by ToggleDebugPlanetMovement; it starts at 0, so the first
    /// toggle stops the orbit.
    /// </summary>
    private float debugOrbitSpeed = 0;
    public float PlanetRotatingSpeed = 0;

    /// <summary>
    /// While true, BuildingsUpdate skips all buildings and GetBuildinglist hands out an empty list;
    /// CleanDeadBuildings sets it for the length of its removal pass.
    /// </summary>
    private bool m_freezeBuildingUpdate = false;
    /// <summary>
    /// Used only as a flag: any positive value makes the next DeadBuildingsUpdate run one
    /// CleanDeadBuildings pass, however many buildings died.
    /// </summary>
    private int m_deadBuildingsCounter = 0;

    /// <summary>
    /// Every placed building, including ones under construction and ruins; most methods below
    /// assume each entry carries a BaseBuilding component.
    /// </summary>
    protected List<GameObject> m_buildings;
    private List<GameObject> m_moons;

    private bool m_hasColony = false;
    private PlayerData m_planetOwner = null;

    private Mesh _meshOrbit;
    protected GameObject _orbitObject;
    public GameObject _orbitDir_f;
    public GameObject _orbitDir_b;

    public float GapSize = 4.0f;
    /// <summary>
    /// Alpha given to the orbit material when the ring is built; OrbitVisibilityUpdate then takes
    /// over the alpha every update.
    /// </summary>
    private float m_orbitAlpha = 0.0f;

    public float OrbitFadeDistance = 400;
    public float OrbitFadeIncrement = 0.02f;
    /// <summary>
    /// Camera distance that decides whether buildings on a player planet are shown; it is read once
    /// in Awake.
    /// </summary>
    private float m_childRenderDistanceFromCamera;
    /// <summary>
    /// Set when m_childVisible flips so the loop over child buildings runs only on the update where
    /// the state changes, not every update.
    /// </summary>
    private bool m_childVisibleChanged;
    private bool m_childVisible = true;

    /// <summary>
    /// Larger invisible sphere made in InitCelestialBody. It is switched on when the camera is far
    /// and the buildings are hidden, so the planet stays easy to click.
    /// </summary>
    private GameObject m_doubleClickCollider;

    //OrbitHighlighting
    public bool m_isHighlighted = false;
    /// <summary>
    /// Together with m_highlightTimerLimit, this field is not read anywhere in this class.
    /// </summary>
    public float m_highlightTimer = 0;
    public float m_highlightTimerLimit = 0.5f;
    /// <summary>
    /// Target alpha used while highlighted, copied from the camera script in Awake.
    /// </summary>
    public float m_highlightedAlpha = 0.0f;
    /// <summary>
    /// Current orbit alpha; OrbitVisibilityUpdate moves it toward m_targetHighlightAlpha and writes
    /// it to the material.
    /// </summary>
    public float m_highlightAlpha = 0.0f;
    public float m_targetHighlightAlpha = 0.0f;
    /// <summary>
    /// Largest change in alpha allowed per OrbitVisibilityUpdate call; it is not scaled by time.
    /// </summary>
    public float m_highlightSpeed = 0.0f;

    //Planet properties

    public List<ValueHolder> m_materialPerTurn;
    /// <summary>
    /// This list and m_materialPerTurn are reused: the list getters clear and refill the same
    /// instance, so a caller that keeps the returned list sees it change on the next call.
    /// </summary>
    public List<ValueHolder> m_energyPerTurn;

    public bool GetSetHasColony
    {
        get { return m_hasColony; }
        set { m_hasColony = value; }
    }

    public PlayerData GetSetPlanetOwner
    {
        get { return m_planetOwner; }
        set { m_planetOwner = value; }
    }

    /// <summary>
    /// Runs before InitCelestialBody. A current GameManager with a solar system holding
    /// SolarSystemScript, and a main camera with GameCameraScript, must already exist, or these
    /// lookups throw.
    /// </summary>
    private void Awake()
    {
        m_buildings = new List<GameObject>();
        m_moons = new List<GameObject>();

        //Provide and alter orbit material instance. Color to neutral
        m_orbitMaterial = new Material(GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().OrbitColorMaterial);
        m_orbitMaterial.color = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().OrbitColorNeutralPlanet;

        //Camera related stuffs
        m_childRenderDistanceFromCamera = Camera.main.GetComponent<GameCameraScript>().GetCameraOrbitDistance();
        m_highlightSpeed = Camera.main.GetComponent<GameCameraScript>().OrbitHighlightSpeed;
        m_highlightedAlpha = Camera.main.GetComponent<GameCameraScript>().OrbitHighlightAlpha;

        //Materia & energy
        m_materialPerTurn = new List<ValueHolder>();
        m_energyPerTurn = new List<ValueHolder>();
    }

    /// <summary>
    /// Counts the buildings of the given type, counting a site under construction by the type it
    /// will become. It returns true once that count reaches the limit. Example: with limit 1, one
    /// finished or half-built building of that type gives true.
    /// </summary>
    public bool HasReachedBuildingTypeLimit(BuildingType _type, int _uniqueLimit)
    {
        // A limit of 0 means the type is unlimited, so no counting is done.
        if(_uniqueLimit == 0)
        {
            return false;
        }

        int _limit = _uniqueLimit;
        int _amount = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            // Sites under construction are matched by their target type, not their current one, so
            // a building in progress already uses up the type's quota.
            if(m_buildings[i].GetComponent<BuildingUnderConstScript>() != null)
            {
                if(m_buildings[i].GetComponent<BuildingUnderConstScript>().GetActualBuildingType() == _type)
                {
                    _amount++;
                }
                
            }
            else
            {
                if (m_buildings[i].GetComponent<BaseBuilding>().BuildingType == _type)
                {
                    _amount++;
                }
            }
           
        }

        // A count above the limit also returns true, so a limit lowered after placement still
        // blocks further building.
        if(_amount >= _limit)
        {
            return true;
        }

        return false;
    }

    public void SetOrbitColor (Color _orbitColor)
    {
        m_orbitMaterial.color = _orbitColor;
    }

    public Color GetOrbitColor()
    {
        return m_orbitMaterial.color;
    }

    /// <summary>
    /// Orbit and spin run at the fixed physics rate, apart from the frame-driven
    /// UpdateCelestialBody.
    /// </summary>
    void FixedUpdate()
    {
        PlanetMovementUpdate();
    }

    /// <summary>
    /// Eases the orbit ring's alpha toward a target once per call. Example: with speed 0.05, going
    /// from alpha 0 to 0.5 takes 10 calls.
    /// </summary>
    private void OrbitVisibilityUpdate()
    {
        if (m_orbitMaterial != null)
        {
            // When not highlighted, the target alpha comes from the camera script, so the ring
            // fades with camera distance; a highlight overrides it with the fixed highlight alpha.
            if (!m_isHighlighted)
            {
                m_targetHighlightAlpha = Camera.main.GetComponent<GameCameraScript>().GetCameraDistanceFixed();
            }
            else if (m_isHighlighted)
            {
                m_targetHighlightAlpha = m_highlightedAlpha;
            }

            // Only the alpha changes here, so a colour set through SetOrbitColor keeps its RGB.
            m_highlightAlpha = Mathf.MoveTowards(m_highlightAlpha, m_targetHighlightAlpha, m_highlightSpeed);

            m_orbitMaterial.color = new Color(m_orbitMaterial.color.r, m_orbitMaterial.color.g, m_orbitMaterial.color.b, m_highlightAlpha);
        }
    }

    /// <summary>
    /// Needs InitCelestialBody to have created m_doubleClickCollider first.
    /// </summary>
    private void SetDoubleClickColliders(bool _isEnabled)
    {
        m_doubleClickCollider.GetComponent<SphereCollider>().enabled = _isEnabled;
    }

    /// <summary>
    /// Gives the body its network id and physics setup. It adds a unit SphereCollider, derives
    /// Radius from it, and adds the child double-click sphere. A player planet with an SGT_Planet
    /// surface also gets a mesh collider, and a DecalController is initialised. Call it once per
    /// body, because each call adds new components and a new double-click child.
    /// </summary>
    public virtual void InitCelestialBody(Interplanetary.Identifier networkId)
    {
        PlanetNetworkID = networkId;
        gameObject.AddComponent<SphereCollider>(); // Add collider to planet

        // Planet collider size
        gameObject.GetComponent<SphereCollider>().radius = 1f;
        // Radius is the collider radius times the x scale, so it assumes a uniform scale. Example:
        // scale 5 gives Radius 5.
        Radius = gameObject.GetComponent<SphereCollider>().radius * gameObject.transform.lossyScale.x; // Uze x axist because we need radius

        // Add Planet double click collider
        m_doubleClickCollider = new GameObject("DoubleClickCollider");
        // The double-click sphere is twice the planet's scaled size for planets, but only the
        // sun's own size for the sun.
        m_doubleClickCollider.AddComponent<SphereCollider>();
        if(gameObject.GetComponent<SunScript>() == null)
        {
            m_doubleClickCollider.GetComponent<SphereCollider>().radius = gameObject.transform.lossyScale.x * 2.0f;
        }
        else
        {
            m_doubleClickCollider.GetComponent<SphereCollider>().radius = gameObject.transform.lossyScale.x;
        }
        m_doubleClickCollider.transform.position = gameObject.transform.position;
        m_doubleClickCollider.transform.parent = gameObject.transform;
        // Puts the double-click sphere on its own layer so raycasts can single it out.
        m_doubleClickCollider.layer = 16;
        // Keeps the first surface mesh of an SGT_Planet for GetPlanetSurfaceMesh. Only a body that
        // also has PlayerPlanetScript gets a MeshCollider using that mesh.
        if (gameObject.GetComponent<SGT_Planet>() != null)
        {
            m_planetSurfaceMesh = gameObject.GetComponent<SGT_Planet>().SurfaceMesh.GetMultiMesh(0).GetMesh(0).SharedMesh;
            if(gameObject.GetComponent<PlayerPlanetScript>() != null)
            {
                gameObject.AddComponent<MeshCollider>();
                gameObject.GetComponent<MeshCollider>().sharedMesh = m_planetSurfaceMesh;
            }
        }

        // A body with a DecalController gets a MeshRenderer that starts disabled.
        if(gameObject.GetComponent<DecalController>() != null)
        {
            gameObject.GetComponent<DecalController>().Init();
            gameObject.AddComponent<MeshRenderer>();
            gameObject.GetComponent<MeshRenderer>().enabled = false;

        }
    }

    /// <summary>
    /// Turns this body into a copy of another. Value fields are copied, but the orbit material,
    /// building list and moon list are reference assignments, so both bodies share those same
    /// objects afterwards.
    /// </summary>
    public void InitCelestialBody(CelestialBody planetToCopy)
    {
        m_orbitMaterial = planetToCopy.m_orbitMaterial;
        OrbitingPoint = planetToCopy.OrbitingPoint;
        OrbitingAxis = planetToCopy.OrbitingAxis;
        PlanetMass = planetToCopy.PlanetMass;
        PlanetDensity = planetToCopy.PlanetDensity;
        TotalPlanetMaterial = planetToCopy.TotalPlanetMaterial;
        MaterialPool = planetToCopy.MaterialPool;
        RotateDirection = planetToCopy.RotateDirection;
        OrbitingSpeed = planetToCopy.OrbitingSpeed;
        PlanetRotatingSpeed = planetToCopy.PlanetRotatingSpeed;
        m_freezeBuildingUpdate = planetToCopy.m_freezeBuildingUpdate;
        m_deadBuildingsCounter = planetToCopy.m_deadBuildingsCounter;
        // Both bodies now work on one list, so buildings added or cleaned through either body
        // change it for the other too.
        m_buildings = planetToCopy.m_buildings;
        m_moons = planetToCopy.m_moons;
        m_hasColony = planetToCopy.m_hasColony;
        m_planetOwner = planetToCopy.m_planetOwner;

        SetCelestialBodyMoving(planetToCopy.GetCelestialBodyMoving());

        SetCelestialBodyRotation(planetToCopy.GetCelestialBodyRotation());

        // The call runs after the field copies and may be a subclass override. It adds new
        // colliders to this GameObject and sets this body's double-click collider and surface
        // mesh.
        InitCelestialBody(planetToCopy.PlanetNetworkID);

        // These two assignments must come after the InitCelestialBody call, since that call sets
        // both fields itself and would otherwise replace the copied values.
        m_doubleClickCollider = planetToCopy.m_doubleClickCollider;
        m_planetSurfaceMesh = planetToCopy.m_planetSurfaceMesh;
    }

    /// <summary>
    /// Stays null unless the GameObject has an SGT_Planet component when InitCelestialBody runs.
    /// </summary>
    private Mesh m_planetSurfaceMesh;
    public Mesh GetPlanetSurfaceMesh()
    {
        return m_planetSurfaceMesh;
    }

    /// <summary>
    /// Called from outside each update. Dead buildings are cleaned right after the update pass, so
    /// a building that dies during its own update is removed in the same call.
    /// </summary>
    public virtual void UpdateCelestialBody()
    {
        BuildingsUpdate();
        DeadBuildingsUpdate();
        OrbitVisibilityUpdate();
        PlanetCameraProximityCheck();

        // The orbit ring exists only after CreatePlanetOrbit, so bodies without a ring skip the
        // alignment.
        if (_orbitObject != null)
        {
            MoveOrbit();
        }
    }

    /// <summary>
    /// Only for player planets. When the camera moves past m_childRenderDistanceFromCamera, all
    /// child buildings are hidden, any selected one is deselected, and the double-click sphere is
    /// switched on; coming back in reverses this. At exactly the threshold distance neither branch
    /// fires and the state stays as it was.
    /// </summary>
    private void PlanetCameraProximityCheck()
    {
        if (gameObject.GetComponent<PlayerPlanetScript>() != null)
        {
            if (Mathf.Abs(Vector3.Distance(gameObject.transform.position, Camera.main.transform.position)) > m_childRenderDistanceFromCamera && m_childVisible)
            {
                m_childVisible = false;
                m_childVisibleChanged = true;
            }

            if (Mathf.Abs(Vector3.Distance(gameObject.transform.position, Camera.main.transform.position)) < m_childRenderDistanceFromCamera && !m_childVisible)
            {
                m_childVisible = true;
                m_childVisibleChanged = true;
            }

            if (m_childVisibleChanged)
            {
                foreach (Transform t in this.GetComponentsInChildren<Transform>())
                {
                    if (t.GetComponent<BaseBuilding>() != null)
                    {
                        // A building that is being hidden also loses its selection; showing a
                        // building again does not select it.
                        if (t.GetComponent<BaseBuilding>().GetIsSelected())
                        {
                            if (!m_childVisible)
                            {
                                t.GetComponent<BaseBuilding>().SetBuildingSelection(false);
                            }
                        }
                        t.GetComponent<BaseBuilding>().SetCameraVisibility(m_childVisible);
                    }
                }

                // The double-click sphere is active only while buildings are hidden, so up close
                // clicks reach the buildings instead.
                SetDoubleClickColliders(!m_childVisible);
                m_childVisibleChanged = false;
            }
        }
    }

    /// <summary>
    /// Re-checks intel visibility on every child building and sets each one's camera visibility to
    /// the argument. The double-click sphere still follows m_childVisible, not the argument.
    /// </summary>
    private void ManualCameraCheck(bool _visibility)
    {
        foreach (Transform t in this.GetComponentsInChildren<Transform>())
        {
            if (t.GetComponent<BaseBuilding>() != null)
            {
                t.GetComponent<BaseBuilding>().CheckBuildingIntelVisibility();
                t.GetComponent<BaseBuilding>().SetCameraVisibility(_visibility);
            }
        }
        SetDoubleClickColliders(!m_childVisible);
    }

    /// <summary>
    /// Works on whatever list the caller passes, not on m_buildings, and skips entries without a
    /// BaseBuilding.
    /// </summary>
    public void UpdatePlanetPowerIcons(List<GameObject> _buildingList)
    {
        for (int i = 0; i < _buildingList.Count; i++)
        {
            if (_buildingList[i].GetComponent<BaseBuilding>() != null)
            {
                _buildingList[i].GetComponent<BaseBuilding>().UpdatePowerConnectorIcon();
            }
        }
    }

    public void PauseBuildingUpdate(bool isPaused)
    {
        m_freezeBuildingUpdate = isPaused;
    }

    /// <summary>
    /// Buildings call this when they die. The real removal waits for the next DeadBuildingsUpdate,
    /// so the list is not changed while something is walking it.
    /// </summary>
    public void AddDeadBuildingCount()
    {
        m_deadBuildingsCounter++;
    }

    /// <summary>
    /// Any number of deaths since the last update are handled by one cleanup pass, after which the
    /// counter goes back to zero.
    /// </summary>
    private void DeadBuildingsUpdate()
    {
        if (m_deadBuildingsCounter > 0)
        {
            CleanDeadBuildings();
            m_deadBuildingsCounter = 0;
        }
    }

    /// <summary>
    /// Removes every building whose BaseBuilding reports it is no longer alive, then clears network
    /// references, rebuilds the power grid and refreshes the build buttons. The freeze flag is held
    /// during the pass, so GetBuildinglist returns an empty list to anyone asking in the meantime.
    /// </summary>
    public void CleanDeadBuildings()
    {
        m_freezeBuildingUpdate = true;

        if (m_buildings.Count > 0)
        {
            // The loop walks backwards so that RemoveAt(i) does not shift entries still to be
            // visited.
            for (int i = m_buildings.Count - 1; i >= 0; i--)
            {
                // Each dead building gets one last UpdateBuilding, and its weapon values are
                // cleared if it has a weapon system, before the object is destroyed.
                if (!m_buildings[i].GetComponent<BaseBuilding>().GetIsBuildingAlive())
                {
                    // For Power connection. Probably can be done better but there might be better future solution for powergrid connection for multiplayer.
                    m_buildings[i].GetComponent<BaseBuilding>().UpdateBuilding();
                    if (m_buildings[i].GetComponent<BuildingWeaponSystemScript>())
                    {
                        m_buildings[i].GetComponent<BuildingWeaponSystemScript>().ClearWeaponValues();
                    }

                    // Remove building from list
                    Destroy(m_buildings[i].gameObject);
                    // Unity's Destroy finishes after the current frame, but the list entry is
                    // dropped at once, so later code here no longer sees the building.
                    m_buildings.RemoveAt(i);
                }
            }
        }

        // This runs even when no building was removed.
        GameManager.GetCurrentGameManager.CleanDeadNetworkBuildingReferences();
        m_freezeBuildingUpdate = false;

        // Only player planets own a power grid. It is rebuilt from the list after cleanup so that
        // removed buildings drop out of it.
        if (GetComponent<PlayerPlanetScript>())
        {
            GetComponent<PlayerPlanetScript>().PowerGrid.CreatePowerGrid(m_buildings);
        }
        GUI_Manager.GetInstance().GetBuildUI().UpdateBuildingButtons();
    }

    /// <summary>
    /// Calls each building's round-start actions in list order.
    /// </summary>
    public void RoundStartUpdateBuildings()
    {
        for (int i = 0; i < m_buildings.Count; i++)
        {
            m_buildings[i].GetComponent<BaseBuilding>().BuildingRoundStartActions();
        }
    }

    /// <summary>
    /// Runs each building's turn-start actions, then hides every building and re-checks its intel
    /// visibility through ManualCameraCheck(false).
    /// </summary>
    public void TurnStartUpdate()
    {
        for (int i = 0; i < m_buildings.Count; i++)
        {
            m_buildings[i].GetComponent<BaseBuilding>().BuildingTurnStartActions();
        }

        ManualCameraCheck(false);
    }

    /// <summary>
    /// Called every physics step. Orbit and self-spin both happen inside Move, so the rotation flag
    /// on its own has no effect here.
    /// </summary>
    private void PlanetMovementUpdate()
    {
        if (m_planetMoving)
        {
            Move(Time.fixedDeltaTime);
        }

        if (m_planetRotating)
        {
        }
    }

    /// <summary>
    /// Move planet on its orbit around center.
    /// </summary>
    /// <param name="timeStep"></param>
    public void Move(float timeStep)
    {
        // Orbits around the world Y axis through OrbitingPoint, whatever OrbitingAxis says, by
        // OrbitingSpeed degrees per second times the direction sign. Example: speed 10, direction
        // 1 and a step of 0.02 s gives 0.2 degrees, passed to RotateY in radians. The body also
        // spins on its own up axis by PlanetRotatingSpeed degrees per second.
        Vector3 relativePosition = transform.position - OrbitingPoint;

        // rotate the body around the target by OrbitSpeed radians
        relativePosition = relativePosition.RotateY(Mathf.Deg2Rad * RotateDirection * OrbitingSpeed * timeStep);

        // move body to the new relative orbit position
        gameObject.transform.position = OrbitingPoint + relativePosition;

        // rotate the body on it's own axis based on the terrestrial day
        gameObject.transform.Rotate(Vector3.up, PlanetRotatingSpeed * timeStep, Space.Self);
    }

    /// <summary>
    /// Turns the ring so that its local +z, where CreatePlanetOrbit leaves the gap, points at the
    /// planet, so the gap follows the planet around. The back pointer is turned an extra 180
    /// degrees so it faces the other way.
    /// </summary>
    public void MoveOrbit()
    {
        // Planet orbit up facing
        _orbitObject.transform.LookAt(this.gameObject.transform);

        if (_orbitDir_f != null)
        {
            _orbitDir_f.transform.LookAt(this.gameObject.transform.position);
        }

        if (_orbitDir_b != null)
        {
            _orbitDir_b.transform.LookAt(this.gameObject.transform.position);
            _orbitDir_b.transform.Rotate(Vector3.up, 180f);
        }
    }

    /// <summary>
    /// Skips null entries, but every non-null entry must carry a BaseBuilding.
    /// </summary>
    private void BuildingsUpdate()
    {
        if (!m_freezeBuildingUpdate)
        {
            for (int i = 0; i < m_buildings.Count; i++)
            {
                if (m_buildings[i] != null)
                {
                    m_buildings[i].GetComponent<BaseBuilding>().UpdateBuilding();
                }
            }
        }
    }

    /// <summary>
    /// Enable / disable planet.
    /// </summary>
    /// <param name="isEnabled">isEnalbed.</param>
    public void SetCelestialBodyRendering(bool isEnabled)
    {
        // Uses the renderer on this GameObject, so it needs the body to have one.
        gameObject.renderer.enabled = isEnabled;
    }

    /// <summary>
    /// Set default starting position on planet orbit.
    /// </summary>Pivot pint for revolution rotation.
    /// <param name="orbitPoint">Orbit progression between 0-360.</param>
    public void SetStartingPosition(int orbitPoint)
    {
        // Rotates the current position by orbitPoint degrees around OrbitingAxis through
        // OrbitingPoint. Repeated calls add up rather than set an absolute angle.
        gameObject.transform.RotateAround(OrbitingPoint, OrbitingAxis, orbitPoint);
    }

    /// <summary>
    /// Add new building to planet.
    /// </summary>
    /// <param name="building"></param>
    public GameObject AddBuilding(GameObject building)
    {
        // The first building placed on an unowned planet makes the active player its owner and
        // adds the planet to that player's colony list.
        if (m_planetOwner == null)
        {
            m_planetOwner = GameManager.GetCurrentGameManager.GetActivePlayer();
            GameManager.GetCurrentGameManager.GetActivePlayer().AddColonyToList(gameObject);
        }

        // City buildings are flipped 180 degrees about their local X axis, then pushed 0.1 units
        // along their new forward direction.
        if (building.GetComponent<BuildingCityScript>() != null)
        {
            building.transform.Rotate(new Vector3(1, 0, 0), 180f);
            building.transform.position = building.transform.position + building.transform.forward * 0.1f;
        }

        // Parenting makes the building ride along with the orbit and spin; a kinematic rigidbody
        // keeps physics from pulling it off. The building needs a Rigidbody and a BaseBuilding.
        building.transform.parent = this.gameObject.transform;
        building.rigidbody.isKinematic = true;
        building.GetComponent<BaseBuilding>().setIsBuilt(true);

        // Nothing checks for duplicates, so adding the same object twice lists it twice.
        m_buildings.Add(building);

        // Rebuilds this planet's own grid, when it has one, with this planet's buildings.
        if (GetComponent<PlayerPlanetScript>())
        {
            GetComponent<PlayerPlanetScript>().PowerGrid.CreatePowerGrid(m_buildings);
        }
        return building;
    }
    /// <summary>
    /// Return list of buildings on this planet.
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetBuildinglist()
    {
        // During CleanDeadBuildings callers get a new empty list instead of the live one. Outside
        // that, they get the live list itself, and changes they make to it change the planet's
        // buildings.
        if (!m_freezeBuildingUpdate)
        {
            return m_buildings;
        }
        else
        {
            List<GameObject> _emtyButIllTrick = new List<GameObject>();
            return _emtyButIllTrick;
        }
    }

    /// <summary>
    /// Add new moon to planet.
    /// </summary>
    /// <param name="moon"></param>
    public void AddMoon(GameObject moon)
    {
        // Moons are parented so they follow the planet, but nothing in this class updates or moves
        // them on its own.
        moon.transform.parent = this.gameObject.transform;
        m_moons.Add(moon);
    }

    /// <summary>
    /// Set whether planet is rotating around itself or not.
    /// </summary>
    /// <param name="isRotationg">bool for rotation.</param>
    public void SetCelestialBodyRotation(bool isRotationg)
    {
        m_planetRotating = isRotationg;
    }

    /// <summary>
    /// Set patters whether planet should orbit.
    /// </summary>
    /// <param name="isMoving">bool for moving.</param>
    public void SetCelestialBodyMoving(bool isMoving)
    {
        m_planetMoving = isMoving;
    }

    /// <summary>
    /// GEt current if planetr is rotating around it self.
    /// </summary>
    /// <returns></returns>
    public bool GetCelestialBodyRotation()
    {
        return m_planetRotating;
    }

    /// <summary>
    /// Get current if planet is orbiting.
    /// </summary>
    /// <returns></returns>
    public bool GetCelestialBodyMoving()
    {
        return m_planetMoving;
    }

    /// <summary>
    /// Default ring: 20 sides and width 1.
    /// </summary>
    public void CreatePlanetOrbit()
    {
        float lineWidth = 1.0f;
        int lineSides = 20;
        CreatePlanetOrbit(lineSides, lineWidth);
    }

    /// <summary>
    /// Builds the orbit ring in the XZ plane through the world origin, leaving a gap around local
    /// +z wide enough to clear the planet. It also places direction pointers at the two ends.
    /// MoveOrbit later turns the ring so the gap sits on the planet. The lineSides parameter is not
    /// used.
    /// </summary>
    public void CreatePlanetOrbit(int lineSides, float lineWidth)
    {
        // Sets the starting alpha before the material is shared with the ring and pointers.
        m_orbitMaterial.color = new Color(m_orbitMaterial.color.r, m_orbitMaterial.color.g, m_orbitMaterial.color.b, m_orbitAlpha);

        List<Vector3> linePositions = new List<Vector3>();

        // The ring's radius is the planet's distance from the world origin, while the gap size
        // below uses the distance to OrbitingPoint; the two agree only when OrbitingPoint is the
        // origin.
        float radius = transform.position.magnitude;
        float planetRadius = gameObject.transform.lossyScale.x;
        float Sr = planetRadius;

        float St, Re;
        // Both triangle sides are the orbit distance d, and the third side is the planet's x scale
        // r.
        St = Re = Vector3.Distance(gameObject.transform.position, OrbitingPoint);

        float g = Mathf.Pow(St, 2) + Mathf.Pow(Re, 2) - Mathf.Pow(Sr, 2);
        // By the law of cosines this is the angle that the planet's width takes up at distance d.
        // Example: d = 100 and r = 10 gives acos(19900/20000), about 0.1 rad or 5.73 degrees.
        g = Mathf.Acos(g / (2 * St * Re));

        g *= Mathf.Rad2Deg;
        // This is the sign of OrbitingSpeed, giving the direction the ring is drawn in. A speed of
        // 0 makes it NaN, so g and angle become NaN and the loop adds no points.
        float dir = OrbitingSpeed / Mathf.Abs(OrbitingSpeed);

        g *= dir;
        // With the default GapSize of 4, the 5.73-degree example becomes 22.9 degrees on each side
        // of the gap.
        g *= GapSize; //Experemental, for adding a gap in the desired orbit circle.

        float x, y, z;

        // The circle around which the orbit circle will be generated, the line will be created with 360-g degrees.
        float angle = 360 - Mathf.Abs(g) * 2;

        // The loop works in radians, so g is converted after angle has been worked out in degrees.
        g *= Mathf.Deg2Rad;

        // Adds one point per degree, starting 1 degree past the gap edge. Example: with g = 22.9,
        // angle = 360 - 45.8 = 314.2, giving 314 points from 23.9 to 336.9 degrees and leaving the
        // gap around 0 degrees, which is local +z.
        for (float i = 1; i < angle; ++i)
        {
            // Calculate the X, Y, Z, coordinates of points on the circle (line).
            x = radius * Mathf.Sin(g + i * dir * Mathf.Deg2Rad);
            z = radius * Mathf.Cos(g + i * dir * Mathf.Deg2Rad);
            y = 0;
            linePositions.Add(new Vector3(x, y, z));
        }

        // Both direction pointers are given a uniform scale of 1.5.
        Vector3 objScale = new Vector3(1.5f, 1.5f, 1.5f);

        // Orbit direction pointers.
        if (_orbitDir_f != null && linePositions.Count > 0)
        {
            // The field holds the template before this line and the new instance after it, so
            // calling this method again clones the earlier instance.
            _orbitDir_f = (GameObject)Instantiate(_orbitDir_f, linePositions[0], Quaternion.identity);
            _orbitDir_f.transform.localScale = objScale;
            _orbitDir_f.name = "Planet_Orbit_Direction_front";
        }
        if (_orbitDir_b != null && linePositions.Count > 0)
        {
            _orbitDir_b = (GameObject)Instantiate(_orbitDir_f, linePositions[linePositions.Count - 1], Quaternion.identity);
            _orbitDir_f.transform.localScale = objScale;
            _orbitDir_b.name = "Planet_Orbit_Direction_back";
        }

        // Drops the two end points where the pointers sit, so the line stops short of them.
        if (linePositions.Count > 1)
        {
            linePositions.RemoveAt(0);
            linePositions.RemoveAt(linePositions.Count - 1);
        }

        // Adding the line (orbit circle).
        _orbitObject = new GameObject("Planet_Orbit_Mesh(" + gameObject.name + ")");
        // The ring and both pointers share m_orbitMaterial, so colour and alpha changes to the
        // planet's orbit reach all three.
        _orbitObject.AddComponent<MeshRenderer>();
        _orbitObject.GetComponent<MeshRenderer>().material = m_orbitMaterial;
        _orbitObject.AddComponent<MeshFilter>();
        // The line mesh comes from MeshGenerator using the trimmed points, 40, the width and
        // false.
        _orbitObject.GetComponent<MeshFilter>().mesh = MeshGenerator.CreateMeshLine(linePositions, 40, lineWidth, false);

        // Parenting the pointers to the ring makes them turn with it in MoveOrbit.
        if (_orbitDir_f != null)
            _orbitDir_f.transform.parent = _orbitObject.transform;
        if (_orbitDir_b != null)
            _orbitDir_b.transform.parent = _orbitObject.transform;

        if (_orbitDir_f != null)
            _orbitDir_f.renderer.material = m_orbitMaterial;
        if (_orbitDir_b != null)
            _orbitDir_b.renderer.material = m_orbitMaterial;
    }

    public void ShowPlanetOrbit(bool isVisible)
    {
        // The sun has no orbit to show, so calls on it do nothing.
        if (gameObject.GetComponent<SunScript>() == null)
        {
            if (_orbitObject != null)
                _orbitObject.renderer.enabled = isVisible;
            if (_orbitDir_f != null)
                _orbitDir_f.renderer.enabled = isVisible;
            if (_orbitDir_b != null)
                _orbitDir_b.renderer.enabled = isVisible;
        }
    }

    /// <summary>
    /// Setting the total also refills the mineable pool to that total.
    /// </summary>
    public void SetTotalPlanetMateria(int materiaAmount)
    {
        TotalPlanetMaterial = materiaAmount;
        MaterialPool = TotalPlanetMaterial;
    }

    public int GetTotalPlanetMaterial()
    {
        return TotalPlanetMaterial;
    }

    public int GetCurrentMaterialPool()
    {
        return MaterialPool;
    }

    /// <summary>
    /// Returns how much can be taken, capped at what is left. It takes that amount out of the pool
    /// only when _mineMaterials is true, so false gives a dry-run figure. Example: pool 50 and
    /// request 80 returns 50 and empties the pool; pool 50 and request 20 returns 20 and leaves 30.
    /// </summary>
    public int MineResources(int amountToMine, bool _mineMaterials)
    {
        // A request equal to the pool also takes this branch; it returns the whole pool and sets
        // it to 0.
        if (MaterialPool - amountToMine <= 0)
        {
            amountToMine = MaterialPool;
            if (_mineMaterials)
            {
                MaterialPool = 0;
            }
        }
        else
        {
            if (_mineMaterials)
            {
                MaterialPool -= amountToMine;
            }
        }

        return amountToMine;
    }

    /// <summary>
    /// Adds the energy yield of every finished, non-ruined building that is powered; cities count
    /// even when not powered. Energy costs are not taken off here.
    /// </summary>
    public int GetEnergyProduction()
    {
        //Collect all energy producers.
        int energyProduced = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            // Buildings under construction and ruins never yield, whatever their power state.
            if (m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.UNDER_CONSTRUCTION &&
                m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.RUINS)
            {
                if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() || m_buildings[i].GetComponent<BuildingCityScript>())
                {
                    energyProduced += m_buildings[i].GetComponent<BaseBuilding>().Energy_yield_turn;
                }
            }
        }
        return energyProduced;
    }

    /// <summary>
    /// Builds the energy breakdown shown per turn. The list starts with the owner's base production
    /// and the city total, then adds one signed entry per building name for powered non-city
    /// buildings. The planet must have an owner, or the first line throws.
    /// </summary>
    public List<ValueHolder> GetEnergyProductionList()
    {
        m_energyPerTurn.Clear();
        // Reads the owner, so this method needs a colonised planet.
        m_energyPerTurn.Add(new ValueHolder("Base Energy", m_planetOwner.GetPlayerBaseProduction()));

        int _totalCityEnergy = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BuildingCityScript>())
            {
                _totalCityEnergy += m_buildings[i].GetComponent<BaseBuilding>().Energy_yield_turn;
            }
        }

        m_energyPerTurn.Add(new ValueHolder("Citie", _totalCityEnergy));

        //Collect all energy producers.
        bool _noDuplicates = true;
        // Index of the matching entry found in the inner loop; it is used only when _noDuplicates
        // is false.
        int _holderCounter = 0;
        for (int i = 0; i < m_buildings.Count; i++)
        {
            // Here, unlike GetEnergyProduction, construction sites and ruins are not filtered out;
            // only power state and the city check decide.
            if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() && !m_buildings[i].GetComponent<BuildingCityScript>()) // Excludes cities
            {
                _noDuplicates = true;

                // Buildings are grouped by GameObject name, and the first entry with that name
                // gets all later amounts. The fixed labels above are compared too, since they sit
                // in the same list.
                for (int j = 0; j < m_energyPerTurn.Count; j++)
                {
                    if (m_buildings[i].GetComponent<BaseBuilding>().name == m_energyPerTurn[j].name)
                    {
                        _holderCounter = j;
                        _noDuplicates = false;
                        break;
                    }
                }

                // On a name's first appearance, a positive yield and a positive cost each add
                // their own entry, so one building can add two lines. Later buildings with that
                // name add to or subtract from the first matching line.
                if (m_buildings[i].GetComponent<BaseBuilding>().Energy_yield_turn > 0)
                {
                    if (_noDuplicates)
                    {
                        m_energyPerTurn.Add(new ValueHolder(m_buildings[i].GetComponent<BaseBuilding>().name, m_buildings[i].GetComponent<BaseBuilding>().Energy_yield_turn));
                    }
                    else
                    {
                        m_energyPerTurn[_holderCounter].value += m_buildings[i].GetComponent<BaseBuilding>().Energy_yield_turn;
                    }
                }

                if (m_buildings[i].GetComponent<BaseBuilding>().Energy_cost_turn > 0)
                {
                    if (_noDuplicates)
                    {
                        m_energyPerTurn.Add(new ValueHolder(m_buildings[i].GetComponent<BaseBuilding>().name, -m_buildings[i].GetComponent<BaseBuilding>().Energy_cost_turn));
                    }
                    else
                    {
                        m_energyPerTurn[_holderCounter].value -= m_buildings[i].GetComponent<BaseBuilding>().Energy_cost_turn;
                    }
                }
            }
        }
        return m_energyPerTurn;
    }

    /// <summary>
    /// Adds the material yield of finished, non-ruined buildings that are powered or are cities. It
    /// then caps the total with MineResources, which also takes it out of the pool when
    /// _mineMaterials is true.
    /// </summary>
    public int GetMaterialProduction(bool _mineMaterials)
    {
        int materialProduce = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.UNDER_CONSTRUCTION &&
                m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.RUINS)
            {
                if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() || m_buildings[i].GetComponent<BuildingCityScript>())
                {
                    materialProduce += m_buildings[i].GetComponent<BaseBuilding>().Material_yield_turn;
                }
            }
        }

        // Example: a yield of 30 with 10 left in the pool returns 10, and empties the pool only if
        // _mineMaterials is true.
        int _materialMined = MineResources(materialProduce, _mineMaterials);

        return _materialMined;
    }

    /// <summary>
    /// Material version of GetEnergyProductionList, with the same name grouping and signed entries,
    /// but with no base-production line and no need for an owner.
    /// </summary>
    public List<ValueHolder> GetMaterialProductionList()
    {
        m_materialPerTurn.Clear();

        bool _noDuplicates = true;
        int _holderCounter = 0;

        int _totalCityProduction = 0;
        //Add city materia first
        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BuildingCityScript>())
            {
                _totalCityProduction += m_buildings[i].GetComponent<BaseBuilding>().Material_yield_turn;
            }
        }
        // The city total is always the first entry, even when it is 0.
        m_materialPerTurn.Add(new ValueHolder("Cities", _totalCityProduction));

        //Gather rest of the buildings that use materia
        for (int i = 0; i < m_buildings.Count; i++)
        {
            // Like the energy list, this ignores construction state and relies only on power and
            // the city check.
            if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() && !m_buildings[i].GetComponent<BuildingCityScript>())
            {
                _noDuplicates = true;

                for (int j = 0; j < m_materialPerTurn.Count; j++)
                {
                    if (m_buildings[i].GetComponent<BaseBuilding>().name == m_materialPerTurn[j].name)
                    {
                        _holderCounter = j;
                        _noDuplicates = false;
                        break;
                    }
                }

                if (m_buildings[i].GetComponent<BaseBuilding>().Material_yield_turn > 0)
                {
                    if (_noDuplicates)
                    {
                        m_materialPerTurn.Add(new ValueHolder(m_buildings[i].GetComponent<BaseBuilding>().name, m_buildings[i].GetComponent<BaseBuilding>().Material_yield_turn));
                    }
                    else
                    {
                        m_materialPerTurn[_holderCounter].value += m_buildings[i].GetComponent<BaseBuilding>().Material_yield_turn;
                    }
                }

                if (m_buildings[i].GetComponent<BaseBuilding>().Material_cost_turn > 0)
                {
                    if (_noDuplicates)
                    {
                        m_materialPerTurn.Add(new ValueHolder(m_buildings[i].GetComponent<BaseBuilding>().name, -m_buildings[i].GetComponent<BaseBuilding>().Material_cost_turn));
                    }
                    else
                    {
                        m_materialPerTurn[_holderCounter].value -= m_buildings[i].GetComponent<BaseBuilding>().Material_cost_turn;
                    }
                }
            }
        }
        return m_materialPerTurn;
    }

    /// <summary>
    /// Adds the three extraction fields of every building in the list, whatever its power or
    /// construction state. Cities are read through BuildingCityScript and all others through
    /// BaseBuilding.
    /// </summary>
    public int GetPlanetMaterialDrain()
    {
        int materialDrain = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BuildingCityScript>())
            {
                materialDrain += m_buildings[i].GetComponent<BuildingCityScript>().Material_extract_type1_turn;
                materialDrain += m_buildings[i].GetComponent<BuildingCityScript>().Material_extract_type2_turn;
                materialDrain += m_buildings[i].GetComponent<BuildingCityScript>().Material_extract_type3_turn;
            }
            else
            {
                materialDrain += m_buildings[i].GetComponent<BaseBuilding>().Material_extract_type1_turn;
                materialDrain += m_buildings[i].GetComponent<BaseBuilding>().Material_extract_type2_turn;
                materialDrain += m_buildings[i].GetComponent<BaseBuilding>().Material_extract_type3_turn;
            }
        }

        return materialDrain;
    }

    /// <summary>
    /// Only cities produce science: each adds its per-turn science yield and its base science.
    /// Other buildings add nothing.
    /// </summary>
    public int GetScienceProduction()
    {
        int scienceProduction = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BuildingCityScript>())
            {
                scienceProduction += m_buildings[i].GetComponent<BuildingCityScript>().Science_yield_turn;
                scienceProduction += m_buildings[i].GetComponent<BuildingCityScript>().Base_science;
            }
        }

        return scienceProduction;
    }

    /// <summary>
    /// Same filter as energy: finished, non-ruined buildings that are powered or are cities add
    /// their intel yield.
    /// </summary>
    public int GetIntelligenceProduction()
    {
        int intelProduction = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.UNDER_CONSTRUCTION &&
                m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.RUINS)
            {
                if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() || m_buildings[i].GetComponent<BuildingCityScript>())
                {
                    intelProduction += m_buildings[i].GetComponent<BaseBuilding>().Intel_yield_turn;
                }
            }
        }
        return intelProduction;
    }
    /// <summary>
    /// Same filter again, adding each qualifying building's counter-intel yield.
    /// </summary>
    public int GetCounterIntelligenceProduction()
    {
        int counterintelProduction = 0;

        for (int i = 0; i < m_buildings.Count; i++)
        {
            if (m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.UNDER_CONSTRUCTION &&
                m_buildings[i].GetComponent<BaseBuilding>().BuildingType != BuildingType.RUINS)
            {
                if (m_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered() || m_buildings[i].GetComponent<BuildingCityScript>())
                {
                    counterintelProduction += m_buildings[i].GetComponent<BaseBuilding>().Counterintel_yield_turn;
                }
            }
        }
        return counterintelProduction;
    }


    /// <summary>
    /// For each building with a weapon that has a target, sends the shot to the network and then
    /// clears targeting, payment and trajectory, in that order, so the shot is sent before its data
    /// is cleared. It also clears intercepted projectile ids on defence systems and removes damage
    /// smoke from every building. Null entries are skipped.
    /// </summary>
    public virtual void ProcessEndOfturn()
    {
        foreach (GameObject building in m_buildings)
        {
            if (building != null)
            {
                // Just chck for targetings
                BuildingWeaponSystemScript bws = building.GetComponent<BuildingWeaponSystemScript>();
                if (bws != null)
                {
                    if (bws.GetTargeting())
                    {
                        bws.SendShootingInfoToNetwork();
                        bws.SetTargeting(false);
                        bws.SetPaid(false);
                        bws.ClearTargetingTrajectory();
                    }
                }

                //Clean previous turns new things
                BuildingDefenceSystemScript bds = building.GetComponent<BuildingDefenceSystemScript>();
                if (bds != null)
                {
                    bds.ClearInterceptedProjectileIDs();
                }

                BaseBuilding b = building.GetComponent<BaseBuilding>();
                if (b != null)
                {
                    b.RemoveDamageSmokeEffect();
                }
            }
        }
    }

    /// <summary>
    /// Picks a random mass between the limits in thousand-unit steps, using 100 evenly spaced
    /// levels. Example: 2 and 5 become 2000 and 5000, the step is 3000 / 100 = 30, and
    /// Random.Range(0, 100) gives 0 to 99, so mass runs from 2000 to 4970.
    /// </summary>
    public void SetPlanetMass(int _minMass, int _maxMass)
    {
        _minMass *= 1000;
        _maxMass *= 1000;

        // Integer division drops any remainder of the range before multiplying, and the maximum
        // itself is never reached.
        PlanetMass = _minMass + (((_maxMass - _minMass) / 100) * Random.Range(0, 100));
    }

    /// <summary>
    /// Returns the signed distance from the scaled sphere collider's surface, so points inside the
    /// planet give a negative value. It returns 0 when there is no SphereCollider, and then a point
    /// on the surface and a body without a collider look the same.
    /// </summary>
    public float DistanceFromSurface(Vector3 point)
    {
        float distance = 0.0f;

        SphereCollider planetCollider = this.gameObject.GetComponent<SphereCollider>();
        if (planetCollider != null)
        {
            Vector3 direction = point - gameObject.transform.position;
            float radius = planetCollider.radius * gameObject.transform.lossyScale.x;
            float gap = direction.magnitude;
            // Example: a collider radius of 1, scale 5 and a point 8 units from the centre give 3.
            distance = gap - radius;
        }
        return distance;
    }

    /// <summary>
    /// Generates route from point on celestial body to other point also on celestial body. Distance is relative to planet surface.
    /// </summary>
    /// <param name="startingPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="heightFromSurface"></param>
    public List<Vector3> GenerateRouteBetweenPoints(Vector3 startingPoint, Vector3 endPoint, float heightFromSurface)
    {
        // Builds a path over the planet. Both ends are snapped onto the surface at Radius, and the
        // straight chord between them is walked in 0.3-unit steps, each step pushed out to Radius
        // plus the height. The ends stay on the surface while the middle points sit at the given
        // height. Needs InitCelestialBody to have set Radius.
        Vector3 beginAndCenter = gameObject.transform.position;

        // Correct points in case points are not on the surface.
        Vector3 alignStart = Vector3.Normalize(startingPoint - beginAndCenter);
        // Moves the start point along its direction from the centre onto the sphere of radius
        // Radius, so input points above or below the surface still work.
        startingPoint = beginAndCenter + alignStart * Radius;

        Vector3 alignEnd = Vector3.Normalize(endPoint - beginAndCenter);
        endPoint = beginAndCenter + alignEnd * Radius;

        // The walk goes along the straight chord, and only the points it records are lifted back
        // out to the curved surface.
        Vector3 increment = Vector3.Normalize(endPoint - startingPoint);
        float step = 0.3f; // Increment amount each iteration
        float maxDistance = Vector3.Distance(startingPoint, endPoint);

        List<Vector3> facingPoints = new List<Vector3>();
        facingPoints.Add(startingPoint);
        // Starts one step along the chord. The do-while below records at least one middle point,
        // even when the two ends are close together.
        Vector3 current = startingPoint + (increment * step);

        // Generate each new point in same direction until crossed end point and increment 
        do
        {
            // Each chord point is pushed out along its direction from the centre to Radius plus
            // heightFromSurface, which bends the straight walk into an arc.
            Vector3 alignN = Vector3.Normalize(current - beginAndCenter);
            Vector3 newPoint = beginAndCenter + ((alignN * Radius) + (alignN * heightFromSurface));
            facingPoints.Add(newPoint);
            current += (increment * step);
        }
        while ((Vector3.Distance(current, endPoint) >= step) && (Vector3.Distance(current, endPoint) <= maxDistance));

        // Add point closer to end point
        float lastDist = Vector3.Distance(facingPoints[facingPoints.Count - 1], endPoint);
        // The last recorded point is raised above the surface while endPoint is on it, so the gap
        // is closed with straight steps of one fifth of the remaining distance. Example: a gap of
        // 1.0 gives steps of 0.2, adding points about 0.8, 0.6, 0.4 and 0.2 away before endPoint
        // itself.
        lastDist /= 5.0f;

        // These points head straight at the surface end point without being pushed out again, so
        // the path drops from route height down to the surface.
        while (Vector3.Distance(facingPoints[facingPoints.Count - 1], endPoint) > lastDist)
        {
            facingPoints.Add(facingPoints[facingPoints.Count - 1] + Vector3.Normalize(endPoint - facingPoints[facingPoints.Count - 1]) * lastDist);
        }

        facingPoints.Add(endPoint);

        return facingPoints;
    }


    /// <summary>
    /// Swaps the live orbit speed with the stored one and logs the result. Starting from speed 10,
    /// the first call stops the orbit and stores 10, and the second call brings 10 back.
    /// </summary>
    public void ToggleDebugPlanetMovement()
    {
        float newPlanetSpeed = OrbitingSpeed;

        OrbitingSpeed = debugOrbitSpeed;

        debugOrbitSpeed = newPlanetSpeed;
        Debug.Log("DEBUG, planet orbit speed set to: " + OrbitingSpeed);
    }
}
