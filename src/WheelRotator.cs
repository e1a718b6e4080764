/*
 * Turns a wheel by touch drag. A finger pressed on this object's collider is tracked, and each
 * move turns the change in the touch's direction around the wheel's screen centre into a change of
 * destAngle, clamped to 0..maxAngle. LateUpdate then moves angle toward destAngle through the
 * Rigidbody's angular velocity, through MoveRotation when it is kinematic, or through
 * Transform.Rotate when there is none. onMaxValue fires near maxAngle, and a separate lock
 * animation wobbles the child graphics.
 */
using UnityEngine;

public class WheelRotator : TouchButton 
{
    protected float lastZAngle;
    protected Vector3 lastUp;

    public float angle = 0;
    public float maxAngle = 360;
    public float destAngle = 0;
    public EffectLight solvedIndicator;
    
    public delegate void onMaxEventHandler( WheelRotator target );
    public event ButtonRelease onPressed;
    public event onMaxEventHandler onMaxValue;

    protected float touchDownAngle;
    /// <summary>
    /// Gap in degrees below which LateUpdate treats angle as having reached destAngle.
    /// </summary>
    protected float rozdiloBuffer = 0.1f;
    public GameObject movableObject;
    public bool movable = true;
    public bool stopOnFingerUp = false;
    public bool upOnly = false;
    public float moveSpeed = 8;

	protected Quaternion RBrot;
	protected Rigidbody rigBody;

	protected Vector2 centerToTouched;
	protected Vector2 centerToTouchMoved;

	protected float lockedAnimationElapsed;
	protected float lockedAnimationDuration = 0.5f;

    public override void Awake()
    {
		useGUILayout = false;
		lockedAnimationElapsed = lockedAnimationDuration;
        if(movableObject == null)
        {
            movableObject = gameObject;
        }
        lastZAngle = movableObject.transform.localRotation.eulerAngles.z;
        lastUp = movableObject.transform.up;
        rigBody = movableObject.GetComponent<Rigidbody>();
        if (rigBody != null)
        {
            RBrot = rigBody.rotation;
        }
        // The touch hit test compares against this object, so the collider must be on it even when
        // movableObject is another object.
        colider = gameObject;
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerMove += onFingerMove;
        FingerGestures.OnFingerUp += onFingerUp;
    }

    public override void OnDestroy()
    {
        FingerGestures.OnFingerDown -= onFingerDown;
        FingerGestures.OnFingerMove -= onFingerMove;
        FingerGestures.OnFingerUp -= onFingerUp;
        fingerDown = -1;
    }

    public float getRotationRatio()
    {
        return angle / maxAngle;
    }
    
    public void reset()
    {
        Debug.Log("resetting kolo");
        angle = 0;
        destAngle = 0;
        setSolved(false);
        movableObject.transform.rotation = Quaternion.identity;
    }

