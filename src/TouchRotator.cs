/*
 * Turns the center transform about its local z axis while a finger drags across touchCollider. The
 * finger handlers only record touch points, projected into world space at the pivot's depth.
 * Update turns the motion between frames into a signed angle, adds it to currentAngle, clamps the
 * result to [minAngle, maxAngle] and lerps the rotation toward it. After release, the last frame's
 * step keeps being added each frame, multiplied by friction each frame, so it dies away. Reset snaps back to the angle set in the
 * inspector.
 */
using UnityEngine;

public class TouchRotator : MonoBehaviour
{
    public Collider touchCollider;
    public float maxAngle = 360;
    public float minAngle = 0;
    public float currentAngle;
    [HideInInspector][SerializeField]
    protected float originalAngle;
    public float friction;
    public float speed = 10;
    
    private Vector3 fingerDownCoords;
    private Vector3 fingerMoveCoords;
    private Vector3 lastFingerMoveCoords;
    private Vector3 fingerMoveDelta;
    /// <summary>
    /// Degrees added in the last dragging frame. Finger up leaves it unchanged, so the coasting
    /// branch of Update reuses it, scaling it by friction each frame.
    /// </summary>
    private float angleMoveDelta;
    
    private Camera mainCamera;
    private Camera hudCamera;
    
    public Transform center;
    
    public bool Moveable = true;
    
    private bool userMoving = false;
    /// <summary>
    /// Id of the finger that began a drag on touchCollider, or -1 when there is none. Moves and
    /// releases from other fingers are ignored.
    /// </summary>
    private int fingerDown = -1;
    
    void OnValidate()
    {
        originalAngle = currentAngle;
    }
    
    void Awake()
    {
        // With nothing assigned, the object rotates itself and is touched through its own
        // collider.
        if (center == null) center = transform;
        if (touchCollider == null) touchCollider = collider;
        mainCamera = CameraManager.GetCamera(CameraManager.CameraType.main);
        hudCamera = CameraManager.GetCamera(CameraManager.CameraType.hud);
    }
    
    void OnEnable()
    {
        userMoving = false;
        fingerDown = -1;
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerMove += OnFingerMove;
        FingerGestures.OnFingerUp += OnFingerUp;
    }
    
    void OnDisable()
    {
        userMoving = false;
        angleMoveDelta = 0;
        fingerDown = -1;
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerMove -= OnFingerMove;
        FingerGestures.OnFingerUp -= OnFingerUp;
    }
    
    public void Reset()
    {
        angleMoveDelta = 0;
        fingerDown = -1;
        userMoving = false;
        currentAngle = originalAngle;
        // Sets the rotation directly rather than lerping, so a restart shows the original angle at
        // once.
        center.localRotation = Quaternion.Euler(0,0,currentAngle);
    }
    
    protected void OnFingerDown(int finger, Vector2 coords)
    {
        if(!Moveable) return;
        RaycastHit hit;
        // Only a touch whose raycast hits touchCollider starts a drag.
        if (CameraManager.raycast(coords, out hit) && touchCollider == hit.collider)
        {
            fingerDown = finger;
            userMoving = true;
            angleMoveDelta = 0;
            // This z distance from camera to pivot is the depth for ScreenToWorldPoint, so touch
            // points lie in the pivot's plane.
            float dist = Mathf.Abs(mainCamera.transform.position.z - center.position.z);
            // All three points start equal, so the first Update sees no movement and adds no
            // angle.
            lastFingerMoveCoords = fingerMoveCoords = fingerDownCoords = mainCamera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, dist));
            fingerMoveDelta = Vector2.zero;
        }
    }

    protected void OnFingerMove(int finger, Vector2 coords)
    {
        if(!Moveable) return;
        if(finger != fingerDown)
            return;
        userMoving = true;
        float dist = Mathf.Abs(mainCamera.transform.position.z - center.position.z);
        fingerMoveCoords = mainCamera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, dist));
    }

    protected void OnFingerUp(int finger, Vector2 coords, float time)
    {
        if(!Moveable) return;
        if(finger == fingerDown)
        {
            fingerDown = -1;
            userMoving = false;
            float dist = Mathf.Abs(mainCamera.transform.position.z - center.position.z);
            lastFingerMoveCoords = fingerMoveCoords = mainCamera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, dist));
            fingerMoveDelta = Vector2.zero;
        }
    }

    void Update()
    {
        if (Moveable)
        {
            if (userMoving)
            {
                fingerMoveDelta = fingerMoveCoords - lastFingerMoveCoords;
                
                // The sign comes from Maths.AngleSigned of the movement against the
                // pivot-to-midpoint vector about Vector3.forward. It is negated, and it picks the
                // direction of rotation.
                float dir = -Mathf.Sign(Maths.AngleSigned(fingerMoveDelta, Vector3.Lerp(fingerMoveCoords, lastFingerMoveCoords, 0.5f) - center.position, Vector3.forward));
                // Vector3.Angle is unsigned (0 to 180). For example, with the pivot at the origin,
                // a move from (1,0) to (0,1) gives 90, which dir then signs.
                angleMoveDelta = Vector3.Angle(fingerMoveCoords - center.position, lastFingerMoveCoords - center.position) * dir;
            
                currentAngle += angleMoveDelta;
            }
            else
            {
                // With friction 0, the angle stays where the finger left it.
                currentAngle += (angleMoveDelta *= friction);
            }
        }

        // The clamp runs even when the object is not Moveable. With the defaults, 370 becomes 360.
        currentAngle = Mathf.Clamp(currentAngle, minAngle, maxAngle);
        // For example, at speed 10 and a 0.02 s frame, 0.2 of the remaining gap closes each frame.
        // Quaternion.Lerp clamps a factor above 1, so the rotation then snaps.
        center.localRotation = Quaternion.Lerp(center.localRotation, Quaternion.Euler(0, 0, currentAngle), speed * Time.deltaTime);

        // Makes the next frame's delta cover only movement since this frame.
        lastFingerMoveCoords = fingerMoveCoords;
    }
}
