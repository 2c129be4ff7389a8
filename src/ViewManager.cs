/*
 * Chooses which camera preset and GUI scene are active, and drives building placement and
 * selection on the player's planet. MoveToState runs explicit transitions that move the camera and
 * call CameraChangeView, the only place where m_currentGameView changes and the GUI is told.
 * ViewManagerUpdate runs each frame: it switches views from camera distance about once a second,
 * handles select, place and cancel input in planet views, refreshes overview planet highlighting
 * every 0.2 s, and positions and colours the building being placed. InitViewManager must run
 * first, because all of these use the camera and GUI references it fills in.
 */
using UnityEngine;
using Interplanetary;

public class ViewManager
{
    // Changes the state of the camera.
    // A view in this case is a preset for the camera
    public enum GameView
    {
        ActionView, BuildView, ColonyView, IntelligenceView,
        OptionsView, OverView, TargetingView, TechTreeView,
        WaitingRemotePlayersView, PlayerOverView, OfflineView
    }

    // Save current state for cheaper comparisons
    private GameView m_currentGameView = GameView.ActionView;

    // Making sure camera distance is not checked too often
    private float m_cameraDistanceCheckCounter;
    /// <summary>
    /// Seconds between distance checks in CheckCameraTarget; the counter only accumulates
    /// Time.deltaTime while a distance-driven view is active.
    /// </summary>
    private float m_cameraDistanceCheckInterval = 1.0f;

    // Active planet that might be clicked
    private GameObject m_currentPlacementBuilding;

    //used for placing buildings on planets, controled in placebuilding
    //and getraycastonbuilding
    private RaycastHit m_buildingRayHit;

    //Object to controll GUI state
    private GameCameraScript m_gameCamera;
    private GUI_Manager m_guiManager;

    //For managing currently selected buildings
    private GameObject m_selectedBuilding;

    private Interplanetary.BuildingBuilder m_buildingBuilder;

    /// <summary>
    /// Set by BuildModeUpdate from the placement texture and required to be true by PlaceBuilding;
    /// it keeps its last value while the preview building is colliding.
    /// </summary>
    private bool m_isValidBuildingPlacement = true; // represents whether or not the building color has been set
    /// <summary>
    /// Index into the non-active player planets list, cycled by repeated IntelligenceView
    /// transitions.
    /// </summary>
    private int m_intelPlanetCounter;
    /// <summary>
    /// Fetched lazily in BuildModeUpdate and cleared on every view transition, so after a switch it
    /// is read again from the current player's planet.
    /// </summary>
    private Texture2D m_placementTexture;
    private PlayerData m_currentPlayer;
    private PlayerData m_intelViewPlayer;
    /// <summary>
    /// Set by ForceIntelViewPlayerChange so the next IntelligenceView transition keeps the forced
    /// player instead of picking the owner of the cycled planet; that transition clears it again.
    /// </summary>
    private bool m_skipIntelPlayerChange;

    bool m_isToolTipTriggered;

    // Adding a raycast on mouse over every x second
    private float m_raycastTimer;
    private float m_rayCastTimerLimit = 0.2f;
    private GameObject m_lastPlanetHighlighted;

    /// <summary>
    /// Range passed to GetClosestPlanetInRange together with the cursor's distance from the sun.
    /// </summary>
    private float m_planetRangeTrigger = 100.0f;

    // for screen/plane raycast
    private float m_planetTriggerDistance;
    /// <summary>
    /// The y = 0 plane through the origin; the mouse ray is intersected with it to get a point in
    /// the solar system's plane.
    /// </summary>
    private Plane zeroPlane = new Plane(-Vector3.up, new Vector3(0f, 0f, 0f));

    private float m_targetingTriggerDistance = 6000.0f; // same as in game camera
    /// <summary>
    /// Set when TargetingView is entered through MoveToState; while it is true, CheckCameraTarget
    /// makes no automatic view changes until ReleaseTargetingLock is called.
    /// </summary>
    private bool m_TargetingViewLock;

    public ViewManager()
    {
    }

