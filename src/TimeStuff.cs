/*
 * Saves one snapshot of the planets and tracked bullets so the scene can be rewound to it and
 * replayed forward by a given number of seconds. TimeStateHandler.SaveTimeState copies each
 * object's local position and rotation into a new empty GameObject, plus the velocity for bullets,
 * and stores them in a TimeState as ObjectState entries. MoveInTime restores every saved object
 * from those copies, then steps forward in fixed increments: planets are reset and moved by the
 * time elapsed since the snapshot, while bullets advance one step per increment. Each save
 * destroys the previous copies, so only one snapshot exists at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeState
{
    /// <summary>
    /// Each entry pairs the live object (M_object) with a separate snapshot Transform (M_transform)
    /// that only holds saved values; bullet entries also carry a velocity.
    /// </summary>
    public List<ObjectState> m_planetStateList;
    public List<ObjectState> m_bulletStateList;

    /// <summary>
    /// Set to Time.time by SaveTimeState.
    /// </summary>
    private float m_timeStateTime;

    public TimeState()
    {
        m_planetStateList = new List<ObjectState>();
        m_bulletStateList = new List<ObjectState>();
    }

    public float TimeStateTime
    {
        get { return m_timeStateTime; }
        set { m_timeStateTime = value; }
    }

    public void CreatePlanetState(GameObject _object, Transform _transform)
    {
        ObjectState _state = new ObjectState();
        _state.M_object = _object;
        _state.M_transform = _transform;
        m_planetStateList.Add(_state);
    }

    public void CreateBulletState(GameObject _object, Transform _transform, Vector3 _velocity)
    {
        ObjectState _state = new ObjectState();
        _state.M_object = _object;
        _state.M_transform = _transform;
        _state.M_velocity = _velocity;
        m_bulletStateList.Add(_state);
    }

    /// <summary>
    /// Destroys the snapshot GameObjects owned by the entries, not the live planets or bullets,
    /// then empties both lists.
    /// </summary>
    public void ClearObjectState()
    {
        for (int i = 0; i < m_planetStateList.Count; i++)
        {
            Object.Destroy(m_planetStateList[i].M_transform.gameObject);
            m_planetStateList[i].M_object = null;
        }

        for (int i = 0; i < m_bulletStateList.Count; i++)
        {
            Object.Destroy(m_bulletStateList[i].M_transform.gameObject);
            m_bulletStateList[i].M_object = null;
        }

        m_bulletStateList.Clear();
        m_planetStateList.Clear();
    }
}

public class ObjectState
{
    private GameObject m_object = null;
    private Transform m_transform = null;
    private Vector3 m_velocity;

    public ObjectState()
    {
    }

    public GameObject M_object
    {
        get { return m_object; }
        set { m_object = value; }
    }

    public Transform M_transform
    {
        get { return m_transform; }
        set { m_transform = value; }
    }

    public Vector3 M_velocity
    {
        get { return m_velocity; }
        set { m_velocity = value; }
    }
}

public class TimeStateHandler
{
    private TimeState m_timeState;

    // Objects effected by time
    private List<GameObject> m_bulletList;
    /// <summary>
    /// Rebuilt from the solar system on every save, whereas m_bulletList only grows through
    /// addBulletToTimeState and shrinks when its entries become null.
    /// </summary>
    private List<GameObject> m_planetList;

    public TimeStateHandler()
    {
        m_timeState = new TimeState();
        m_bulletList = new List<GameObject>();
        m_planetList = new List<GameObject>();
    }

    public void SaveTimeState()
    {
        // Earlier snapshot copies are destroyed first, so each save replaces the previous snapshot
        // rather than adding to it.
        m_timeState.ClearObjectState();

        // planets
        m_planetList = getAllPlanets();

        // bullets
        handleAllBullets();
        // save state
        for (int i = 0; i < m_planetList.Count; i++)
        {
            addToObjectState(m_timeState, m_planetList[i]);
        }
        for (int i = 0; i < m_bulletList.Count; i++)
        {
            addToObjectState(m_timeState, m_bulletList[i]);
        }

        m_timeState.TimeStateTime = Time.time;
    }

    /// <summary>
    /// A bullet registered here is stepped by MoveInTime straight away, but it is only reset to a
    /// saved position after the next SaveTimeState records it.
    /// </summary>
    public void addBulletToTimeState(GameObject _bullet)
    {
        m_bulletList.Add(_bullet);
    }

    /// <summary>
    /// Copies only the local position and rotation into an unparented GameObject. Restoring writes
    /// them back as local values, so the copy's own world placement never matters. Objects without
    /// a CelestialBody are treated as bullets and must carry a BaseProjectile for the velocity
    /// read.
    /// </summary>
    private void addToObjectState(TimeState _timeState, GameObject _object)
    {
        GameObject _clonedObject = new GameObject("TimeStateObject");
        Transform _objectTransform = _object.transform;
        
        Transform _clonedTransform = _clonedObject.transform;
        _clonedTransform.localPosition = _objectTransform.localPosition;
        _clonedTransform.localRotation = _objectTransform.localRotation;
        
        if(_object.GetComponent<CelestialBody>())
        {
            _timeState.CreatePlanetState(_object, _clonedTransform);
        }
        else
        {
            _timeState.CreateBulletState(_object, _clonedTransform, _object.GetComponent<BaseProjectile>().GetVelocity());
        }
    }

    private List<GameObject> getAllPlanets()
    {
        return GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList();
    }

    /// <summary>
    /// Removes destroyed bullets, which Unity reports as null, from the tracked list, stepping the
    /// index back after each RemoveAt so the shifted next entry is not skipped. When one is found,
    /// bullet states whose live object is gone are dropped too, so the reset loop in MoveInTime
    /// does not touch destroyed objects.
    /// </summary>
    private void handleAllBullets()
    {
        // remove any null objects exploded bullets!
        for (int i = 0; i < m_bulletList.Count; i++)
        {
            if (m_bulletList[i] == null)
            {
                m_bulletList.RemoveAt(i);
                i--;

                for (int j = 0; j < m_timeState.m_bulletStateList.Count; j++)
                {               
                    if (m_timeState.m_bulletStateList[j].M_object == null)
                    {
                        m_timeState.m_bulletStateList.RemoveAt(j);
                        j--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewinds to the snapshot, then simulates forward. Example with fixedDeltaTime 0.02 and
    /// _timeToMove 0.05: the loop runs at time 0, 0.02 and 0.04, so planets end at Move(0.04) from
    /// the snapshot while each bullet gets three 0.02 updates. With _timeToMove of zero or less,
    /// objects are only reset.
    /// </summary>
    public void MoveInTime(float _timeToMove)
    {
        // bullets will mess with this...
        handleAllBullets();

        // Make every object move in time

        // Reset everything to a known state
        for (int i = 0; i < m_timeState.m_planetStateList.Count; i++)
        {
            m_timeState.m_planetStateList[i].M_object.transform.localPosition = m_timeState.m_planetStateList[i].M_transform.localPosition;
            m_timeState.m_planetStateList[i].M_object.transform.localRotation = m_timeState.m_planetStateList[i].M_transform.localRotation;
        }
        for (int i = 0; i < m_timeState.m_bulletStateList.Count; i++)
        {
            m_timeState.m_bulletStateList[i].M_object.transform.localPosition = m_timeState.m_bulletStateList[i].M_transform.localPosition;
            m_timeState.m_bulletStateList[i].M_object.transform.localRotation = m_timeState.m_bulletStateList[i].M_transform.localRotation;
            m_timeState.m_bulletStateList[i].M_object.GetComponent<BaseProjectile>().SetVelocity(m_timeState.m_bulletStateList[i].M_velocity);
        }

        // fixedTime loop
        for (float time = 0.0f; time < _timeToMove; time += Time.fixedDeltaTime)
        {
            // Move planets in time
            movePlanetsInTime(time);

            // Manually simulate bullets
            for (int i = 0; i < m_bulletList.Count; i++)
            {
               m_bulletList[i].GetComponent<BaseProjectile>().TimeProjectileUpdate(Time.fixedDeltaTime);
            }
        }
    }

    /// <summary>
    /// Planets move by absolute time from the snapshot: each call resets a planet to its saved
    /// transform before calling Move, so repeated calls with growing times do not add up.
    /// </summary>
    private void movePlanetsInTime(float _timeToMove)
    {
        for (int i = 0; i < m_timeState.m_planetStateList.Count; i++)
        {
            // set position to where it was at the state
            GameObject _object = m_timeState.m_planetStateList[i].M_object;
            Transform _transform = _object.transform;
            _transform.localPosition = m_timeState.m_planetStateList[i].M_transform.localPosition;
            _transform.localRotation = m_timeState.m_planetStateList[i].M_transform.localRotation;

            // move object from that position with the time it was in time
            CelestialBody _celestialBody = _object.GetComponent<CelestialBody>();
            if(_celestialBody != null)
            {
                _celestialBody.Move(_timeToMove);
            }
        }
    }
}
