/*
 * Acts as a coarse trigger without relying on physics events: on each CentralDispatch update it
 * tests whether CheckPointManager.MimpiPosition lies inside this collider. It calls
 * OnCoarseTriggerEnter or OnCoarseTriggerExit only when that state changes. Subclasses override
 * these hooks or ReceiverUpdate; the collider is forced into trigger mode, and its bounds at Awake
 * become the dispatch region.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Trigger : MonoBehaviour {
    protected Vector3 _targetPosition;
    protected Collider _collider;
    protected bool _inTrigger;

    #region Public properties

    public bool inTrigger {
        get {
            return _inTrigger;
        }
    }

    public Collider collider {
        get {
            return _collider;
        }
    }

    public Vector3 targetPosition {
        get {
            return _targetPosition;
        }
    }

    #endregion

    private CentralDispatchReceiver receiver;

    /// <summary>
    /// Holds -1 for unknown, 1 for inside and 0 for outside. Because it is reset to -1 on enable,
    /// the first update after enabling fires either enter or exit.
    /// </summary>
    private int _lastInTrigger = -1;

    protected virtual void Awake() {
        _targetPosition = CheckPointManager.MimpiPosition;
        _inTrigger = false;
        _lastInTrigger = -1;

        _collider = this.GetComponent<Collider>();
        _collider.isTrigger = true;

        // The region is taken from the collider bounds at Awake, so it does not follow the
        // collider if the collider moves later.
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, _collider.bounds));
        // The delegate calls the virtual method, so subclass overrides such as WaterTrigger's run
        // on each receiver update.
        receiver.OnRecieverUpdate += delegate {
            ReceiverUpdate();
        };
    }

    protected virtual void OnEnable() {
        _targetPosition = CheckPointManager.MimpiPosition;

        _lastInTrigger = -1;
    }

    protected virtual void Start() {
        _targetPosition = CheckPointManager.MimpiPosition;
    }

    protected virtual void ReceiverUpdate() {
        _targetPosition = CheckPointManager.MimpiPosition;

        if(PhysicUtils.PointInsideCollider(_collider, _targetPosition)) {
            _inTrigger = true;
            if(_lastInTrigger != 1)
                OnCoarseTriggerEnter();
            _lastInTrigger = 1;
        } else {
            _inTrigger = false;
            if(_lastInTrigger != 0)
                OnCoarseTriggerExit();
            _lastInTrigger = 0;
        }
    }

    protected virtual void OnCoarseTriggerEnter() {
    }

    protected virtual void OnCoarseTriggerExit() {
    }

    protected virtual void OnDestroy() {
        receiver.Destroy();
    }

}