    public void InitViewManager(Interplanetary.BuildingBuilder builder)
    {
        m_gameCamera = Camera.main.GetComponent<GameCameraScript>();
        m_guiManager = GUI_Manager.GetInstance();
        m_buildingRayHit = new RaycastHit();
        m_buildingBuilder = builder;
        // Distance below which the camera counts as being at a planet; for example, an orbit
        // distance of 100 gives 150, so the overview band runs from 150 to 6000.
        m_planetTriggerDistance = Camera.main.GetComponent<GameCameraScript>().GetCameraOrbitDistance() + 50.0f;
    }

    public void MoveToState(GameView newView)
    {
        ActivateViewTransition(newView);
    }

    public void ReleaseTargetingLock()
    {
        m_TargetingViewLock = false;
    }


    public PlayerData GetIntelViewPlayer()
    {
        return m_intelViewPlayer;
    }

    public void ForceIntelViewPlayerChange(PlayerData _intelPlayer)
    {
        m_intelViewPlayer = _intelPlayer;
        m_skipIntelPlayerChange = true;
    }

    /// <summary>
    /// Each view has its own if block. ColonyView and OfflineView have none and OptionsView's is
    /// empty, so requesting them only clears the placement texture.
    /// </summary>
    private void ActivateViewTransition(GameView newView)
    {
        if (m_placementTexture != null)
        {
            m_placementTexture = null;
        }

        if (newView == GameView.ActionView)
        {
            CameraChangeView(GameView.ActionView);
        }
        if (newView == GameView.BuildView)
        {
            if (m_currentPlayer != null)
            {
                m_gameCamera.GetComponent<GameCameraScript>().MoveCameraStraightToTarget(m_currentPlayer.GetPlayerPlanet().transform.position);
            }

            CameraChangeView(GameView.BuildView);
        }
        if (newView == GameView.IntelligenceView)
        {
            if (!m_skipIntelPlayerChange)
            {
                m_intelViewPlayer = null;
            }

            // Repeating the transition while already in IntelligenceView cycles through the
            // planets: with three planets the counter goes 0, 1, 2, 0.
            if (m_currentGameView == GameView.IntelligenceView)
            {
                if (m_intelPlanetCounter < (GameManager.GetCurrentGameManager.GetNonActivePlayerPlanets().Count - 1))
                {
                    m_intelPlanetCounter++;
                }
                else
                {
                    m_intelPlanetCounter = 0;
                }
            }

            // With no non-active player planets there is nothing to view; a counter beyond a
            // shrunk list wraps to 0.
            if (GameManager.GetCurrentGameManager.GetNonActivePlayerPlanets().Count == 0)
            {
                m_skipIntelPlayerChange = false;
                return;
            }
            if (m_intelPlanetCounter >= GameManager.GetCurrentGameManager.GetNonActivePlayerPlanets().Count)
            {
                m_intelPlanetCounter = 0;
            }
            Vector3 _newCameraTarget = GameManager.GetCurrentGameManager.GetNonActivePlayerPlanets()[m_intelPlanetCounter].transform.position;

            // A player forced through ForceIntelViewPlayerChange survives here; otherwise the
            // player was reset to null above and becomes this planet's owner.
            if (m_intelViewPlayer == null)
            {
                m_intelViewPlayer = GameManager.GetCurrentGameManager.GetNonActivePlayerPlanets()[m_intelPlanetCounter].GetComponent<CelestialBody>().GetSetPlanetOwner;
            }

            m_gameCamera.GetComponent<GameCameraScript>().MoveCameraStraightToTarget(_newCameraTarget);
            CameraChangeView(GameView.IntelligenceView);

            m_skipIntelPlayerChange = false;
        }
        if (newView == GameView.OptionsView)
        {
        }
        if (newView == GameView.TargetingView)
        {
            // Centres on the origin at the full targeting distance of 6000; OverView and
            // PlayerOverView below use half of it, 3000.
            m_gameCamera.GetComponent<GameCameraScript>().MoveCameraToTarget(Vector3.zero, 75.0f, m_targetingTriggerDistance);
            CameraChangeView(GameView.TargetingView);
            m_TargetingViewLock = true;
        }
        if (newView == GameView.TechTreeView)
        {
            if (m_currentGameView != GameView.TechTreeView)
            {
                CameraChangeView(newView);
            }
            else // open tech view while in techview makes the view go back to overview
            {
                // Works as a toggle: a second TechTreeView request goes to OverView instead.
                // newView is still TechTreeView afterwards, so the OverView block below does not
                // run a second time.
                ActivateViewTransition(GameView.OverView);
            }
        }
        if (newView == GameView.OverView)
        {
            m_gameCamera.GetComponent<GameCameraScript>().MoveCameraToTarget(Vector3.zero, 25.0f, m_targetingTriggerDistance / 2.0f);
            CameraChangeView(GameView.OverView);
        }
        if (newView == GameView.WaitingRemotePlayersView)
        {
            CameraChangeView(GameView.WaitingRemotePlayersView);
        }
        if (newView == GameView.PlayerOverView)
        {
            Vector3 _playerPlanet = GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().transform.position;

            m_gameCamera.GetComponent<GameCameraScript>().MoveCameraToTarget(_playerPlanet, 25.0f, m_targetingTriggerDistance / 2.0f);
            // Records OverView as the current view, so PlayerOverView is never stored in
            // m_currentGameView.
            CameraChangeView(GameView.OverView);
        }
    }

