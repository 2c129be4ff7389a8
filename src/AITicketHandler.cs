/*
 * Carries out AI tickets against the game world. Build tickets pick a spot near a powered
 * building, or anywhere for a power plant. Each spot is raycast onto the planet's placement
 * texture and checked for spacing before the building is built and linked into the power grid.
 * Powergrid tickets link a building to the first nearby power producer. Shoot tickets are solved
 * by stepping bullets through the solar simulator's gravity and sweeping angle and power until a
 * shot lands on the target planet, spending the caller's energy for each success. The simulator's
 * planets move during simulation and are reset with MovePlanetsToOriginalPosition. Missile tickets
 * wait in m_missileTickets across calls until they are aimed or fail.
 */
using System;
using System.Collections.Generic;
using Interplanetary;
using UnityEngine;

public class AITicketHandler{
    private AICore m_AIPlayer;
    /// <summary>
    /// Persists between calls; missile tickets stay here until ShootWithWeapons removes them as
    /// aimed or failed.
    /// </summary>
    private List<TicketShoot> m_missileTickets;

    public AITicketHandler(AICore _player){
        m_AIPlayer = _player;
        m_missileTickets = new List<TicketShoot>();
    }

    public void HandleTicket(TicketBuild _ticket){
        // The planet uses a mesh collider while placement raycasts read texture coordinates, and
        // is switched back to a sphere collider at the end of this method.
        GameManager.GetCurrentGameManager.SwitchPlanetToMeshCollider(m_AIPlayer.GetPlanet());

        bool nothingToConnect = false;
        // Defence buildings must attach to a powered city that has no defence of the same type
        // yet; without such a city the ticket fails at once.
        if (_ticket.GetBuildingType() == BuildingType.DEFENCE_KINETIC || _ticket.GetBuildingType() == BuildingType.DEFENCE_FORCE_FIELD){
            _ticket.SetBuildingToConnect(FindPoweredCity(m_AIPlayer.GetBuildingList(), _ticket.GetBuildingType()));
            if (_ticket.GetBuildingToConnect() == null){
                nothingToConnect = true;
                _ticket.SetBuildingFailed(true);
            }
        }

        if (!nothingToConnect){
            if (HandleTicketBuild(_ticket.GetBuilding(), _ticket.GetBuildingToConnect(), m_AIPlayer.GetPlanet())){
                if (m_AIPlayer.DebuggingEnabled()){
                    Debug.LogWarning("Building " + _ticket.GetBuilding().GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().name);
                }

                UpdatePlayerPowergrid(m_AIPlayer.GetPlayer());

                _ticket.SetBuildingBuilt();

                m_AIPlayer.GetPlayer().UsePlayerMaterial(_ticket.GetMaterialCost());
                m_AIPlayer.GetPlayer().UsePlayerEnergy(_ticket.GetEnergyCost());

                m_AIPlayer.UseResources(_ticket.GetMaterialCost(), _ticket.GetEnergyCost());
            }
        }

        // Incremented on every call whether or not building succeeded, so the 51st attempt marks
        // the ticket failed.
        _ticket.m_failSafeCalculator++;
        if(_ticket.m_failSafeCalculator > 50){
            Debug.LogWarning("Failed building.");
            _ticket.SetBuildingFailed(true);
        }

        GameManager.GetCurrentGameManager.SwitchPlanetToSphereCollider(m_AIPlayer.GetPlanet());
    }

    public void HandleTickets(List<TicketShoot> _tickets, ref int _energy){
        //Put all missile tickets into the missile list.

        for (int i = _tickets.Count-1; i >= 0; i--){
            if (_tickets[i].GetBuilding().GetComponent<BuildingWeaponMissileScript>() != null){
                m_missileTickets.Add(_tickets[i]);
                _tickets.RemoveAt(i);
            }
        }
        // While any missile tickets are queued, only those are processed this call and the
        // remaining tickets wait.
        if (m_missileTickets.Count > 0){
            ShootWithWeapons(m_missileTickets, ref _energy);
        }
        else{
            ShootWithWeapons(_tickets, ref _energy);
        }
    }

