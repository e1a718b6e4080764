/*
 * Shows a horizontal strip of hint objects that the player scrolls with touch drags, inertia and
 * snapping. Assigning hints rebuilds the strip: the children of foreground are destroyed, one
 * object per hint is placed snapInterval apart, and the count of unlocked hints and a starting
 * target are computed. Update moves a normalized scrollingPosition, where 0 centers the first hint
 * and 1 the last. It applies friction, edge springs and snapping, then shifts foreground and
 * derives currentIndex and canBuy. The finger handlers set isMouseDown and dragged, which decide
 * whether the drag code or the Update physics controls the position.
 */
using UnityEngine;

public class HintSelector : MonoBehaviour
{
    public GameObject hintBGPrefab;
    public GameObject foreground;

    [System.NonSerialized]
    [HideInInspector]
    public float foregroundLength;

    [System.NonSerialized]
    [HideInInspector]
    public int currentIndex;

    [System.NonSerialized]
    [HideInInspector]
    public int hintsLength;

    [System.NonSerialized]
    public int hintsUnlockedLength;

    [System.NonSerialized]
    [HideInInspector]
    public bool canBuy;
    /// <summary>
    /// Factor from horizontal finger delta to scrollingVelocity, so a released drag keeps moving as
    /// a fling.
    /// </summary>
    public float dragVelocity;
    /// <summary>
    /// Each frame velocity is divided by 1 + this value, so with 0.1 it drops by about 9% per frame
    /// whatever the frame time.
    /// </summary>
    public float noDragFriction;
    public float edgeBreakingSpeed;
    public float edgeReturningSpeed;

    /// <summary>
    /// Normalized position that may leave the range 0 to 1 during a drag or a fling; the edge
    /// spring in Update pulls it back.
    /// </summary>
    float scrollingPosition;
    float scrollingVelocity;
    /// <summary>
    /// Normalized target that Update eases toward while autoScroll is set.
    /// </summary>
    float finalDestination;

    bool isMouseDown;
    private bool dragged;

    /// <summary>
    /// World spacing between neighbouring hints, used both for placement and for foregroundLength.
    /// </summary>
    private float snapInterval = 4;
    public float snapSpeed = 10;

    private Vector3 foregroundInitialPosition;

    protected HintDef[] _hints;

    /// <summary>
    /// While true, Update eases toward finalDestination. A finger down clears it, and idle snapping
    /// then goes to the nearest hint.
    /// </summary>
    private bool autoScroll = false;

    public void Next()
    {
        if (hints != null && hints.Length > 0)
        {
            // Target fraction of the next hint: with 5 hints and currentIndex 2 it is 3 / 4 =
            // 0.75. Clamp01 holds it at 1 past the last hint.
            finalDestination = Mathf.Clamp01((currentIndex + 1) / (float)(hints.Length-1));
            scrollingVelocity = 0;
            // Velocity is zeroed and the position is pulled inside 0 to 1, so the edge spring does
            // not fight the eased approach.
            if (scrollingPosition < 0)
            {
                scrollingPosition = 0;
            }
            else if (scrollingPosition > 1)
            {
                scrollingPosition = 1;
            }
            autoScroll = true;
        }
    }

    public void Previous()
    {
        if (hints != null && hints.Length > 0)
        {
            finalDestination = Mathf.Clamp01((currentIndex - 1) / (float)(hints.Length-1));
            scrollingVelocity = 0;
            if (scrollingPosition < 0)
            {
                scrollingPosition = 0;
            }
            else if (scrollingPosition > 1)
            {
                scrollingPosition = 1;
            }
            autoScroll = true;
        }
    }

    /// <summary>
    /// Assigning rebuilds the strip at once through InternalUpdate, so changing the array's
    /// elements in place shows nothing until ForceUpdate is called.
    /// </summary>
    public HintDef[] hints
    {
        get
        {
            return _hints;
        }
        set
        {
            _hints = value;
            InternalUpdate();
        }
    }

#region Events

    Vector2 dragInitialPos;
    float dragInitialScrollingPosition;

    private void RemoveHints()
    {
        // The result includes foreground's own transform, which is skipped. All descendants,
        // grandchildren too, are passed to Destroy, which Unity carries out at the end of the
        // frame.
        Transform[] allGOs = foreground.GetComponentsInChildren<Transform>();
        if (allGOs == null)
            return;

        for (int i = 0; i < allGOs.Length; ++i)
        {
            if (allGOs[i] == foreground.transform)
            {
                continue;
            }

            Destroy(allGOs[i].gameObject);
        }
    }