    /// <summary>
    /// PlaceBuilding relies on the ray hit saved by the previous frame's BuildModeUpdate, because
    /// SelectBuilding only raycasts when nothing is being placed and BuildModeUpdate runs after
    /// input handling.
    /// </summary>
    public void ViewManagerUpdate(PlayerData _currentPlayer)
    {
        // check after changes to current player
        if (m_currentPlayer != _currentPlayer)
        {

            m_currentPlayer = _currentPlayer;
        }


        // Where in the game is the camera moving
        if (m_currentGameView != GameView.WaitingRemotePlayersView)
        {
            CheckCameraTarget();
        }
        // is the player selecting planets by clicking them
        if (m_currentGameView == GameView.BuildView || m_currentGameView == GameView.IntelligenceView ||
            m_currentGameView == GameView.ColonyView)
        {
            // This code checks for selected buildings
            if (Interplanetary.InputManager.CommandPressed(InputCommand.SELECT_BUILDING))
            {
                SelectBuilding();
            }
            // Place the current building if there is none
            if (Interplanetary.InputManager.CommandPressed(InputCommand.PLACE_BUILDING))
            {
                PlaceBuilding();
            }
            // If user want to stop building
            if (Interplanetary.InputManager.CommandPressed(InputCommand.CLEAR_HOVERING_BUILDING))
            {
                ClearCurrentBuildingSelection(true);
            }
        }

        // plannet highlighting and name tag visibility in overview
        CheckRayCastFromMouse();

        //Update for building placement
        BuildModeUpdate();

        // A selection is kept only in BuildView and IntelligenceView; in any other view it is
        // dropped each frame.
        if ((m_selectedBuilding != null) && (m_currentGameView != GameView.BuildView && m_currentGameView != GameView.IntelligenceView))
        {
            Debug.Log("releasing building selection");
            m_selectedBuilding.GetComponent<BaseBuilding>().SetBuildingSelection(false);
            m_selectedBuilding = null;
        }
    }

