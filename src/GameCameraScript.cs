using System.Collections.Generic;
using UnityEngine;
using Interplanetary;

public class GameCameraScript : MonoBehaviour
{
    #region variables
    public float AutoCameraMovementSpeed;
    public float AutoCameraMovementSpeedOriginal;
    public float AutoCameraTargetMovementSpeed;
    public float AutoCameraTargetMovementSpeedOriginal;
    public float CameraMovementSpeed;        //how fast the camera scans
    public float KeyboardCameraMovementSpeed;
    public float MouseScrollSpeed;          // how fast the mouse wheel zooms in and out 
    public float MouseSpeed;                //how fast the mouse moves the camera

    public float MinCameraSpeedScaleModifier;
    public float MaxCameraSpeedScaleModifier;
    public float MinScrollSpeedScaleModifier;
    public float MaxScrollSpeedScaleModifier;

    public float CameraOrbitDistance;       //the distance when the solarsystem camera is set to fixed position
    public float CameraLockDistance;        //how far away you can zoom out with the camera to lock it around a planet
    public float CameraUnlockDistance;      //the distance at which you automatically unlock the camera from the planet
    public float CameraZoomInDistance;      //how far away you can zoom in with the camera when you are in autozoom mode
    public float CameraZoomOutDistance;     //how far away you can zoom out with the camera when you are in autozoom mode
    public float CameraTargetLockDistance;  //how close the CameraOrigin must be before the game locks your camera on the planet
    public float CameraTiltRangeUp;         //how far you cam tilt the camera up
    public float CameraTiltRangeDown;       //how far you can tilt the camera down
    public float MinOrbitFadeDistance;      //the distance where the orbit should be the darkest when the camera is moving slowest
    public float MaxOrbitFadeDistance;      //the distance where the orbit should be the faintest when the camera is moving fastest
    public float MinOrbitFadeAlpha;         //how dark the orbit line should be at min distance
    public float MaxOrbitFadeAlpha;         //how dark the orbit line should be at max distance
    public float OrbitHighlightAlpha;       //how dark the orbit line should be on fleet selection
    public float OrbitHighlightSpeed;       //how fast the orbit line should fade between the fading values and the highlighted value
    public float TrajectoryHighlightAlpha;  //how dark the trajectory should be when it is highlighted
    public float TrajectoryNonHighlightAlpha;//how dark the trajectory should be when it is not highlighted
    public float TrajectoryHighlightSpeed;  //how fast the trajectory alpha should fade



    private bool m_cameraMoving;
    private float m_speedScale;       //speedscale depending on the current camera y position value
    private float m_scrollScale;
    private int m_invertedMouse;
    
    private GameObject m_cameraTarget;
    private GameObject m_cameraNewTarget;
    private GameObject m_cameraNewPosition;

    private float m_currentCameraDistance; //the current distance between the camera last location and the new distance between the orbit range change variable
    private float m_rotationX;
    private float m_rotationY;
    private float m_XAxis;
    private float m_YAxis;
    private float m_rotationAngle;

    private Quaternion m_cameraRotation;
    private Ray m_cameraDistanceRayCast;
    private RaycastHit m_cameraRayCastHit;
    private List<GameObject> m_planetList;
    private CameraValueNode m_cameraValues;

    public bool InvertedMouse = true;
    private bool _debugCameraMode = false;
    private bool m_cameraLocked = false;
    private bool m_enableCameraRaycastUpdate = true;
    
    #endregion