    private void CreateHints()
    {
        Vector3 center = foreground.transform.position;

        for (int i = 0; i < _hints.Length; ++i)
        {
            if (_hints[i].unlocked)
            {
                // Hint i sits i * snapInterval right of foreground, so hint 3 with interval 4 is
                // 12 units right. UpdateScrollingPosition moves foreground left by the same scale.
                GameObject hint = (GameObject)Instantiate(_hints[i].hint, new Vector3(center.x + i * snapInterval, center.y, center.z), Quaternion.identity);
                hint.transform.parent = foreground.transform;
            }
            else
            {
                // A locked hint shows hintBGPrefab instead of its own object.
                GameObject hint = (GameObject)Instantiate(hintBGPrefab, new Vector3(center.x + i * snapInterval, center.y, center.z), Quaternion.identity);
                hint.transform.parent = foreground.transform;

                Renderer[] rends = hint.gameObject.GetComponentsInChildren<Renderer>();
                for (int j = 0; j < rends.Length; ++j)
                {
                    // Renderers are switched on only for the first hint or for a locked hint right
                    // after an unlocked one. Other locked backgrounds keep whatever the prefab
                    // sets.
                    if (i == 0)
                    {
                        rends[j].enabled = true;
                    }
                    else
                    {
                        if (i - 1 >= 0 && _hints[i - 1].unlocked)
                        {
                            rends[j].enabled = true;
                        }
                    }
                }
            }
        }
    }

    private void InternalUpdate()
    {
        RemoveHints();
        scrollingVelocity = 0;

        if (_hints != null)
        {
            CreateHints();

            int unlockedLength = 0;
            // Counting stops at the first locked hint: unlocked, unlocked, locked, unlocked gives
            // 2.
            for (int i = 0; i < _hints.Length; ++i)
            {
                if (_hints[i].unlocked)
                {
                    unlockedLength = Mathf.Clamp(i + 1, 0, _hints.Length);
                }
                else 
                break;
            }

            hintsUnlockedLength = unlockedLength;

            foregroundLength = (_hints.Length - 1) * snapInterval;
            if (foregroundLength == 0)
            {
                foregroundLength = 0.0001f;
            }

            hintsLength = _hints.Length;

            // With 5 hints and 2 unlocked, the target is (2 - 1) / 4 = 0.25, which centers the
            // last unlocked hint. All unlocked gives 1; none unlocked or a single hint gives 0.
            if (hintsLength - 1 > 0)
            {
                if (hintsUnlockedLength > 0)
                {
                    if (hintsUnlockedLength < _hints.Length)
                    {
                        finalDestination = (hintsUnlockedLength - 1) / (float)(hintsLength - 1);
                    }
                    else
                    {
                        finalDestination = 1;
                    }
                }
                else
                {
                    finalDestination = 0;
                }
            }
            else
            {
                finalDestination = 0;
            }
        }
        else
        {
            hintsUnlockedLength = 0;
            foregroundLength = 0;
            hintsLength = 0;
            finalDestination = 0;
        }

        // The position jumps straight to the target, so the strip opens already centered, and
        // autoScroll keeps it there until a touch.
        scrollingPosition = finalDestination;
        autoScroll = true;

    }

    public void ForceUpdate()
    {
        InternalUpdate();
    }

    /// <summary>
    /// Records foreground's position as the origin that every later offset in
    /// UpdateScrollingPosition is added to.
    /// </summary>
    void Start()
    {
        dragged = false;
        scrollingPosition = 0;
        scrollingVelocity = 0;
        foregroundInitialPosition = foreground.transform.position;
    }

    void Update()
    { 
        if (_hints == null)
        {
            return;
        }
        
        float deltaTime = Time.deltaTime;
        // Apply finger motion to scrolking boket;
        if (!dragged)
        {
            // During a drag OnDragMove sets the position directly, so velocity is not integrated.
            scrollingPosition += scrollingVelocity * deltaTime;
        }

        // Slowly friction stops boket
        scrollingVelocity /= 1 + noDragFriction;

        if (scrollingPosition < 0)
        {
            // If boket is out of <0, 1> range: if moved outside screen, bounce it back, else pull it to boundaries;

            if (scrollingVelocity < 0)
            {
                // Still moving outward: velocity is cut by overshoot * edgeBreakingSpeed, so at
                // -0.1 with 20 it gains 2 per frame toward 0. Otherwise the velocity is replaced
                // by a spring proportional to the overshoot.
                scrollingVelocity -= scrollingPosition * edgeBreakingSpeed;
            }
            else
            {
                scrollingVelocity = -scrollingPosition * edgeReturningSpeed;
            }
        }
        else if (scrollingPosition > 1)
        {
            // If boket is out of <0, 1> range: if moved outside screen, bounce it back, else pull it to boundaries;
            if (scrollingVelocity > 0)
            {
                scrollingVelocity -= (scrollingPosition - 1) * edgeBreakingSpeed;
            }
            else
            {
                scrollingVelocity = -(scrollingPosition - 1) * edgeReturningSpeed;
            }
        }
        else if (!dragged)
        {
            if (autoScroll)
            {
                // Each frame closes snapSpeed * deltaTime of the remaining gap to the target.
                scrollingPosition += (finalDestination - scrollingPosition) * snapSpeed * deltaTime;
            }
            else if (_hints.Length > 1)
            {
                // Snaps to the nearest hint: with 5 hints and position 0.6, round(0.6 * 4) = 2,
                // giving 2 / 4 = 0.5.
                float offset = _hints.Length - 1;
                float centered = Mathf.RoundToInt(scrollingPosition * offset) / (offset);

                scrollingPosition += (centered - scrollingPosition) * deltaTime * snapSpeed;
            }
        }

        UpdateScrollingPosition();

        // Position 0.6 with 5 hints gives index 2. The clamp keeps the index valid while the
        // position overshoots an edge.
        currentIndex = Mathf.Clamp(Mathf.RoundToInt(scrollingPosition * (hintsLength - 1)),0, hintsLength - 1);
        if (currentIndex == hintsUnlockedLength)
        {
            canBuy = true;
        }
        else {
            canBuy = false;
        }

    }