    /// <summary>
    /// Method for changing gameview according to camera distanc
    /// </summary>
    private void CheckCameraTarget()
    {
        if (!m_TargetingViewLock)
        {
            if (m_currentGameView == GameView.BuildView || m_currentGameView == GameView.IntelligenceView
                || m_currentGameView == GameView.OverView || m_currentGameView == GameView.TargetingView)
            {
                // Runs once the counter passes one second (about every 60 frames at 60 fps), then
                // resets it. Bands, taking a trigger distance of 150 as an example: 6000 or more
                // gives TargetingView; between 150 and 6000 gives OverView; below 150 with a
                // planet under the camera ray gives BuildView or IntelligenceView. A distance of
                // exactly 150 matches none of them and keeps the current view.
                if (m_cameraDistanceCheckCounter > m_cameraDistanceCheckInterval)
                {
                    m_cameraDistanceCheckCounter = 0;

                    // TargetingView
                    if (m_gameCamera.GetCameraDistance() >= m_targetingTriggerDistance && m_currentGameView != GameView.TargetingView)
                    {
                        CameraChangeView(GameView.TargetingView);
                    }

                    // OverView
                    if (m_gameCamera.GetCameraDistance() > m_planetTriggerDistance && m_gameCamera.GetCameraDistance() < m_targetingTriggerDistance && m_currentGameView != GameView.OverView)
                    {
                        CameraChangeView(GameView.OverView);
                    }

                    // BuildView
                    // IntelligenceView
                    if (m_gameCamera.GetCameraDistance() < m_planetTriggerDistance && m_gameCamera.GetRayCastTargetPlanet() != null)
                    {
                        GameObject _cameraTarget = m_gameCamera.GetRayCastTargetPlanet();

                        if (_cameraTarget.GetComponent<PlayerPlanetScript>() != null)
                        {
                            // Compares the target planet's owner with the current player by home
                            // planet ID: the player's own planet leads to BuildView, and any other
                            // owner leads to IntelligenceView.
                            if (_cameraTarget.GetComponent<PlayerPlanetScript>().GetSetPlanetOwner.GetPlayerHomePlanetID() == m_currentPlayer.GetPlayerHomePlanetID() && m_currentGameView != GameView.BuildView)
                            {
                                CameraChangeView(GameView.BuildView);
                            }
                            if (_cameraTarget.GetComponent<PlayerPlanetScript>().GetSetPlanetOwner.GetPlayerHomePlanetID() != m_currentPlayer.GetPlayerHomePlanetID() && m_currentGameView != GameView.IntelligenceView)
                            {
                                // find playerdata for this planet and pass it to gui_manager
                                if (m_intelViewPlayer == null || m_intelViewPlayer.GetPlayerHomePlanetID() != _cameraTarget.GetComponent<PlayerPlanetScript>().GetSetPlanetOwner.GetPlayerHomePlanetID())
                                {
                                    // Replaced only when the planet belongs to a different player
                                    // than the one already shown.
                                    m_intelViewPlayer = _cameraTarget.GetComponent<PlayerPlanetScript>().GetSetPlanetOwner;
                                }
                                CameraChangeView(GameView.IntelligenceView);
                            }
                        }
                    }
                }
                // The counter grows only while one of the four distance-driven views is active and
                // the targeting lock is off.
                m_cameraDistanceCheckCounter += 1.0f * Time.deltaTime;
            }
        }
    }

    // Called in the view update, passes changes to the gui
    private void CameraChangeView(GameView newView)
    {
        // IntelligenceView passes even when it is unchanged, so the GUI refreshes for a new intel
        // player or planet; any other repeated view is ignored.
        if (newView != m_currentGameView || newView == GameView.IntelligenceView)
        {
            if (m_currentGameView == GameView.BuildView)
            {
                // Leaving BuildView destroys the preview building and unlinks it from the power
                // grid.
                ClearCurrentBuildingSelection(true);
            }

            m_guiManager.ChangeGameScene(newView);

            if (newView == GameView.BuildView)
            {
                // BuildModeUpdate reads RaycastHit.textureCoord, which Unity fills only for mesh
                // colliders, so BuildView needs them; leaving BuildView switches back to sphere
                // colliders.
                GameManager.GetCurrentGameManager.SwitchValidPlanetsToMeshColliders();
            }

            if (m_currentGameView == GameView.BuildView && newView != GameView.BuildView)
            {
                GameManager.GetCurrentGameManager.SwitchValidPlanetsToSphereColliders();
            }

            // Assigned last because the checks above compare against the view being left.
            m_currentGameView = newView;
        }
    }

