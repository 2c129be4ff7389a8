/*
 * Holds the state of one AI shot from a weapon building at a target planet, plus a ticket for a
 * pending power-grid link. TicketShoot keeps the shot's power and angle, a simulated bullet
 * position and velocity, and flags for success and failure. AITicketHandler steps that bullet
 * through its gravity simulation and calls IncreaseAimingValues to try the next angle after a
 * miss. When a shot would hit, it calls SetShootingValues to push the aim into the building's
 * BuildingWeaponSystemScript. Missile buildings then also need SecondPhaseTarget to choose a point
 * on the target planet's surface.
 */
using UnityEngine;

public class TicketShoot : BaseTicket{
    //Building needs to have a BuildingWeaponSystemScript or a BuildingWeaponMissileScript.
    private GameObject m_building = null;
    private GameObject m_targetPlanet = null;
    /// <summary>
    /// Starts at 15 and drops by one after each full angle sweep in IncreaseAimingValues; aiming is
    /// marked failed once it falls below 5.
    /// </summary>
    private float m_shootPower = 15;                //Velocity of the bullet
    /// <summary>
    /// In degrees. Because sine drives X and cosine drives Z, 0 aims along +Z and 90 aims along +X,
    /// always in the XZ plane.
    /// </summary>
    private float m_shootAngle = 0;
    /// <summary>
    /// Read once in the constructor and used as the bullet's mass in every gravity calculation for
    /// this ticket.
    /// </summary>
    private float m_mass = 0;
    private Vector3 m_velocity;
    private Vector3 m_shootingDirection = new Vector3();
    private Vector3 m_bulletPosition;               //Position of the shooting point, where bullet starts.
    private bool m_weaponAimed = false;             //AI has set shooting values for this building.
    private bool m_aimingFailed = false;            //Calculating the right angle and power failed for target.
    private bool m_trajectoryFailed = false;        //Shot trajectory failed. (Bullet just went too far away.)
    private bool m_needSecondPhase = false;         //Weapon has two phases. First is shooting bullet (either chemical or missile), second is targeting / choosing building.
    private int m_energyNeeded = 0;

    public TicketShoot(GameObject _building, GameObject _targetPlanet, PlayerData _player){
        m_building = _building;
        m_targetPlanet = _targetPlanet;
        m_weaponAimed = false;
        // The building must carry a BuildingWeaponSystemScript; GetComponent returns null
        // otherwise and these calls throw.
        m_mass = _building.GetComponent<BuildingWeaponSystemScript>().GetProjectileMass(_player);
        m_energyNeeded = _building.GetComponent<BuildingWeaponSystemScript>().Energy_cost_use;

        if (_building.GetComponent<BuildingWeaponMissileScript>() != null){
            //Missile building needs a targeting phase after the shooting.
            m_needSecondPhase = true;
        }
        else{
            m_needSecondPhase = false;
        }
    }

    public GameObject GetBuilding(){
        if (m_building != null){
            return m_building;
        }
        Debug.Log("TicketBuild does not have building set. Returning null.");
        return null;
    }

    public void SetShootingValues(){
        //Sets the building weapon to aimed. Building and AI will handle the shooting.
        m_weaponAimed = true;
        // 0.017453292 converts degrees to radians. The vector has length m_shootPower, so power 15
        // at angle 90 gives about (15, 0, 0).
        m_shootingDirection = new Vector3(Mathf.Sin(m_shootAngle * 0.017453292f), 0, Mathf.Cos(m_shootAngle * 0.017453292f)) * m_shootPower;
        m_building.GetComponent<BuildingWeaponSystemScript>().SetWeaponValues(m_shootPower, m_shootingDirection, 0, m_shootAngle, m_building.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition());
        m_building.GetComponent<BuildingWeaponSystemScript>().SetTargeting(true);
    }

    public void SetShootingValues(float _power, float _angle, Vector3 _direction){
        //Shooting values set in the simulation stage.
        m_shootPower = _power;
        m_shootAngle = _angle;
        m_shootingDirection = _direction;
        m_weaponAimed = true;
        // Unlike the simulated point, the stored bullet position is reset to the weapon's own
        // targeting position.
        m_bulletPosition = m_building.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();
    }