    /// <summary>
    /// Overshoot is drawn at half size, so -0.2 shows as -0.1 and 1.2 as 1.1. With foregroundLength
    /// 16, position 0.5 shifts foreground 8 units left.
    /// </summary>
    void UpdateScrollingPosition()
    {
        float tempPosition = scrollingPosition;

        if (tempPosition < 0)
        {
            tempPosition *= 0.5f;
        }
        else if (tempPosition > 1)
        {
            tempPosition = 1 - (1 - tempPosition) * 0.5f;
        }

        foreground.transform.position = foregroundInitialPosition + new Vector3(tempPosition * -foregroundLength, 0, 0);
    }

    void OnEnable()
    {
        // Each subscription is removed in OnDisable, so a disabled selector gets no finger events.
        FingerGestures.OnFingerDown += OnFingerDown;

        // We subscribe to the event in order to support drag state
        FingerGestures.OnDragBegin += OnDragBegin;
        FingerGestures.OnDragMove += OnDragMove;
        // Any finger lifting calls OnDragEnd, which is not gated on isMouseDown.
        FingerGestures.OnFingerUp += OnDragEnd;

    }

    void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;

        // We subscribe to the event in order to support drag state
        FingerGestures.OnDragBegin -= OnDragBegin;
        FingerGestures.OnDragMove -= OnDragMove;
        FingerGestures.OnFingerUp -= OnDragEnd;
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if (_hints == null)
        {
            return;
        }

        RaycastHit hit;
        if (CameraManager.raycast(fingerPos, out hit))
        {
            // Only a touch whose raycast hits this object's own collider starts an interaction. It
            // stops inertia, cancels autoScroll and freezes the target, and the drag handlers
            // ignore drags unless this has set isMouseDown.
            if (gameObject == hit.collider.gameObject)
            {
                isMouseDown = true;
                autoScroll = false;
                dragged = true;
                scrollingVelocity = 0;
                finalDestination = scrollingPosition;
             }
        }
    }

    #region Drag Handling

    void OnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
        if (_hints == null || !isMouseDown)
        {
            return;
        }
        dragged = true;
        scrollingVelocity = 0;
        // Start screen point and scroll position are anchors; each move is computed absolutely
        // from them rather than by summing deltas.
        dragInitialPos = startPos;
        dragInitialScrollingPosition = scrollingPosition;
        finalDestination = scrollingPosition;
    }

    void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (_hints == null || !isMouseDown)
        {
            return;
        }
        // Only horizontal movement needed: we update velocity to make it move or bounce if reach boundaries
        scrollingVelocity = delta.x * dragVelocity;

        // Apply movment to boket:
        // Convert screen coords to world-space;
        if (foregroundLength != 0)
        {
            // Screen points are mapped to the z = 0 world plane. The world x distance is divided
            // by -foregroundLength because foreground moves left as position rises: dragging 4
            // units left with length 16 adds 0.25.
            scrollingPosition = (dragInitialScrollingPosition + (WorldFromScreen(fingerPos).x - WorldFromScreen(dragInitialPos).x) / -foregroundLength);
        }

        finalDestination = scrollingPosition;

        // Applied at once instead of waiting for the next Update.
        UpdateScrollingPosition();
    }

    void OnDragEnd(int fingerIndex, Vector2 fingerPos, float timeHeld)
    {
        // Hands control back to Update's physics. autoScroll stays false, so the strip settles on
        // the nearest hint after any fling.
        dragged = false;
        isMouseDown = false;
    }

    Vector3 WorldFromScreen(Vector2 screenPosition)
    {
        Ray ray = CameraManager.GetCamera(CameraManager.CameraType.hud).ScreenPointToRay(screenPosition);
        // Intersects the hud camera ray with the z = 0 plane at distance t = -origin.z /
        // direction.z.
        return ray.GetPoint(-ray.origin.z / ray.direction.z);
    }

    #endregion

#endregion

}