    public void HandleTicket(TicketShoot _ticket){
        //For missiles.
        m_AIPlayer.GetSolarSimulator().MovePlanetsToOriginalPosition();
        if (ShootWithWeapon(_ticket)){
            
        }
    }

    /// <summary>
    /// Removes each ticket whose building was linked and returns the same list instance, now
    /// holding only the unlinked ones.
    /// </summary>
    public List<TicketPowergrid> HandleTickets(List<TicketPowergrid> _tickets){
        for (int i = _tickets.Count - 1; i >= 0; i--){
            if (HandleTicketPowergrid(_tickets[i].GetBuilding())){
                _tickets.RemoveAt(i);
            }
        }
        return _tickets;
    }
    #region Build handling.
    /// <summary>
    /// Returns the first building in list order that is powered and has a free power-grid slot, or
    /// null.
    /// </summary>
    private BaseBuilding GetBuildingToConnect(List<GameObject> _buildingList){
        //Scientist and others.
        for (int i = 0; i < _buildingList.Count; i++){
            BaseBuilding bb = _buildingList[i].GetComponent<BaseBuilding>();
            if (bb.IsBuildingPowered() && bb.GetFreePowerGridSlots() > 0){
                return bb;
            }
        }
        //No powered support structures found to connect to.
        return null;
    }