    /// <summary>
    /// In BuildView, moves the preview building to follow the mouse each frame and colours it by
    /// whether the pixel under the cursor on the planet's placement texture allows building there.
    /// </summary>
    private void BuildModeUpdate()
    {
        if (m_currentGameView == GameView.BuildView && m_currentPlacementBuilding != null)
        {
            //Positions the current building according to the 
            m_currentPlacementBuilding.GetComponent<BaseBuilding>().UpdateBuilding();
            if (m_placementTexture == null)
            {
                m_placementTexture = (Texture2D)m_currentPlayer.GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildingPlacementTexture();
            }

            //Sets the position and rotation.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The planet raycast uses layers 9 and 17 within 200 units; unlike
            // GetRaycastOnBuilding, it leaves out layer 10.
            int layerMask = (1 << 9) | (1 << 17);
            if (Physics.Raycast(ray, out m_buildingRayHit, 200.0f, layerMask))
            {
                if (m_buildingRayHit.transform.gameObject.GetComponent<PlayerPlanetScript>() != null)
                {
                    // UV to pixel: a UV of (0.25, 0.5) on a 512 by 256 texture reads pixel (128,
                    // 128).
                    Vector2 pixelUV = m_buildingRayHit.textureCoord;
                    Color placementTexturePixel = m_placementTexture.GetPixel((int)(pixelUV.x * m_placementTexture.width),
                                                                              (int)(pixelUV.y * m_placementTexture.height));

                    
                    // do not try to set the color; no need if it does collide anyway
                    if (!m_currentPlacementBuilding.GetComponent<BaseBuilding>().IsColliding())
                    {
                        // check valid build placement before allowing color change
                        if (m_currentPlacementBuilding.GetComponent<BaseBuilding>().BuildingType == BuildingType.MINE_WATER ||
                            (m_currentPlacementBuilding.GetComponent<BaseBuilding>().BuildingType == BuildingType.UNDER_CONSTRUCTION && 
                            m_currentPlacementBuilding.GetComponent<BuildingUnderConstScript>().GetActualBuildingType() == BuildingType.MINE_WATER))
                        {                            
                            // Water mines, including one still under construction, need a blue
                            // component above zero; every other building type needs red above
                            // zero.
                            if(placementTexturePixel.b > 0) //only rgb needed, alpha 0 is expected when on land
                            {
                                m_isValidBuildingPlacement = true;
                            }
                            else
                            {
                                m_isValidBuildingPlacement = false;
                            }
                        }
                        else
                        {
                            if (placementTexturePixel.r > 0) //only rgb needed, alpha 0 is expected when on land
                            {
                                m_isValidBuildingPlacement = true;
                            }
                            else
                            {
                                m_isValidBuildingPlacement = false;
                            }
                        }

                        // update color only when hover over planet changes
                        if (m_isValidBuildingPlacement)
                        {
                            m_currentPlacementBuilding.GetComponent<BaseBuilding>().SetBuildingColor(m_currentPlacementBuilding.GetComponent<BaseBuilding>().BuildingColor);
                        }
                        else
                        {
                            m_currentPlacementBuilding.GetComponent<BaseBuilding>().SetBuildingColor(m_currentPlacementBuilding.GetComponent<BaseBuilding>().InvalidPlacementColor);
                        }
                    }

                    // LookAt points forward at the planet centre; the 180 degree turn about local
                    // x then flips forward to face away from the centre, which the offset below
                    // relies on.
                    m_currentPlacementBuilding.transform.position = m_buildingRayHit.point;
                    m_currentPlacementBuilding.transform.LookAt(m_buildingRayHit.transform.gameObject.transform.position);
                    m_currentPlacementBuilding.transform.Rotate(new Vector3(1, 0, 0), 180.0f); // face the correct direction towards planet

                    m_currentPlacementBuilding.transform.position += m_currentPlacementBuilding.transform.forward * 0.1f; // make its own pivot point not be directly on top of planet
                }
            }
        }
    }
    public GameView GetCurrentGameView()
    {
        return m_currentGameView;
    }

    /* Methods for the building system */
    public void SetCurrentPlacementBuilding(GameObject building)
    {
        // The previous preview is destroyed on replacement without the power grid unlinking that
        // ClearCurrentBuildingSelection performs.
        UnityEngine.Object.Destroy(m_currentPlacementBuilding);
        m_currentPlacementBuilding = null;
        m_currentPlacementBuilding = building;
    }

