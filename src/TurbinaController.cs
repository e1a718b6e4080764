/*
 * Controls a turbine body the player drags with a finger until it touches its TurbinaHolder
 * trigger. There it snaps, stops moving, and swaps colliders so that touches reach the rotator
 * instead. Each late update reports the rotator angle to indicator listeners. Once the rotation
 * ratio passes 0.95, turnOn starts the shake and rotor animations, audio, flow controllers and
 * particles. reset undoes the snap, returns to the start position and calls TurnOff.
 */
using UnityEngine;

public class TurbinaController : ObjectFingerMoverGrav, Indicable {
    
    public TurbinaHolder snapPoint;
    public EffectAudio snapAudio;

    public Animation shakeAnimator;
    public Animation rotorAnimator;
    public EffectAudio rotorAudio;

    public WheelRotator rotator;
    public bool motorIsOn;

    public FlowController[] vitr;
    public ParticleSystem[] particles;

    public CameraTrigger camTriggerA;
    public CameraTrigger camTriggerB;

    /// <summary>
    /// Clip names played on rotorAnimator: idle while stopped, rotate while the motor runs.
    /// </summary>
    protected string idleAnim = "turbina_vrtule_idle";
    protected string rotationAnim = "turbina_vrtule_rotate";

    protected Vector3 startPos = Vector3.zero;

    #region Indicable implementation
    public event onValueChangedHandler onValueChanged;
    public event onMinMaxChangedHandler onMinMaxChanged;

    /// <summary>
    /// The indicator shows the rotator angle in the range 0 to maxAngle, and is active only while
    /// the rotator is movable.
    /// </summary>
    public float getVal() {
        return rotator.angle;
    }

    public float getMax() {
        return rotator.maxAngle;
    }

    public float getMin() {
        return 0;
    }

    public bool isIndicable() {
        return rotator.movable;
    }
    #endregion

    /// <summary>
    /// The motorIsOn guard makes turnOn fire once per run; only TurnOff, called from reset, clears
    /// it.
    /// </summary>
    public override void DispatchOnLateUpdate() {
        base.DispatchOnLateUpdate();
        if (onValueChanged != null) {
            onValueChanged(getVal());
        }
        float ratio = rotator.getRotationRatio();
        if (!motorIsOn && ratio > 0.95f) {
            turnOn();
        }
    }

    /// <summary>
    /// Null entries in vitr and particles are skipped, so the arrays may have empty slots.
    /// </summary>
    public void turnOn() {
        motorIsOn = true;
        shakeAnimator.Play();
        rotorAnimator.Play(rotationAnim);
        rotorAudio.Play();
        foreach (FlowController f in vitr) {
            if (f == null) { continue; }
            f.turnOn();
        }
        foreach (ParticleSystem p in particles) {
            if (p == null) { continue; }
            p.gameObject.active = true;
            p.enableEmission = true;
            p.Play();
        }
    }

    public void TurnOff() {
        motorIsOn = false;
        shakeAnimator.Rewind();
        shakeAnimator.Stop();
        rotorAnimator.Play(idleAnim);
        foreach (FlowController f in vitr) {
            if (f == null) { continue; }
            f.turnOff();
        }

        foreach (ParticleSystem p in particles) {
            if (p == null) { continue; }
            p.gameObject.active = false;
            p.enableEmission = false;
            p.Stop();
        }
    }

    /// <summary>
    /// The rotator's collider starts disabled so that touches hit the body until it is snapped.
    /// </summary>
    public override void Awake() {
        startPos = this.transform.position;
        base.Awake();
        rotator.collider.enabled = false;
        this.collider.enabled = true;
    }

    /// <summary>
    /// Enables trigger A and disables B on both the GameObject and the component.
    /// </summary>
    private void SwitchCameraTriggers() {
        camTriggerA.gameObject.active = true;
        camTriggerA.enabled = true;
        camTriggerB.enabled = false;
        camTriggerB.gameObject.active = false;
    }

    /// <summary>
    /// Parenting to the holder with zero local offset places the turbine in the socket. Setting
    /// destination, movable and fingerDown ends any drag, and rewinding then sampling poses the
    /// rotor at frame zero. The collider swap and setSolved(true) hand interaction over to the
    /// rotator.
    /// </summary>
    public void snap() {
        SwitchCameraTriggers();
        snapAudio.Play();
        transform.parent = snapPoint.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        destination = transform.position;
        movable = false;
        fingerDown = -1;
        stopObject();
        rigidbody.useGravity = false;
        rotator.collider.enabled = true;
        this.collider.enabled = false;
        rotorAnimator.Rewind();
        rotorAnimator.Stop();
        rotorAnimator.Sample();
        rotator.setSolved(true);
    }

    /// <summary>
    /// The inverse of snap: unparents, restores the start position, zeroes the rotator angle and
    /// stops motor effects.
    /// </summary>
    public void reset() {
        transform.parent = null;
        transform.position = startPos;
        transform.localRotation = Quaternion.identity;
        destination = transform.position;
        movable = true;
        fingerDown = -1;
        stopObject();
        rigidbody.useGravity = false;
        rotator.collider.enabled = false;
        this.collider.enabled = true;
        rotorAnimator.Play(idleAnim);
        rotorAudio.Stop();
        rotator.setSolved(false);
        rotator.destAngle = 0;
        rotator.angle = 0;
        TurnOff();
    }

    /// <summary>
    /// The holder is matched by name; movable keeps an already snapped turbine from snapping again.
    /// </summary>
    private void OnTriggerEnter(Collider col) {
        if (col.name == snapPoint.name && movable && snapPoint.holdEnabled) {
            snap();
        }
    }

    /// <summary>
    /// The finger is captured even when snapped; the grab offsets objectTouched and scrCenterDif
    /// are recorded, but the turbine moves only while movable.
    /// </summary>
    protected override void onFingerDown(int finger, Vector2 coords) {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit) && colider == hit.collider.gameObject) {
            fingerDown = finger;
            objectTouched = hit.point - movableObject.transform.position;
            Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
            Vector3 screenPos = cam.WorldToScreenPoint(movableObject.transform.position);
            scrCenterDif = (Vector2)screenPos - coords;
            if (movable)
                moveObject(coords);
            stopObject();
            rigidbody.useGravity = false;
        }
    }

    protected override void onFingerUp(int finger, Vector2 coords, float time) {
        if (finger == fingerDown) {
            stopObject();
            //if not picked up from socket (and not movable), the turbine was destroyed - do not set gravity
            if (movable)
                rigidbody.useGravity = true;
        }

        base.onFingerUp(finger, coords, time);
    }

    protected override void stopObject() {
        if (movableObject == null)
            return;

        // stop the update by setting destination same as position
        destination = movableObject.transform.position;

        // if physic rigidbody is creating inertia, stop physic calculations as well
        if (rigidbody != null && !rigidbody.isKinematic) {
            // Only non-kinematic bodies carry velocity worth clearing.
            rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Poses the object at the clip's first frame without playing it: full weight at time 0, one
    /// sample, then the clip is disabled.
    /// </summary>
    protected void resetAnimClip(Animation animToReset, string clipToReset) {
        animToReset[clipToReset].time = 0;
        animToReset[clipToReset].weight = 1.0f;
        animToReset[clipToReset].enabled = true;
        animToReset.Sample();
        animToReset[clipToReset].enabled = false;
    }
}