    public void UpdateAimingValues(float _power, float _angle){
        //Updates power and angle.
        m_shootPower = _power;
        m_shootAngle = _angle;
    }

    public void UpdateAimingValues(Vector3 _velocity, Vector3 _bulletPosition){
        m_velocity = _velocity;
        m_bulletPosition = _bulletPosition;
    }

    /// <summary>
    /// Advances the brute-force aim search by one degree and restarts the simulated bullet at the
    /// weapon with the new direction. It also clears the trajectory flag so the next simulation
    /// pass will step this ticket again.
    /// </summary>
    public void IncreaseAimingValues(){
        //Angle is a degree, while power is a float.
        m_trajectoryFailed = false;
        // When the angle passes 360 the power drops one step. For example, angle 360 becomes 361,
        // so power goes from 15 to 14 and angle resets to 0. Starting at 15, power falls below 5
        // after eleven such wraps.
        m_shootAngle++;
        if (m_shootAngle > 360){
            m_shootPower--;
            m_shootAngle = 0;
        }
        if (m_shootPower < 5){
            // On failure the stored position and velocity are left unchanged.
            m_aimingFailed = true;
        }
        else{
            m_bulletPosition = m_building.GetComponent<BuildingWeaponSystemScript>().GetWeaponTargetingPosition();
            m_shootingDirection = new Vector3(Mathf.Sin(m_shootAngle * 0.017453292f), 0, Mathf.Cos(m_shootAngle * 0.017453292f)) * m_shootPower;
            // The direction already has length m_shootPower, so the velocity ends up equal to the
            // direction vector.
            m_velocity = m_shootingDirection.normalized * m_shootPower;
        }
    }

    public float GetShootingPower(){
        return m_shootPower;
    }

    public float GetShootingAngle(){
        return m_shootAngle;
    }

    public float GetBulletMass(){
        return m_mass;
    }

    public Vector3 GetShootingDirection(){
        return m_shootingDirection;
    }

    public Vector3 GetBulletPosition(){
        return m_bulletPosition;
    }

    public Vector3 GetVelocity(){
        return m_velocity;
    }

    public void SetVelocity(Vector3 _velocity){
        m_velocity = _velocity;
    }

    public GameObject GetTargetPlanet(){
        return m_targetPlanet;
    }

    public bool WeaponIsAimed(){
        return m_weaponAimed;
    }

    public bool AimingFailed(){
        return m_aimingFailed;
    }

    public void SetAimingFailed(bool _failed){
        m_aimingFailed = _failed;
    }

    public bool TrajectoryFailed(){
        return m_trajectoryFailed;
    }

    public void SetTrajectoryFailed(bool _failed){
        m_trajectoryFailed = _failed;
    }

    public bool EnoughResources(int _energy){
        // The comparison is strict: with 10 energy and a cost of 10 this returns false.
        if (m_energyNeeded < _energy){
            return true;
        }
        return false;
    }

    public int GetEnergyNeeded(){
        return m_energyNeeded;
    }

    public bool NeedSecondPhase(){
        return m_needSecondPhase;
    }

    /// <summary>
    /// Does nothing for a null building, so the second phase stays pending. Otherwise it stores the
    /// building's offset from the planet centre and the planet's forward vector, so the target is
    /// expressed relative to the planet's position and orientation.
    /// </summary>
    public void SecondPhaseTarget(GameObject _building){
        if (_building != null){
            m_needSecondPhase = false;
            SurfaceTargetingData std = new SurfaceTargetingData(m_targetPlanet.GetComponent<CelestialBody>().PlanetNetworkID,
                                                                _building.transform.position - m_targetPlanet.transform.position,
                                                                m_targetPlanet.transform.forward);
            m_building.GetComponent<BuildingWeaponSystemScript>().SetSurfaceTarget(std);
        }
    }
}

/// <summary>
/// Carries a building waiting to be linked to a power source; AITicketHandler keeps it in its list
/// until a link succeeds.
/// </summary>
public class TicketPowergrid : BaseTicket{
    private GameObject m_building = null;

    public TicketPowergrid(GameObject _building){
        m_building = _building;
    }

    public GameObject GetBuilding(){
        return m_building;
    }
}

public class AITicketCreator{
    public AITicketCreator(){

    }
}
