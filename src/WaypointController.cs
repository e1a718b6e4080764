using UnityEngine;

public class WaypointController : MonoBehaviour {
    
    /// <summary>
    /// Representation of pre-defined behaviours for WaypointController objects.
    /// </summary>
    public enum WaypointBehaviour {
        /// <summary>
        /// Waypoint will move once and stay on the final waypoint position.
        /// </summary>
        ONCE,

        /// <summary>
        /// Waypoint will move in a endless loop.
        /// </summary>
        LOOP,

        /// <summary>
        /// Waypoint will move back and forth.
        /// </summary>
        PINGPONG
    }

    /// <summary>
    /// The list of waypoints the WaypointController object will follow.
    /// </summary>
    public Transform[] waypoints;

    /// <summary>
    /// The target object the WaypointController will move.
    /// If not set, the WaypointController does not move anything.
    /// </summary>
    public Transform target;

    /// <summary>
    /// The WaypointController's default behaviour.
    /// </summary>
    public WaypointBehaviour behaviour = WaypointBehaviour.PINGPONG;

    /// <summary>
    /// The objects default speed value.
    /// </summary>
    public float speed = 10;

    /// <summary>
    /// If set, the speed of the object will follow the values set in this curve.
    /// </summary>
    public AnimationCurve animationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    /// <summary>
    /// Shows the current waypoint id.
    /// For external access might no be stable in the future.
    /// </summary>
    public int currentWaypointIndex = 0;

    /// <summary>
    /// The bounds in wich this Waypoint object should move relative to its transform position.
    /// If the WaypointController moves out of the frustum the camera directly attached to the controller will stop moving.
    /// This is usefull if you have to move objects over a greate disctance that are visible to the camera, in a performance critical enviroment.
    /// Setting the bounds to <code>Vector3(0.0f, 0.0f, 0.0f)</code> will have the same effect as disabling the component.
    /// </summary>
    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1.0f, 1.0f, 0.01f));
        
    private Transform lastWaypoint;
    private Transform currentWaypoint;
    private float elapsedTime = 0.0f;
    
    /// <summary>
    /// flag to determine wheter to increment currentWaypointIndex or lower it to current index - 1
    /// </summary>
    private bool loopNext = true;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// calls Reset(), which inits the Waypoint object.
    /// </summary>
    void Awake() {
        Reset();
    }

    /// <summary>
    /// Inits the Waypoint's target and waypoints for the next run.
    /// </summary>
    void Reset() {
        loopNext = true;
        elapsedTime = 0.0f;
        currentWaypointIndex = 0;
        if (waypoints != null) {
            if (waypoints.Length > 0) {
                lastWaypoint = currentWaypoint = waypoints[0];
            }
            else {
                // no waypoints, but target  - never move
                lastWaypoint = currentWaypoint = target;
            }
            
            if (target != null && currentWaypoint != null) {
                target.transform.position = currentWaypoint.position;
            }
        }
    }

    void ClampWaypointIndex() {
        currentWaypointIndex = Mathf.Clamp(currentWaypointIndex, 0, waypoints.Length - 1);
    }

    /// <summary>
    /// Update is called once per Frame.
    /// </summary>
    void Update() {
        if (target == null) {
            return;
        }

		if (!CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size)) {
            return;
        }
        
        int length = waypoints.Length;
        if (length == 0) {
            return;
        }
        
        ClampWaypointIndex();

        if (target.position == waypoints[currentWaypointIndex].position) {
            lastWaypoint = waypoints[currentWaypointIndex];

            switch (behaviour) {
                case WaypointBehaviour.ONCE:
                    // Stay at last position when done
                    if (currentWaypointIndex < length) {
                        currentWaypointIndex++;
                    };
                    break;

                case WaypointBehaviour.LOOP:
                    // Start at first waypoint on end reached
                    if (currentWaypointIndex >= length - 1) {
                        currentWaypointIndex = 0;
                    } else {
                        currentWaypointIndex++;
                    }
                    break;

                case WaypointBehaviour.PINGPONG:
                    // Move back and forth
                    if (currentWaypointIndex >= length - 1) {
                        loopNext = false;
                    } else if (currentWaypointIndex <= 0) {
                        loopNext = true;
                    }

                    if (loopNext) {
                        currentWaypointIndex++;
                    } else {
                        currentWaypointIndex--;
                    }
                    break;
            }
            ClampWaypointIndex();            

            currentWaypoint = waypoints[currentWaypointIndex];
            elapsedTime = 0.0f;
        }
        else {
            elapsedTime += Time.deltaTime;

            float timeToLerp = Vector3.Distance(lastWaypoint.position, currentWaypoint.position) / speed;
            if (timeToLerp > 0.0f) {
                target.transform.position = Vector3.Lerp(lastWaypoint.position, currentWaypoint.position, animationCurve.Evaluate(elapsedTime / timeToLerp));
            }
        }
    }

    /// <summary>
    /// This Function is called when a gizmo is drawn.
    /// Visualizes the current waypoint settings.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.cyan;
        if (waypoints != null && waypoints.Length > 0) {
            Transform lastTransform = null;
            for(int i = 0; i < waypoints.Length; i++) {
                if (i != 0) {
                    Gizmos.DrawLine(lastTransform.position, waypoints[i].position);
                }
                lastTransform = waypoints[i];
            }
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