    public bool GetSetRayCast
    {
        set { m_enableCameraRaycastUpdate = value; }
        get { return m_enableCameraRaycastUpdate; }
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        SetCameraValues();
        AutoCameraMovementSpeedOriginal = AutoCameraMovementSpeed;
        AutoCameraTargetMovementSpeedOriginal = AutoCameraTargetMovementSpeed;

        m_cameraTarget = new GameObject("Cameratarget");
        m_cameraNewTarget = new GameObject("CameraNewTarget");
        m_cameraNewPosition = new GameObject("CameraNewPosition");
        m_planetList = new List<GameObject>();
        m_cameraLocked = false;
        MouselookCamera();
        gameObject.transform.position = new Vector3(2000f, 2000f, 2000f);
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Order matters: the desired position is rebuilt from last step's input before snapping and
    /// new input, and mouse rotation is applied last, so input takes effect on the next step.
    /// </summary>
    void FixedUpdate()
    {
        CameraUpdate();
        CameraLocker();
        CameraInput();
        IsCameraMoving();
        MouselookCamera();
    }
    /// <summary>
    /// camera variables go here
    /// </summary>
    private void CameraUpdate()
    {
        AutoCameraMovementSpeed = AutoCameraMovementSpeedOriginal * Time.deltaTime; //how fast the camera moves back to the Camera Origo when no input on the camera is pressed
        AutoCameraTargetMovementSpeed = AutoCameraTargetMovementSpeedOriginal * Time.deltaTime;
        // Linear map of the target distance onto the speed modifier range: with zoom in 10, zoom
        // out 110, min 1, max 3 and a distance of 60, the scale is 1 + 0.5 * 2 = 2. Equal zoom in
        // and zoom out distances divide by zero here.
        m_speedScale = MinCameraSpeedScaleModifier + (((m_currentCameraDistance - CameraZoomInDistance) / (CameraZoomOutDistance - CameraZoomInDistance)) * (MaxCameraSpeedScaleModifier - MinCameraSpeedScaleModifier));
        // Same interpolation as the speed scale, but onto the scroll modifier range, so zoom steps
        // grow as the camera moves further out.
        m_scrollScale = MinScrollSpeedScaleModifier + (((m_currentCameraDistance - CameraZoomInDistance) / (CameraZoomOutDistance - CameraZoomInDistance)) * (MaxScrollSpeedScaleModifier - MinScrollSpeedScaleModifier));

        // This position is overwritten two lines below; only the rotation and the offset from the
        // target decide where the camera should be.
        m_cameraNewPosition.transform.position = new Vector3(m_cameraTarget.transform.position.x, m_currentCameraDistance, m_cameraTarget.transform.position.z);

        m_cameraNewPosition.transform.rotation = Quaternion.Euler(m_rotationX, m_rotationY, 0.0f);
        // Places the desired camera point behind the target along the rotated forward axis, at the
        // current distance, so rotation orbits around the target.
        m_cameraNewPosition.transform.position = m_cameraTarget.transform.position - (m_cameraNewPosition.transform.forward * m_currentCameraDistance);
        m_cameraNewPosition.transform.LookAt(m_cameraTarget.transform);

        // The target faces the camera's ground projection (y = 0), so Translate calls relative to
        // the target pan on the horizontal plane and follow the view heading.
        m_cameraTarget.transform.LookAt(new Vector3(m_cameraNewPosition.transform.position.x, 0, m_cameraNewPosition.transform.position.z), Vector3.up);

        // The 0.2 threshold stops the lerp once the camera is close enough, so it does not keep
        // creeping by tiny amounts every step.
        if (Vector3.Distance(transform.position, m_cameraNewPosition.transform.position) > 0.2f)
        {
            // Speed is already scaled by deltaTime above; dividing by 100 makes the tuning value
            // roughly a percentage of the remaining gap per step.
            transform.position = Vector3.Lerp(transform.position, m_cameraNewPosition.transform.position, AutoCameraMovementSpeed / 100);
        }
                
        //Camera Targeting
        switch (GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView())
        {
            case ViewManager.GameView.BuildView:
                // In build view the target object is replaced by the new target object itself, so
                // the two fields share one object and later panning moves the target with no
                // smoothing.
                m_cameraTarget = m_cameraNewTarget;
                break;

            default:
                if (Vector3.Distance(m_cameraTarget.transform.position, m_cameraNewTarget.transform.position) > 0.2f)
                {
                    // Outside build view the target eases toward the new target instead of
                    // jumping, using the same 0.2 cut off as the camera position.
                    m_cameraTarget.transform.position = Vector3.Slerp(m_cameraTarget.transform.position, m_cameraNewTarget.transform.position, AutoCameraTargetMovementSpeed / 100);
                }
                break;
        }               
        // Runs after the target moves so the camera always faces the target's position for this
        // step.
        transform.LookAt(m_cameraTarget.transform);
    }

    private bool IsCameraMoving()
    {
        // Uses a wider 5 unit band than the 0.2 lerp cut off, so the camera counts as still once
        // it is nearly settled.
        if (Vector3.Distance(transform.position, m_cameraNewPosition.transform.position) > 5f)
        {
            m_cameraMoving = true;
        }
        else
        {
            m_cameraMoving = false;
        }
        return m_cameraMoving;
    }

    /// <summary>
    /// Snaps the new target onto any planet within CameraTargetLockDistance once the camera is
    /// zoomed inside CameraLockDistance. If several planets are in range, the last one in the list
    /// wins, not the closest.
    /// </summary>
    private void CameraLocker()
    {
        if (!_debugCameraMode)
        {
            if (m_currentCameraDistance < CameraLockDistance && m_cameraLocked == false) //if the camera is close enough to lock on to a planet
            {
                m_planetList = GameManager.GetCurrentGameManager.GetSolarSystem().GetComponent<SolarSystemScript>().GetPlanetList(); //get a list of all the planets
                for (int i = 0; i < m_planetList.Count; i++)
                {
                    if (Vector3.Distance(m_cameraNewTarget.transform.position, m_planetList[i].transform.position) < CameraTargetLockDistance)  //check which target is closest to the camera target
                    {
                        m_cameraNewTarget.transform.position = m_planetList[i].transform.position;//set the new target to the closest planet
                    }
                }
            }
        }
    }

    public bool GetCameraIsOrbitLocked()
    {
        return m_cameraLocked;
    }
    public float GetCameraDistance()
    {
        return m_currentCameraDistance;
    }

    //For use with planets - gets the modified camera distance to minimize the artifacts of the fading
    public float GetCameraDistanceFixed()
    {
        // Clamping first keeps the result inside the min and max alpha. For example, with
        // distances 100 to 500 and alphas 0.4 to 0.1, a distance of 300 gives 0.25.
        float t = Mathf.Clamp(Vector3.Distance(transform.position, m_cameraTarget.transform.position), MinOrbitFadeDistance, MaxOrbitFadeDistance);
        return MinOrbitFadeAlpha + (((t - MinOrbitFadeDistance) / (MaxOrbitFadeDistance - MinOrbitFadeDistance)) * (MaxOrbitFadeAlpha - MinOrbitFadeAlpha));
    }

    public GameObject GetRayCastTargetPlanet()
    {
        if (!_debugCameraMode)
        {
            m_cameraDistanceRayCast = new Ray(gameObject.transform.position, gameObject.transform.forward);
            m_cameraRayCastHit = new RaycastHit();
            // Only layers 9 and 17 are hit, and only within CameraLockDistance of the camera along
            // its view direction.
            int layerMask = 1 << 17 | 1 << 9;
            if (Physics.Raycast(m_cameraDistanceRayCast, out m_cameraRayCastHit, CameraLockDistance, layerMask))
            {
                return ((Component)m_cameraRayCastHit.transform).gameObject;
            }
            return null;
        }
        return null;
    }

    public void SetCameraValues()
    {
        m_cameraValues = GameManager.GetCurrentGameManager.CurrentGameDataHandler.ReadCameraData();
        CameraMovementSpeed = m_cameraValues.CameraMovementSpeed;
        KeyboardCameraMovementSpeed = m_cameraValues.KeyboardCameraMovementSpeed;
        AutoCameraMovementSpeed = m_cameraValues.AutoCameraMovementSpeed;
        AutoCameraTargetMovementSpeed = m_cameraValues.AutoCameraTargetMovementSpeed;
        MouseScrollSpeed = m_cameraValues.MouseScrollSpeed;
        MouseSpeed = m_cameraValues.MouseSpeed;
        CameraOrbitDistance = m_cameraValues.CameraOrbitDistance;
        CameraZoomInDistance = m_cameraValues.CameraZoomInDistance;
        CameraZoomOutDistance = m_cameraValues.CameraZoomOutDistance;
        CameraLockDistance = m_cameraValues.CameraLockDistance;
        CameraUnlockDistance = m_cameraValues.CameraUnlockDistance;
        CameraTargetLockDistance = m_cameraValues.CameraTargetLockDistance;
        CameraTiltRangeDown = m_cameraValues.CameraTiltRangeDown;
        CameraTiltRangeUp = m_cameraValues.CameraTiltRangeUp;

        MaxCameraSpeedScaleModifier = m_cameraValues.MaxCameraSpeedScaleModifier;
        MinCameraSpeedScaleModifier = m_cameraValues.MinCameraSpeedScaleModifier;
        MaxScrollSpeedScaleModifier = m_cameraValues.MaxScrollSpeedScaleModifier;
        MinScrollSpeedScaleModifier = m_cameraValues.MinScrollSpeedScaleModifier;

        MinOrbitFadeDistance = m_cameraValues.MinOrbitFadeDistance;
        MaxOrbitFadeDistance = m_cameraValues.MaxOrbitFadeDistance;
        // All alpha values from data are halved here, so the data holds twice the alpha actually
        // used.
        MinOrbitFadeAlpha = m_cameraValues.MinOrbitAlpha / 2f;
        MaxOrbitFadeAlpha = m_cameraValues.MaxOrbitAlpha / 2f;

        OrbitHighlightAlpha = m_cameraValues.OrbitHighlightAlpha / 2f;
        OrbitHighlightSpeed = m_cameraValues.OrbitHighlightSpeed;

        TrajectoryHighlightAlpha = m_cameraValues.TrajectoryHighlightAlpha / 2f;
        TrajectoryNonHighlightAlpha = m_cameraValues.TrajectoryNonHighlightAlpha / 2f;
        TrajectoryHighlightSpeed = m_cameraValues.TrajectoryHighlightSpeed;
    }


    /// <summary>
    /// Returns the lock distance, not CameraOrbitDistance, despite the method name.
    /// </summary>
    public float GetCameraOrbitDistance()
    {
        return CameraLockDistance;
    }

    #region Input
    //all the input that the camera script uses
    private void CameraInput()
    {
        //Analog cameramovement
        if (GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.BuildView ||
            GameManager.GetCurrentGameManager.CurrentViewManager.GetCurrentGameView() == ViewManager.GameView.IntelligenceView)
        {
            //Analog inputs are rotations horizontally and vertically
            if (InputManager.GetCommand(InputCommand.CAMERA_LEFT)) { RotateCameraLeft(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_RIGHT)) { RotateCameraRight(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_UP)) { RotateCameraUp(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_DOWN)) { RotateCameraDown(); }
        }
        else
        {
            //Analog inputs are movements horizontally and vertically
            if (InputManager.GetCommand(InputCommand.CAMERA_LEFT)) { MoveCameraLeft(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_RIGHT)) { MoveCameraRight(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_UP)) { MoveCameraUp(); }
            if (InputManager.GetCommand(InputCommand.CAMERA_DOWN)) { MoveCameraDown(); }
        }

        //Discrete zoom inputs
        if (InputManager.GetAnalogCommandValue(InputCommand.CAMERA_ZOOM_OUT) < 0)
        {
            ZoomCameraOut();
        }
        if (InputManager.GetAnalogCommandValue(InputCommand.CAMERA_ZOOM_IN) > 0)
        {
            ZoomCameraIn();
        }

        //Key-based zoom inputs
        if (InputManager.GetCommand(InputCommand.CAMERA_ZOOM_OUT_KEY))
        {
            ZoomCameraOutKey();
        }
        if (InputManager.GetCommand(InputCommand.CAMERA_ZOOM_IN_KEY))
        {
            ZoomCameraInKey();
        }

        //If on, lock to planet selection
        if (InputManager.CommandPressed(InputCommand.LOOK_AT_PLANET))
        {
            CameraLookAt(GetRayCastTargetPlanetCollider());
        }

        if (InputManager.CommandPressed(InputCommand.ZOOM_TO_PLANET))
        {
            if (GetRayCastTargetPlanetCollider() != null)
            {
                MoveCameraStraightToTarget(GetRayCastTargetPlanetCollider().transform.position);
            }
        }
    }

    private void MoveCameraLeft()
    {
        if (m_cameraLocked == false)
            m_cameraNewTarget.transform.Translate(Vector3.right * CameraMovementSpeed * m_speedScale, m_cameraTarget.transform);
    }
    private void MoveCameraRight()
    {
        if (m_cameraLocked == false)
            m_cameraNewTarget.transform.Translate(Vector3.left * CameraMovementSpeed * m_speedScale, m_cameraTarget.transform);
    }
    private void MoveCameraUp()
    {
        if (m_cameraLocked == false)
            m_cameraNewTarget.transform.Translate(Vector3.back * CameraMovementSpeed * m_speedScale, m_cameraTarget.transform);
    }
    private void MoveCameraDown()
    {
        if (m_cameraLocked == false)
            m_cameraNewTarget.transform.Translate(Vector3.forward * CameraMovementSpeed * m_speedScale, m_cameraTarget.transform);
    }

    private void RotateCameraLeft()
    {
        
        m_rotationY += KeyboardCameraMovementSpeed * m_speedScale;
    }

    private void RotateCameraRight()
    {
        m_rotationY -= KeyboardCameraMovementSpeed * m_speedScale;
    }

    private void RotateCameraUp()
    {
        // The compound assignment inside Clamp updates the field first, then the clamp overwrites
        // it with the limited value.
        m_rotationX = Mathf.Clamp(m_rotationX += KeyboardCameraMovementSpeed * m_speedScale, CameraTiltRangeDown, CameraTiltRangeUp);
    }

    private void RotateCameraDown()
    {
        m_rotationX = Mathf.Clamp(m_rotationX -= KeyboardCameraMovementSpeed * m_speedScale, CameraTiltRangeDown, CameraTiltRangeUp);
    }

    private void ZoomCameraInKey()
    {
        // Key zoom uses a fixed 0.15 factor instead of MouseSpeed, so holding the key zooms at a
        // steady rate each step.
        m_currentCameraDistance -= MouseScrollSpeed * m_scrollScale * (0.15f);
        m_currentCameraDistance = Mathf.Clamp(m_currentCameraDistance, CameraZoomInDistance, CameraZoomOutDistance);
    }

    private void ZoomCameraOutKey()
    {
        m_currentCameraDistance += MouseScrollSpeed * m_scrollScale * (0.15f);
        m_currentCameraDistance = Mathf.Clamp(m_currentCameraDistance, CameraZoomInDistance, CameraZoomOutDistance);
        // Unlocking compares the desired camera point, not the actual camera, against
        // CameraUnlockDistance from the current target.
        if (Vector3.Distance(m_cameraNewPosition.transform.position, m_cameraTarget.transform.position) > CameraUnlockDistance)
            m_cameraLocked = false;
    }

    private void ZoomCameraIn()
    {
        // Mouse zoom steps grow with the scroll scale, so zooming speeds up as the camera moves
        // further out, and the result is kept within the zoom range.
        m_currentCameraDistance -= MouseSpeed * MouseScrollSpeed * m_scrollScale;
        m_currentCameraDistance = Mathf.Clamp(m_currentCameraDistance, CameraZoomInDistance, CameraZoomOutDistance);
    }

    private void ZoomCameraOut()
    {
        m_currentCameraDistance += MouseSpeed * MouseScrollSpeed * m_scrollScale;
        m_currentCameraDistance = Mathf.Clamp(m_currentCameraDistance, CameraZoomInDistance, CameraZoomOutDistance);
        if (Vector3.Distance(m_cameraNewPosition.transform.position, m_cameraTarget.transform.position) > CameraUnlockDistance)
            m_cameraLocked = false;
    }

    private GameObject GetRayCastFromMouse()
    {
        //cast a ray from the mouse 
        m_cameraRayCastHit = new RaycastHit();
        m_cameraDistanceRayCast = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(m_cameraDistanceRayCast, out m_cameraRayCastHit, Camera.main.farClipPlane))
            return ((Component)m_cameraRayCastHit.transform).gameObject;
        return null;
    }