    /// <summary>
    /// Clears either the preview building or, if there is none, the selected building, never both
    /// in one call. Passing false only forgets the preview and keeps the object alive, as
    /// PlaceBuilding does once the building has been built.
    /// </summary>
    public void ClearCurrentBuildingSelection(bool wasPlacingBuilding)
    {
        if (m_currentPlacementBuilding != null)
        {
            if (wasPlacingBuilding)
            {
                // clear any links to and from the power-grid-system / network
                m_currentPlacementBuilding.GetComponent<BaseBuilding>().RemoveAllPowerGridLinks();
                GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.ClearLinkFromBuilding(m_currentPlacementBuilding);
                UnityEngine.Object.Destroy(m_currentPlacementBuilding);
            }

            m_currentPlacementBuilding = null;
        }
        else if (m_selectedBuilding != null)
        {
            m_selectedBuilding.GetComponent<BaseBuilding>().SetBuildingSelection(false);
            m_selectedBuilding = null;
        }
    }

    public void PlaceBuilding()
    {
        if (m_currentPlacementBuilding != null)
        {
            // Both the collision test and the placement-texture result from BuildModeUpdate must
            // pass.
            if (!m_currentPlacementBuilding.GetComponent<BaseBuilding>().IsColliding() && m_isValidBuildingPlacement)
            {
                // Any exception aborts the build and is logged; later steps, including resource
                // costs, are skipped if an earlier one throws.
                try
                {
                    // m_buildingRayHit comes from the last BuildModeUpdate raycast; a hit without
                    // a CelestialBody throws here and is logged below, and no costs are charged.
                    Interplanetary.Identifier _parentPlanetID = m_buildingRayHit.transform.gameObject.GetComponent<CelestialBody>().PlanetNetworkID;
                    m_buildingBuilder.BuildBuildingOnPlanet(m_currentPlacementBuilding, _parentPlanetID);

                    m_currentPlayer.UsePlayerEnergy(m_currentPlacementBuilding.GetComponent<BaseBuilding>().Energy_cost_build);
                    m_currentPlayer.UsePlayerMaterial(m_currentPlacementBuilding.GetComponent<BaseBuilding>().Material_cost_build);
                    GUI_Manager.GetInstance().GetRecourceSystem().UpdateRecourceUI();

                    m_currentPlacementBuilding.GetComponent<BaseBuilding>().UpdatePowerConnectorIcon();
                    m_currentPlacementBuilding.GetComponent<BaseBuilding>().PlayBuildingPlacementSound();
                    m_currentPlacementBuilding.GetComponent<BaseBuilding>().UpdateBuildingName();

                    ClearCurrentBuildingSelection(false);
                    GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<CelestialBody>().UpdatePlanetPowerIcons(GameManager.GetCurrentGameManager.GetActivePlayer().GetPlayerPlanet().GetComponent<PlayerPlanetScript>().GetBuildinglist());
                    GUI_Manager.GetInstance().GetBuildUI().UpdateBuildingButtons();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                
            }
            else
            {
                Debug.LogWarning("Invalid building placement!");
            }
        }
    }
    
    /// <summary>
    /// Works only when nothing is being placed. Clicking another building moves the selection;
    /// clicking empty space keeps the current selection; clicking the selected building again only
    /// reapplies its selection.
    /// </summary>
    public void SelectBuilding()
    {
        if (m_currentPlacementBuilding == null)
        {
            GameObject _buildingSelected = GetRaycastOnBuilding();
            if (_buildingSelected != null)
            {
                if (_buildingSelected != m_selectedBuilding && m_selectedBuilding != null)
                {
                    m_selectedBuilding.GetComponent<BaseBuilding>().SetBuildingSelection(false);
                    m_selectedBuilding = _buildingSelected;
                    m_selectedBuilding.GetComponent<BaseBuilding>().SetBuildingSelection(true);
                }
                else
                {
                    m_selectedBuilding = _buildingSelected;
                    m_selectedBuilding.GetComponent<BaseBuilding>().SetBuildingSelection(true);
                }
            }
        }
    }

    // Selected Buildign for other features somewhere else
    public GameObject GetRaycastOnBuilding()
    {
        // Layers 9, 10 and 17 within 200 units. The hit is also stored in m_buildingRayHit,
        // overwriting any placement hit.
        int _layerMask = (1 << 10) | (1 << 9) | (1 << 17);
        Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(_ray, out m_buildingRayHit, 200.0f, _layerMask))
        {
            if (m_buildingRayHit.transform.gameObject.GetComponent<BaseBuilding>() != null)
            {
                return m_buildingRayHit.transform.gameObject;
            }
            else
            {
                return null;
            }
        }
        else
            return null;
    }