    protected override void onFingerDown(int finger, Vector2 coords)
    {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit)
            && colider == hit.collider.gameObject)
        {
            fingerDown = finger;
            // Drags are measured from the target angle at touch time, and the vector from the
            // wheel's screen centre to the touch is the baseline for the first move.
            touchDownAngle = destAngle;

            Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
            Vector3 screenPos = cam.WorldToScreenPoint(movableObject.transform.position);
			
            centerToTouched = coords - (Vector2)screenPos;

            if (onPressed != null)
            {
                onPressed();
            }
        }
    }

    protected float angleDif(Vector3 a, Vector3 b)
    {
        Quaternion tmp;
        tmp = new Quaternion();
        tmp.SetFromToRotation(a, b);
        // Turns the from-to rotation's z angle into a signed value in -180..180; e.g. a z of 30
        // gives 330, shifted to -30, while a z of 330 gives 30.
        float dif = (360 - tmp.eulerAngles.z);
        if (dif > 180)
        {
            dif -= 360;
        }
        return dif;
    }

    protected virtual void onFingerMove(int finger, Vector2 coords)
    {
        if (finger == fingerDown && movable)
        {
            Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
            Vector3 screenPos = cam.WorldToScreenPoint(movableObject.transform.position);
            
            centerToTouchMoved = coords - (Vector2)screenPos;
            float zmena = angleDif(centerToTouched, centerToTouchMoved);
            // With upOnly, a positive difference, which would lower destAngle, is dropped, so the
            // wheel only winds forward.
            if (upOnly && zmena > 0)
            {
                zmena = 0;
            }
            destAngle -= zmena;
            clampDestinationAngle();
            
            // Each move is measured from the previous touch, so the differences add up over a drag
            // without wrapping at 180.
            centerToTouched = centerToTouchMoved;
        }
    }

    protected override void onFingerUp(int finger, Vector2 coords, float time)
    {
        if (finger == fingerDown)
        {
            fingerDown = -1;
            if(stopOnFingerUp)
            {
                // Stops the wheel where it is instead of letting it finish turning.
                destAngle = this.angle;
            }
        }
    }

    protected float computeRotSpeed()
    {
        float rozdil = destAngle - angle;
        // Proportional to the gap; e.g. 90 degrees left, moveSpeed 8 and a fixed step of 0.02 give
        // 90 * 8 * 0.02 * 0.1 = 1.44, used as angular velocity about z.
        float speed = rozdil * moveSpeed * Time.fixedDeltaTime * 0.1f;
        return speed;
    }

    void LateUpdate()
    {
		if(Mathf.Abs(destAngle - angle) > rozdiloBuffer)
		{
			if( rigBody != null)
			{
				if(!rigBody.isKinematic)
				{
					float change = movableObject.transform.localRotation.eulerAngles.z;
					// For a physics-driven wheel, angle is read back from how far the up vector
					// turned in the xy plane since the last frame, so it follows the actual
					// rotation.
					float rotBetween = MyMath.xyPlaneAngle(lastUp, movableObject.transform.up);
					lastUp = movableObject.transform.up;
					
					angle += rotBetween;
					
					lastZAngle = change;
					rigBody.angularVelocity = new Vector3(0,0,computeRotSpeed());
				}
				else
				{//pokud mam kinematic vypočítám si svoji rotaci sam
					// For a kinematic body, angle is advanced here and the body is then set to
					// that absolute angle.
					executeRotation(); //toaneb zvyšuju angle
					Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
					rigBody.MoveRotation(rot);
					
				}
			}
			else
			{//gameobject nemá rigidBody, toceni pomoci rotate
				float rotation = executeRotation();
				movableObject.transform.Rotate(new Vector3(0,0,rotation));
				//angle mam spočítaný uz predtim;
			}	
		}
		else if(rigBody != null && !rigBody.isKinematic)
		{
			rigBody.angularVelocity = Vector3.zero;
			Debug.Log("stopuju rotaci");
		}
    }

    protected virtual void Update()
    {
		if(lockedAnimationElapsed < lockedAnimationDuration)
		{
			lockedAnimationElapsed += Time.deltaTime;
			float sinusProgress = lockedAnimationElapsed / lockedAnimationDuration;
			// Half a sine wave, going 0 to 45 degrees and back over lockedAnimationDuration; e.g.
			// 0.25 s into 0.5 s gives 45.
			float degrees = 45 * Mathf.Sin(sinusProgress * Mathf.PI);
			RotateOnlyGraphics(new Vector3(0,0,degrees));
		}

    }

    protected float executeRotation()
    {
        float diference = destAngle - angle;

        float amount = moveSpeed * Time.deltaTime;
        // Snaps to destAngle when this frame's step would overshoot; e.g. with moveSpeed 8 and a
        // frame of 0.02 s the step is 0.16, so 3 degrees left moves 0.16, while 0.1 left snaps and
        // returns 0.1.
        if (amount >= Mathf.Abs(diference))
        {
            angle = destAngle;
            checkMaxed();
            return diference;
        }
        float rotSpeed = amount * MyMath.sign(diference);

        angle += rotSpeed;
        checkMaxed();
        return rotSpeed;
    }

    protected void checkMaxed()
    {
        if (onMaxValue != null)
        {
            // Fires on every call while angle stays at or above maxAngle - 1, not just once.
            if (angle >= maxAngle - 1.0f)
            {
                onMaxValue(this);
            }
        }
    }

    protected void clampDestinationAngle()
    {
        if (destAngle < 0)
        {
            destAngle = 0;
        }
        if (destAngle > maxAngle)
        {
            destAngle = maxAngle;
        }
    }

    public void setSolved(bool how)
    {
        // true makes the wheel movable and turns the indicator on, and false locks it and turns
        // the indicator off; reset therefore leaves the wheel locked.
        movable = how;
        if (solvedIndicator == null)
        {
            return;
        }
        if (movable)
        {
            solvedIndicator.turnOn();
        }
        else
        {
            solvedIndicator.turnOff();
        }
    }

	protected void RotateOnlyGraphics(Vector3 eulerAngles)
	{
		// Only direct children are set, to an absolute local angle, so the wheel's own rotation
		// and angle stay unchanged.
		foreach (Transform child in transform)
		{
		  child.localEulerAngles = eulerAngles;
		}
	}

	public void StopLockAnimation()
	{
		lockedAnimationElapsed = lockedAnimationDuration;
		RotateOnlyGraphics(Vector3.zero);
	}

	public void PlayLockAnimation()
	{
		if(lockedAnimationElapsed >= lockedAnimationDuration)
		{
			lockedAnimationElapsed = 0;
		}
	}

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.1f);

        Gizmos.color = Color.blue;
        Ray ray = new Ray(transform.position, transform.up);
        Gizmos.DrawRay(ray);

		
		Gizmos.color = Color.red;
		Ray ray2 = new Ray(transform.position, centerToTouched);
		Gizmos.DrawRay(ray2);
		
		Gizmos.color = Color.yellow;
		Ray ray3 = new Ray(transform.position, centerToTouchMoved);
		Gizmos.DrawRay(ray3);
    }

}