    /// <summary>
    /// Returns true once the building has been placed, built and, for the connection path, linked.
    /// A connection target, if given, is the only candidate. Without one, any powered building with
    /// free slots can serve as the anchor, and a power plant may instead be placed anywhere.
    /// </summary>
    private bool HandleTicketBuild(GameObject _buildingToBuild, GameObject _buildingToConnect, GameObject _planet){
        List<GameObject> tempBuildings = m_AIPlayer.GetBuildingList();
        GameObject b1 = _buildingToConnect;
        List<GameObject> candidateList = new List<GameObject>();
        Texture2D AITexturePixels = (Texture2D)_planet.GetComponent<PlayerPlanetScript>().GetBuildingPlacementTexture();
        candidateList.Clear();

        if (b1 == null){
            candidateList = GetRandomPoweredBuilding(tempBuildings);
        }
        else{
            candidateList.Add(b1);
        }

        // A power plant with no explicit target samples up to 10 random points above the planet
        // surface. Each point lies at scale.x + 20 from the centre and faces the centre so the
        // texture raycast can hit the surface.
        if (b1 == null && _buildingToBuild.GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().GetComponent<BuildingPowerPlantScript>() != null){
            //No powered building / construction found to connect to. Power plants can be built without connections.
            int tryCount = 10;
            //Check 10 (random) times for a valid location.
            for (; tryCount > 0; tryCount--){
                _buildingToBuild.transform.position = _planet.transform.position;
                _buildingToBuild.transform.position += UnityEngine.Random.onUnitSphere * (_planet.transform.lossyScale.x + 20);
                _buildingToBuild.transform.LookAt(_planet.transform.position);

                if (CheckBuildPositionOnTexture(_buildingToBuild, AITexturePixels)){
                    if (!CheckCollision(_buildingToBuild, tempBuildings)){
                        GameManager.GetCurrentGameManager.GetBuildingBuilder().BuildBuildingOnPlanet(_buildingToBuild, _planet.GetComponent<CelestialBody>().PlanetNetworkID);
                        return true;
                    }
                }
            }
            //Couldn't find valid location on texture. Might build otherwise normally, but currently quit.
            if (tryCount <= 0){
                return false;
            }
        }
        else if (candidateList.Count > 0){
            for (int i = 0; i < candidateList.Count; i++){
                float startAngleChange = 0;
                // Each candidate sweep starts at a random angle and steps by 5 degrees. The
                // distance is re-rolled for every step between the two buildings' combined scale
                // and the larger power range.
                float startAngle = UnityEngine.Random.Range(0f, 360f);
                int triesPerBuilding = 10;

                for (int j = 0; j <= triesPerBuilding; j++){
                    for (; startAngleChange < 360; startAngleChange += 5){
                        float angle = startAngle + startAngleChange;
                        // Wraps the angle, e.g. start 350 plus change 15 gives 365, which becomes
                        // 5.
                        if (angle > 360){
                            angle = angle - 360;
                        }
                        CheckBuildPositionAround(_buildingToBuild, candidateList[i], GetRandomConnectionDistance(_buildingToBuild, candidateList[i]), angle);

                        if (CheckBuildPositionOnTexture(_buildingToBuild, AITexturePixels)){
                            if (!CheckCollision(_buildingToBuild, tempBuildings)){
                                // This path reads the network ID from PlayerPlanetScript, while
                                // the power-plant path reads it from CelestialBody.
                                GameManager.GetCurrentGameManager.GetBuildingBuilder().BuildBuildingOnPlanet(_buildingToBuild, _planet.GetComponent<PlayerPlanetScript>().PlanetNetworkID);
                                _buildingToBuild.GetComponent<BaseBuilding>().LinkBuildingsWithPowergrid(_buildingToBuild, candidateList[i]);

                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        else{
            //No powered building to connect to.
            return false;
        }
        return false;
    }
    /// <summary>
    /// Links _b1 to the first building in list order that produces power, has a free slot, is
    /// finished, and lies within the larger of the two power ranges.
    /// </summary>
    private bool HandleTicketPowergrid(GameObject _b1){
        for (int j = 0; j < m_AIPlayer.GetBuildingList().Count; j++){
            if (BuildingProducesPower(m_AIPlayer.GetBuildingList()[j])
                        && BuildingHasFreeSlots(m_AIPlayer.GetBuildingList()[j])
                        && m_AIPlayer.GetBuildingList()[j].GetComponent<BuildingUnderConstScript>() == null
                        && BuildingsCloseEnoughToConnect(_b1, m_AIPlayer.GetBuildingList()[j])){
                _b1.GetComponent<BaseBuilding>().LinkBuildingsWithPowergrid(_b1, m_AIPlayer.GetBuildingList()[j]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Places the building at the anchor facing the planet centre, shifts it by _distance along the
    /// anchor's local up, then swings it around the anchor's radial axis by _angle degrees. Its
    /// transform is overwritten, not accumulated.
    /// </summary>
    private void CheckBuildPositionAround(GameObject _buildingToBuild, GameObject _building, float _distance, float _angle){
        Vector3 buildingUp = _building.transform.position - m_AIPlayer.GetPlanet().transform.position;
        buildingUp.Normalize();
        _buildingToBuild.transform.position = _building.transform.position;
        _buildingToBuild.transform.LookAt(m_AIPlayer.GetPlanet().transform.position);
        _buildingToBuild.transform.Translate(Vector3.up * _distance, _building.transform);
        _buildingToBuild.transform.RotateAround(_building.transform.position, buildingUp, _angle);
    }

    private bool CheckBuildPositionOnTexture(GameObject _building, Texture2D _texture){
        //This steering function sets a building to hover in a location below an empty building spot (For AI).
        RaycastHit hit;
        // Casts along the building's forward, which faces the planet, for up to 100 units against
        // layer 9 only (mask 1 << 9).
        if (Physics.Raycast(_building.transform.position, _building.transform.forward, out hit, 100, 1 << 9)){
            // UV coordinates are scaled to pixel indices; a red channel above zero marks an
            // allowed spot. If the ray misses, the transform is left wherever the caller put it.
            if (_texture.GetPixel((int)(hit.textureCoord.x * _texture.width), (int)(hit.textureCoord.y * _texture.height)).r > 0){
                _building.GetComponent<BaseBuilding>().GetPowergridList().Clear();

                _building.transform.position = hit.point;
                _building.transform.LookAt(m_AIPlayer.GetPlanet().transform);
                // LookAt points forward at the planet; the 180-degree turn about local X makes
                // forward point away from the surface.
                _building.transform.Rotate(new Vector3(1, 0, 0), 180);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Treats each building as a sphere of radius lossyScale.x. With scales 2 and 3, any distance
    /// up to 5 counts as a collision.
    /// </summary>
    private bool CheckCollision(GameObject _building, List<GameObject> _buildingList){
        for (int i = 0; i < _buildingList.Count; i++){
            float distance = Vector3.Distance(_building.transform.position, _buildingList[i].transform.position);
            float minDistance = _building.transform.lossyScale.x + _buildingList[i].transform.lossyScale.x;
            if (distance <= minDistance)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The larger power range of the two buildings is the farthest a link can reach.
    /// </summary>
    private float GetMaxConnectionDistance(GameObject _building, GameObject _buildingToConnect){
        return Mathf.Max(_building.GetComponent<BaseBuilding>().Power_range_radius, _buildingToConnect.GetComponent<BaseBuilding>().Power_range_radius);
    }

    /// <summary>
    /// The sum of the two scales is the spacing below which CheckCollision rejects the spot.
    /// </summary>
    private float GetMinConnectionDistance(GameObject _building, GameObject _buildingToConnect){
        return _building.transform.lossyScale.x + _buildingToConnect.transform.lossyScale.x;
    }

    private float GetRandomConnectionDistance(GameObject _building, GameObject _buildingToConnect){
        return UnityEngine.Random.Range(GetMinConnectionDistance(_building, _buildingToConnect), GetMaxConnectionDistance(_building, _buildingToConnect));
    }

    /// <summary>
    /// Counts a city only while it distributes more than zero power; a power plant counts whatever
    /// its state.
    /// </summary>
    private bool BuildingProducesPower(GameObject _building){
        if (_building.GetComponent<BuildingCityScript>() != null){
            if (_building.GetComponent<BuildingCityScript>().Distribute_power > 0){
                return true;
            }
        }
        if (_building.GetComponent<BuildingPowerPlantScript>() != null){
            return true;
        }
        return false;
    }

    private bool BuildingHasFreeSlots(GameObject _building){
        if (_building.GetComponent<BaseBuilding>().GetFreePowerGridSlots() > 0){
            return true;
        }
        return false;
    }

    private int NumberOfFreeSlots(GameObject _building){
        return _building.GetComponent<BaseBuilding>().GetFreePowerGridSlots();
    }

    private void UpdatePlayerPowergrid(PlayerData _player){
        //Still in the building scene.
        if (m_AIPlayer.GetPlanet().GetComponent<PlayerPlanetScript>() != null){
            m_AIPlayer.GetPlanet().GetComponent<PlayerPlanetScript>().PowerGrid.CreatePowerGrid(m_AIPlayer.GetBuildingList());
        }
    }

    /// <summary>
    /// Returns the first building with a free slot that is powered or is a power plant under
    /// construction, or null.
    /// </summary>
    private GameObject GetPoweredBuilding(List<GameObject> _buildings){
        for (int i = 0; i < _buildings.Count; i++){
            if (BuildingHasFreeSlots(_buildings[i])){
                if (_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered()){
                    return _buildings[i];
                }
                else if (_buildings[i].GetComponent<BuildingUnderConstScript>() != null){
                    if (_buildings[i].GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().GetComponent<BuildingPowerPlantScript>() != null){
                        return _buildings[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every building with a free slot that is powered, a power plant under construction,
    /// or linked through the grid to one. The list keeps building-list order.
    /// </summary>
    private List<GameObject> GetRandomPoweredBuilding(List<GameObject> _buildings){
        List<GameObject> candidateList = new List<GameObject>();

        for (int i = 0; i < _buildings.Count; i++){
            if (BuildingHasFreeSlots(_buildings[i])){
                if (_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered()){
                    candidateList.Add(_buildings[i]);
                }
                else if (_buildings[i].GetComponent<BuildingUnderConstScript>() != null){
                    if (_buildings[i].GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().GetComponent<BuildingPowerPlantScript>() != null){
                        candidateList.Add(_buildings[i]);
                    }
                }
                else if (FindUnderconstructPower(_buildings[i], new List<GameObject>()) != null){
                    candidateList.Add(_buildings[i]);
                }
            }
        }
        return candidateList;
    }

    /// <summary>
    /// Returns the first powered city with a free slot whose grid has no building or construction
    /// site of type _type, or null.
    /// </summary>
    private GameObject FindPoweredCity(List<GameObject> _buildings, BuildingType _type){
        for (int i = 0; i < _buildings.Count; i++){
            if (_buildings[i].GetComponent<BuildingCityScript>() != null){
                if (_buildings[i].GetComponent<BaseBuilding>().IsBuildingPowered()){
                    List<GameObject> powergrid = _buildings[i].GetComponent<BaseBuilding>().PowerGridBuildings;
                    bool alreadySupports = false;
                    for (int j = 0; j < powergrid.Count; j++){
                        if (powergrid[j].GetComponent<BaseBuilding>().BuildingType == _type){
                            alreadySupports = true;
                        }
                        else if (powergrid[j].GetComponent<BuildingUnderConstScript>() != null && powergrid[j].GetComponent<BuildingUnderConstScript>().GetActualBuildingType() == _type){
                            alreadySupports = true;
                        }
                    }
                    if (!alreadySupports && _buildings[i].GetComponent<BaseBuilding>().GetFreePowerGridSlots() > 0){
                        return _buildings[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the power grid depth-first, using _solved to avoid revisiting buildings. The grid list
    /// is copied so the walk does not read a list that changes.
    /// </summary>
    private GameObject FindUnderconstructPower(GameObject _building, List<GameObject> _solved){
        _solved.Add(_building);
        List<GameObject> gridBuilding = new List<GameObject>(_building.GetComponent<BaseBuilding>().PowerGridBuildings);
        bool alreadySolved = false;
        for (int i = 0; i < gridBuilding.Count; i++){
            alreadySolved = false;
            for (int j = 0; j < _solved.Count; j++){
                if (gridBuilding[i] == _solved[j]){
                    alreadySolved = true;
                    break;
                }
            }
            if (!alreadySolved){
                if (gridBuilding[i].GetComponent<BuildingUnderConstScript>() != null && gridBuilding[i].GetComponent<BuildingUnderConstScript>().GetActualBuildingPrefab().GetComponent<BuildingPowerPlantScript>() != null){
                    return gridBuilding[i];
                }
                // Only the first unvisited neighbour is followed. Its result, even null, is
                // returned, so later neighbours of this building are not examined.
                return FindUnderconstructPower(gridBuilding[i], _solved);
            }
        }
        return null;
    }
    #endregion

    #region Shooting handling.
    /// <summary>
    /// After one shared simulation pass it removes failed tickets and aimed tickets from the list,
    /// giving aimed missiles the first target building first. Every other ticket advances one
    /// degree for the next call.
    /// </summary>
    private void ShootWithWeapons(List<TicketShoot> _tickets, ref int _energy){
        CalculateTrajectories(_tickets, ref _energy);
        for (int i = _tickets.Count - 1; i >= 0; i--){
            if (_tickets[i].AimingFailed()){
                _tickets.RemoveAt(i);
                continue;
            }
            if (_tickets[i].WeaponIsAimed()){
                if (_tickets[i].NeedSecondPhase() && m_AIPlayer.m_targetBuildings.Count > 0){
                    _tickets[i].SecondPhaseTarget(m_AIPlayer.m_targetBuildings[0]);
                }
                _tickets.RemoveAt(i);


                continue;
            }
            _tickets[i].IncreaseAimingValues();
        }
    }

    /// <summary>
    /// Tests one angle per call and returns true only when that angle hits the target planet. It
    /// then pushes the values to the weapon; otherwise it stores the next angle, and power.
    /// </summary>
    private bool ShootWithWeapon(TicketShoot _ticket){
        //Big problem in multiplayer (Frame rate / bullet simulation rate). / Solved with fixed time.
        if (_ticket.GetBuilding().GetComponent<BuildingWeaponSystemScript>() != null && !_ticket.WeaponIsAimed()){
            float currentPower = _ticket.GetShootingPower();
            float currentAngle = _ticket.GetShootingAngle();

            //Hard-coded ticket cancelling.
            if (currentPower > 5 || currentAngle < 360){
                if (CalculateTrajectory(_ticket, currentPower, currentAngle)){
                    _ticket.GetBuilding().GetComponent<BuildingWeaponSystemScript>().SetWeaponValues(_ticket.GetShootingPower(), _ticket.GetShootingDirection(), 0, _ticket.GetShootingAngle(), _ticket.GetBulletPosition());
                    _ticket.GetBuilding().GetComponent<BuildingWeaponSystemScript>().SetTargeting(true);
                    return true;
                }

                currentAngle++;
                if (currentAngle > 360){
                    // Stepping mirrors IncreaseAimingValues, but failure here is triggered at
                    // power 5 or below rather than below 5.
                    currentPower--;
                    currentAngle = 0;
                }
                // CalculateTrajectory moved the planets while stepping, so they are put back
                // before the next attempt.
                m_AIPlayer.GetSolarSimulator().MovePlanetsToOriginalPosition();
            }

            _ticket.UpdateAimingValues(currentPower, currentAngle);
            if (currentPower <= 5){
                if (m_AIPlayer.DebuggingEnabled()){
                    Debug.LogWarning("Aiming failed for " + _ticket.GetBuilding().name + ". Couldn't find target.");
                }
                _ticket.SetAimingFailed(true);
            }
        }
        return false;
    }

    /// <summary>
    /// Steps all tickets' bullets in lockstep for up to 800 ticks. The planets advance by
    /// Time.fixedDeltaTime between ticks, so every bullet sees the same moving layout.
    /// </summary>
    private void CalculateTrajectories(List<TicketShoot> _tickets, ref int _energy){
        int maxIterations = 800;
        Vector3 oldBullet, oldBulletPosition, gravity;
        bool rightTrajectory = true;

        m_AIPlayer.GetSolarSimulator().MovePlanetsToOriginalPosition();

        List<AIPlanet> planets = m_AIPlayer.GetSolarSimulator().GetPlanets();

        //Simulate all trajectories at the same time.
        for (int i = 0; i < maxIterations; i++){
            for (int j = 0; j < _tickets.Count; j++){

                //Hard-coded ticket cancelling.
                if (!_tickets[j].EnoughResources(_energy) && !_tickets[j].WeaponIsAimed()){
                    if (m_AIPlayer.DebuggingEnabled()){
                        Debug.LogWarning("Not enough energy to shoot with " + _tickets[j].GetBuilding().name + ". ID: " + _tickets[j].GetBuilding().GetInstanceID());
                    }
                    _tickets[j].SetAimingFailed(true);
                    _tickets[j].SetTrajectoryFailed(true);
                }

                if (!_tickets[j].TrajectoryFailed() && !_tickets[j].WeaponIsAimed()){
                    rightTrajectory = true;
                    gravity = Vector3.zero;
                    // Continues from the position and velocity stored on the ticket, which
                    // IncreaseAimingValues seeds from the weapon.
                    oldBulletPosition = _tickets[j].GetBulletPosition();
                    oldBullet = _tickets[j].GetVelocity();
                    //Calculate gravity and new position for the bullet.
                    for (int k = 0; k < planets.Count; k++){
                        // Only planets not owned by this AI player pull on the bullet.
                        if (planets[k].GetPlanetBody().GetComponent<CelestialBody>().GetSetPlanetOwner != m_AIPlayer.GetPlayer()){
                            gravity += CalculatePhysics.countGravitationalForce(planets[k].GetPlanetPosition(), planets[k].GetMass(), _tickets[j].GetBulletPosition(), _tickets[j].GetBulletMass());
                        }
                    }
                    // The summed force is added straight to velocity, and velocity straight to
                    // position, once per tick without scaling by mass or time.
                    oldBullet += gravity;
                    oldBulletPosition += oldBullet;

                    _tickets[j].UpdateAimingValues(oldBullet, oldBulletPosition);
                    if (m_AIPlayer.GetSolarSimulator().CheckIfTooFarAway(oldBulletPosition)){
                        _tickets[j].SetTrajectoryFailed(true);
                    }
                    else{
                        GameObject impactedPlanet = m_AIPlayer.GetSolarSimulator().CheckCollisions(oldBulletPosition);
                        // Any collision ends this ticket's run: the target planet means a shot is
                        // fired and energy is deducted through the ref parameter, while any other
                        // planet marks the trajectory failed.
                        if (impactedPlanet != null){
                            //Check for enough resources just to be safe and output a warning for debugging if not enough resources while trying to shoot with weapons.
                            if (impactedPlanet == _tickets[j].GetTargetPlanet() && _tickets[j].EnoughResources(_energy)){
                                if (m_AIPlayer.DebuggingEnabled()){
                                    Debug.LogWarning("Energy used to shoot. ID: " + _tickets[j].GetBuilding().GetInstanceID() + ". (" + _energy + " - " + _tickets[j].GetEnergyNeeded() + ").");
                                }
                                _energy = _energy - _tickets[j].GetEnergyNeeded();
                                _tickets[j].SetShootingValues();
                            }
                            else{
                                _tickets[j].SetTrajectoryFailed(true);
                            }
                        }
                    }
                }
            }
            //If no planet positions were updated last iteration, there's no need to recalculate. All simulations have resolved.
            if(rightTrajectory == false)
            {
                break;
            }
            m_AIPlayer.GetSolarSimulator().MovePlanets(Time.fixedDeltaTime);
            rightTrajectory = false;
        }
    }

    /// <summary>
    /// Simulates a fresh bullet from the weapon for up to 800 ticks, using the same integration as
    /// CalculateTrajectories. It stores the values on a hit of the target planet and stops at the
    /// first collision of any kind. The planets are left moved; the caller resets them.
    /// </summary>
    private bool CalculateTrajectory(TicketShoot _ticket, float _power, float _angle){
        int iterator = 800;
        float m = _ticket.GetBuilding().GetComponent<BuildingWeaponSystemScript>().GetProjectileMass(m_AIPlayer.GetPlayer());
        Vector3 bulletPosition = _ticket.GetBuilding().GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();

        Vector3 shootingDirection = new Vector3(Mathf.Sin(_angle * 0.017453292f), 0, Mathf.Cos(_angle * 0.017453292f)) * _power;

        Vector3 bullet = shootingDirection;
        bullet.Normalize();
        bullet *= _power;

        Vector3 sum = Vector3.zero;
        List<AIPlanet> planets = m_AIPlayer.GetSolarSimulator().GetPlanets();
        for (int i = 0; i < iterator; i++){
            sum = Vector3.zero;
            for (int j = 0; j < planets.Count; j++){
                if (planets[j].GetPlanetBody().GetComponent<CelestialBody>().GetSetPlanetOwner != m_AIPlayer.GetPlayer()){
                    sum += CalculatePhysics.countGravitationalForce(planets[j].GetPlanetPosition(), planets[j].GetMass(), bulletPosition, m);
                }
            }

            bullet += sum;
            bulletPosition += bullet;

            GameObject impactedPlanet = m_AIPlayer.GetSolarSimulator().CheckCollisions(bulletPosition);
            if (impactedPlanet != null){
                if (impactedPlanet == _ticket.GetTargetPlanet()){
                    _ticket.SetShootingValues(_power, _angle, shootingDirection);
                    return true;
                }
                return false;
            }
            m_AIPlayer.GetSolarSimulator().MovePlanets(Time.fixedDeltaTime);
        }
        return false;
    }

    private bool SurfaceTargeting(TicketShoot _ticket){
        return false;
    }

    private bool BuildingsCloseEnoughToConnect(GameObject _b1, GameObject _b2){
        // The distance must be strictly below the larger of the two power ranges.
        if (Vector3.Distance(_b1.transform.position, _b2.transform.position) < GetMaxConnectionDistance(_b1, _b2)){
            return true;
        }
        return false;
    }
    #endregion
}