    /// <summary>
    /// May return null after logging a warning, so callers must check the result.
    /// </summary>
    public GameObject GetSelectedBuilding()
    {
        if (m_selectedBuilding == null)
        {
            Debug.LogWarning("Selected building is NULL!!\nMake sure caller handels NULL returns!");
        }
        return m_selectedBuilding;
    }

    /// <summary>
    /// Shows the tooltip once per hover and only re-arms after a call with hover set to false. With
    /// hover true, the raycast must hit a building, because its type is read directly.
    /// </summary>
    private void mouseOverBuilding(bool hover)
    {
        if (hover)
        {
            if (!m_isToolTipTriggered)
            {
                GUI_Manager.GetInstance().GetPopSystem().MouseOverTrigger("This is a " + GetRaycastOnBuilding().GetComponent<BaseBuilding>().BuildingType.ToString());
                m_isToolTipTriggered = true;
            }

        }
        else
        {

            GUI_Manager.GetInstance().GetPopSystem().CleanUp();
            m_isToolTipTriggered = false;
        }
    }

    //checks for raycast on solarsystem to highlight planets when overview is active
    public void CheckRayCastFromMouse()
    {
        // Runs every 0.2 s of accumulated frame time in any view, and the timer is reset after
        // each check.
        if (m_raycastTimer > m_rayCastTimerLimit)
        {

            if (m_currentGameView == GameView.OverView || m_currentGameView == GameView.TargetingView)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                float enter = 0.0f;
                // Stays 0 when the mouse ray misses the plane, so the lookup is then made with a
                // distance of zero from the sun.
                float planetClosenessEval = 0.0f;

                // System
                if (zeroPlane.Raycast(ray, out enter)) // screen space raycast
                {
                    //Get the point that is clicked
                    planetClosenessEval = Vector3.Distance(GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetSun().transform.position, ray.origin + ray.direction * enter);
                }
                // Example: a plane hit at (300, 0, 400) with the sun at the origin gives 500,
                // which is passed with a range of 100. The earlier highlight is cleared first and
                // the returned planet is then highlighted, even when it is the same planet.
                if (GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetClosestPlanetInRange(planetClosenessEval, m_planetRangeTrigger) != null)
                {
                    //Check if an object is highlighted
                    if (m_lastPlanetHighlighted != null)
                    {
                        //If it is not the planet that is about to be highlighted reset it
                        m_lastPlanetHighlighted.GetComponent<CelestialBody>().m_isHighlighted = false;
                        if (m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>() != null)
                        {
                            m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>().PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().SetVisibility(false);
                        }
                    }

                    m_lastPlanetHighlighted = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetClosestPlanetInRange(planetClosenessEval, m_planetRangeTrigger);
                    m_lastPlanetHighlighted.GetComponent<CelestialBody>().m_isHighlighted = true;
                    if (m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>() != null)
                    {
                        m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>().PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().SetVisibility(true);
                    }
                }
                else if (m_lastPlanetHighlighted != null)
                {
                    // The last highlighted planet is unhighlighted but still kept in the field, so
                    // this repeats on every check until another planet is highlighted.
                    m_lastPlanetHighlighted.GetComponent<CelestialBody>().m_isHighlighted = false;
                    if (m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>() != null)
                    {
                        m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>().PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().SetVisibility(false);
                    }
                }
            }
            else if (m_lastPlanetHighlighted != null)
            {
                // Leaving the overview views also clears any highlight and owner name tag.
                m_lastPlanetHighlighted.GetComponent<CelestialBody>().m_isHighlighted = false;
                if (m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>() != null)
                {
                    m_lastPlanetHighlighted.GetComponent<PlayerPlanetScript>().PlayerNameTextPrefab.GetComponent<PlanetOwnerNameScript>().SetVisibility(false);
                }
            }

            m_raycastTimer = 0.0f;
        }
        else
        {
            m_raycastTimer += 1.0f * Time.deltaTime;
        }
    }
}