    private GameObject GetRayCastTargetPlanetCollider()
    {
        // Layers 9 and 17 are included so they block the ray; only a hit on layer 16 is returned,
        // and any nearer hit on the other layers gives null.
        int layerMask = 1 << 17 | 1 << 16 | 1 << 9;
        m_cameraRayCastHit = new RaycastHit();
        m_cameraDistanceRayCast = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(m_cameraDistanceRayCast, out m_cameraRayCastHit, Camera.main.farClipPlane, layerMask))
        {
            switch (((Component)m_cameraRayCastHit.transform).gameObject.layer)
            {
                case 16:
                    return ((Component)m_cameraRayCastHit.transform).gameObject;
                default:
                    return null;
            }
        }
        return null;
    }
    #endregion

    #region Mouse movement

    private void MouselookCamera()
    {
        //Mouse inputs are affected by mouse inversion
        if (InvertedMouse)
        {
            m_invertedMouse = -1;
        }
        else
        {
            m_invertedMouse = 1;
        }
        // Only the vertical axis is inverted; the horizontal rotation is left unchanged by the
        // setting.
        m_rotationX += InputManager.GetAnalogCommandValue(InputCommand.ROTATE_CAMERA_VERTICAL) * MouseSpeed * m_speedScale * m_invertedMouse;
        m_rotationY += InputManager.GetAnalogCommandValue(InputCommand.ROTATE_CAMERA_HORIZONTAL) * MouseSpeed * m_speedScale;
        m_rotationX = Mathf.Clamp(m_rotationX, CameraTiltRangeDown, CameraTiltRangeUp);
        // Keeps yaw within 0 to 360 so it does not grow without bound; pitch is clamped to the
        // tilt range instead.
        m_rotationY = Mathf.Repeat(m_rotationY, 360);
    }

    private void MousemoveCamera()
    {
        m_XAxis = Input.GetAxis("Mouse X") * MouseSpeed * m_speedScale; //get mouse movement on the x axis -1,1
        m_YAxis = Input.GetAxis("Mouse Y") * MouseSpeed * m_speedScale; //get mouse movement on the Y axis -1,1

        m_cameraNewTarget.transform.Translate(Vector3.right * CameraMovementSpeed * m_speedScale * m_XAxis, m_cameraTarget.transform);
        m_cameraNewTarget.transform.Translate(Vector3.forward * CameraMovementSpeed * m_speedScale * m_YAxis, m_cameraTarget.transform);
    }

    private void MoveCameraToTarget(Vector3 moveCameraTo)
    {
        m_cameraLocked = true;
        m_cameraNewTarget.transform.position = moveCameraTo;
        m_currentCameraDistance = CameraOrbitDistance;
    }

    private void MoveCameraToTarget(GameObject moveCameraTo)
    {
        if (moveCameraTo != null)
        {
            m_cameraLocked = true;
            m_cameraNewTarget.transform.position = moveCameraTo.transform.position;
            m_currentCameraDistance = CameraOrbitDistance;
        }
    }

    public void MoveCameraToTarget(Vector3 _target, float _rotX, float _rotY, float _distance)
    {
        if (!_debugCameraMode)
        {
            m_cameraNewTarget.transform.position = _target;
            m_rotationX = _rotX;
            m_rotationY = _rotY;
            m_currentCameraDistance = _distance;
        }
    }

    public void MoveCameraToTarget(Vector3 _target, float _rotX, float _distance)
    {
        if (!_debugCameraMode)
        {
            m_cameraNewTarget.transform.position = _target;
            m_rotationX = _rotX;
            m_currentCameraDistance = _distance;
        }
    }

    public void MoveCameraToTarget(float _rotX, float _rotY, float _distance)
    {
        m_rotationX = _rotX;
        m_rotationY = _rotY;
        m_currentCameraDistance = _distance;
    }

    public void MoveCameraToNewPosition(Vector3 _position)
    {
        m_cameraTarget.transform.LookAt(_position);
        // The target's look rotation is reversed to turn it into the orbit angles used by
        // CameraUpdate, which places the camera behind the target.
        m_rotationX = -Mathf.DeltaAngle(0f, m_cameraTarget.transform.rotation.eulerAngles.x);
        m_rotationY = Mathf.Repeat(m_cameraTarget.transform.rotation.eulerAngles.y + 180f, 360f);
        m_currentCameraDistance = Vector3.Distance(_position, m_cameraTarget.transform.position);
    }

    public void MoveCameraAndTarget(Vector3 _cameraPosition, Vector3 _cameraTarget)
    {
        m_cameraNewTarget.transform.position = _cameraTarget;

        // A temporary object gives the Euler angles of a look from the camera position to the
        // target; it is destroyed at the end of the method.
        GameObject _placeholder = new GameObject();
        Transform _transform = _placeholder.transform;

        _transform.Translate(_cameraPosition);
        _transform.LookAt(_cameraTarget);
        
        m_rotationX = _transform.transform.rotation.eulerAngles.x;
        m_rotationY = _transform.transform.rotation.eulerAngles.y;

        // eulerAngles returns 0 to 360, but the tilt clamp works on signed pitch, so a value like
        // 350 becomes -10.
        if (m_rotationX > 180)
        {
            m_rotationX -= 360;
        }

        m_currentCameraDistance = Vector3.Distance(_cameraPosition, _cameraTarget);

        // Runs the update at once so the desired position matches the new angles before the next
        // step.
        CameraUpdate();

        Destroy(_placeholder);
    }

    public void MoveCameraStraightToTarget(Vector3 _cameraTarget)
    {
        // Keeps the current approach direction and stops CameraOrbitDistance away from the target.
        // If the camera sits on the target, normalized gives a zero vector.
        Vector3 _cameraPosition = (transform.position - _cameraTarget).normalized;
        MoveCameraAndTarget(_cameraTarget + (_cameraPosition * CameraOrbitDistance), _cameraTarget);
    }

    #endregion
    private void CameraLookAt(Vector3 cameraLookTo)
    {
        m_cameraNewTarget.transform.position = cameraLookTo;
        m_currentCameraDistance = Vector3.Distance(m_cameraNewPosition.transform.position, cameraLookTo);
    }

    private void CameraLookAt(GameObject cameraLookTo)
    {
        if (cameraLookTo != null)
        {
            m_cameraNewTarget.transform.position = cameraLookTo.transform.position;
            m_currentCameraDistance = Vector3.Distance(m_cameraNewPosition.transform.position, cameraLookTo.transform.position);
        }
    }
}
