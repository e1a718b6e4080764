/*
 * Moves a Rigidbody character in the XY plane from input, with walking, jumping, swimming,
 * slope-following and tilting. Collision callbacks store contact points and normals in parallel
 * arrays. On the next FixedUpdate, evaluateDoteky reads them to decide grounding, floor angle and
 * tilt, and the stored count is then reset. Update reads input, turns the body toward tiltAngle,
 * and picks animations and particles. FixedUpdate turns input into velocity-change forces and jump
 * or swim velocities. The two share grounded, tiltAngle, lastRight and gravityMass, and unground
 * clears the grounding state from either path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MIMPI implementation of the motor. 
/// It has 2-frame delay: first frame it stores contact points, next frame it analyses them and acts.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class MimpiMotorRigid : BaseMotor {
	/// <summary>
	/// Horizontal input must last longer than this many seconds before it moves the body, unless
	/// jumping or in liquid. It is also the minimum gap between single walking particles.
	/// </summary>
	private const float minTapTime = 0.1f;
	public delegate void OnGroundedDelegate();
	public OnGroundedDelegate OnGroundedhandler;

	public delegate void OnUnGroundedDelegate();
	public OnUnGroundedDelegate OnUnGroundedhandler;

	public ParticleSystem particles;
	/// <summary>
	/// time without movement before the idle animation starts
	/// </summary>
	public float idleTimeout = 0.5f;
	/// <summary>
	/// Sum of the scanned contact normals that did not count as ground on their own; used as a
	/// combined normal when two or more contacts exist.
	/// </summary>
	public Vector3 ultraNormal = Vector3.zero;
	public bool correctFlight = true;
	public float flyAccelMultiplier = 4f;
	public float flyAccelMultiplierChange = 16f;
	public float maxUngroundedJumpTime = 0.2f;
	public float minUngroundedJumpTime = 0.1f;
	public float fallAnimDelay = 0.03f;
	public float maxSwimWaitTime = 0.26f;
	public float maxSwimWaitTime2 = 0.18f;
	public int maxSwimsToSwimFaster = 4;
	public bool accelerated = true;
	public bool accelSnapChange = true;
	/// <summary>
	/// Largest change per second of the smoothed input axis. At a fixedDeltaTime of 0.02 the step
	/// is 0.0686, so going from 0 to 1 takes 15 steps.
	/// </summary>
	public float accelMaxChange = 3.43f;
	public bool naklaneni = true;
	public float slopeLimitAngle = 45;
	public float rotationLimit = 30;
	public bool rotuj = true;
	public bool interpolateRotation = true;
	public float tiltingSpeed = 30;
	public Vector3 pushVelocity = Vector3.zero;
	protected float lastVelocityY;
	public float lastGroundedTime;
	public float lastMovementTime;
	public int dotekyCount;
	public Ray groundingDotek;
	public bool repeatJump = false;
	public bool snapFlight = false;
	public float fallAnimTime = 0;
	public int swimCount = 0;
	public bool resetRotationInAir = false;
   
	protected Vector3 lastRight = Vector3.right;
	public bool overrideInput = false;
	protected bool showSettings = false;
	/// <summary>
	/// Recomputed each FixedUpdate as 1 - getLiquidTreni(); it scales input speed and the extra
	/// airborne gravity.
	/// </summary>
	private float oneMinusliquidTreni = 1f;
	protected float inputMoveDirectionX = 0;
	protected float lastAxis = 0;
	protected bool jumpedAlready = false;

	protected float lastFloorAngle = 0;
	protected float tiltAngle = 0;

	public BubbleController bubble;

    private Vector3 gravityMass;
    private Vector3 wantedVelocity;
	private float liquidTreni = 0;
	private float fixedTime;
	private bool mimpiIsInLiquid;

	/// <summary>
	/// Capacity of the six contact arrays allocated in Awake.
	/// </summary>
	private int maxAllowedContacts = 1000;
	public List<Collider> contactColliders;
	/// <summary>
	/// Index i across all six arrays describes one contact. dealWithCollision fills them, and
	/// evaluateDoteky and OnDrawGizmos read them.
	/// </summary>
	private float[] contactPointsX;
	private float[] contactPointsY;
	private float[] contactPointsZ;
	private float[] contactNormalsX;
	private float[] contactNormalsY;
	private float[] contactNormalsZ;
	private int totalContacts;
	/// <summary>
	/// Facing, +1 or -1; zero input never changes it.
	/// </summary>
	private int mimpiDirectionX = 1;
	/// <summary>
	/// Seconds since the facing last flipped from a standstill; compared with minTapTime in Update.
	/// </summary>
	private float inputTimeX = 0;
	private float inputMoveControllX;
	private float lastParticleEmitTime;

	private bool directionChanged;
	private bool highQuality;
	private bool lastGrounded;
	
	public MimpiMotorRigid() {}
	
	public override void Awake () {
		highQuality = QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH;
		contactColliders = new List<Collider>();
		contactPointsX = new float[maxAllowedContacts];
		contactPointsY = new float[maxAllowedContacts];
		contactPointsZ = new float[maxAllowedContacts];
		contactNormalsX = new float[maxAllowedContacts];
		contactNormalsY = new float[maxAllowedContacts];
		contactNormalsZ = new float[maxAllowedContacts];
		totalContacts = 0;
		base.Awake ();
		useGUILayout = false;
		if (rigidbody == null) {
			Debug.Log("rigidbody == null");
		}
	}
	
	/// <summary>
	/// Moves currentVal toward wantedVal by at most accelMaxChange * fixedDeltaTime, without
	/// overshooting. With accelSnapChange, opposite non-zero signs return 0 first. Example: current
	/// 0.5, wanted -1 returns 0; the next call goes from 0 to -0.0686.
	/// </summary>
	public float AccelerateOneAxis (float currentVal, float wantedVal) {
		if (currentVal == wantedVal)
			return currentVal;
        
		float slow = MyMath.sign(currentVal);
		float urych = MyMath.sign(wantedVal);
		if (accelSnapChange && slow != urych && urych != 0f && slow != 0f)
			return 0f;
        
		float maxChange = accelMaxChange * Time.fixedDeltaTime;
		if (currentVal < wantedVal) {
			currentVal += maxChange;
			if (currentVal > wantedVal)
				currentVal = wantedVal;

		} else {
			currentVal -= maxChange;
			if (currentVal < wantedVal)
				currentVal = wantedVal;
		}
		return currentVal;
	}
	
	/// <summary>
	/// Clears both the raw axis and the smoothed axis, so acceleration restarts from zero.
	/// </summary>
	public override void stop () {
		inputMoveDirectionX = 0;
		lastAxis = 0;
		base.stop ();
		lastVelocityY = 0;
	}
	
	/// <summary>
	/// Adds a push of twice gravity times mass, scaled by the liquid factor, and resyncs velocity
	/// from the rigidbody. It fires OnUnGroundedhandler on every call, including the repeated calls
	/// made each step while a jump is held.
	/// </summary>
	public override void unground () {
		base.unground ();
		grounded = false;
		lastRight = Vector3.right;
		rigidbody.AddForce (gravityMass * (1 - getLiquidTreni ()) * 2);
		velocity = rigidbody.velocity;
		lastVelocityY = velocity.y;
		lastFloorAngle = 0;
		// Discards contacts gathered so far, so the next evaluateDoteky sees only contacts
		// recorded after this call.
		dotekyCount = totalContacts = 0;
		grounded = false;
		contactColliders.Clear ();
		if (OnUnGroundedhandler != null) {
			OnUnGroundedhandler();
		}
	}
	
	/// <summary>
	/// correct flight movement - dno kdyz mira je proti pohybu, jinak jednoduse zrychleni
	/// </summary>
	protected void accelerateFlight () {
		// Acts only when there is horizontal input. Pushing against the current x motion uses
		// flyAccelMultiplierChange, or zeroes x if snapFlight is set. Example: velocityInput.x 5,
		// multiplier 4, step 0.02 adds 0.4 per step, clamped to ±maxHorSpeed.
		if (inputMoveDirection.x != 0f) {
			float slow = MyMath.sign(velocity.x);
			float urych = MyMath.sign(velocityInput.x);
			float multi = flyAccelMultiplier;
			if (urych != slow && slow != 0f && urych != 0f) {
				if (snapFlight) {
					velocity.x = 0f;
					return;
				}
				multi = flyAccelMultiplierChange;
			}
			velocity.x += velocityInput.x * Time.fixedDeltaTime * multi;
			velocity.x = Mathf.Clamp(velocity.x, -maxHorSpeed, maxHorSpeed);
		}
	}
   
	/// <summary>
	/// Update every frame, animations and jump controls
	/// </summary>
	private void Update () {
		// Set only on a frame where the facing flips; updateAnimation reads it to show walking
		// while turning in place.
		directionChanged = false;
		float curTime = Time.time;
		inputTimeX += Time.deltaTime;

        // Read by FixedUpdate and unground; it stays Vector3.zero until the first Update has run.
        gravityMass = Physics.gravity * rigidbody.mass;

		// Drives the z angle toward tiltAngle through MyMath.executeRotation with a step of
		// tiltingSpeed * deltaTime, or snaps to it. x and y rotation are forced to zero either
		// way.
		if (naklaneni) {
			if (interpolateRotation) {
				if (transform.eulerAngles.z != tiltAngle) {
					float relAngle = MyMath.relativeAngles(transform.eulerAngles.z);
					float move = MyMath.executeRotation (relAngle, tiltAngle, tiltingSpeed * Time.deltaTime);
					transform.eulerAngles = new Vector3(0, 0, relAngle + move);
				}
			}
			else {
				transform.eulerAngles = new Vector3(0, 0, tiltAngle);
			}
		}
       
		if (inputDisabled) {
			return;
		}
       
		// With overrideInput set, inputJump and inputMoveControllX keep whatever values were
		// assigned from outside.
		if (!overrideInput) {
			inputJump = inputControl.GetJumpButton();
			inputMoveControllX = inputControl.getHorizontal();
		}
		
		// Flipping facing from a standstill restarts the tap timer, so a short tap only turns the
		// body. Zero input stops the horizontal direction at once.
		if (inputMoveControllX < 0) {
			if (mimpiDirectionX > 0) {
				directionChanged = true;
				mimpiDirectionX = -1;
				if (inputMoveDirection.x == 0) {
					inputTimeX = 0;
					inputMoveDirection.x = 0;
				}
			}
		}
		else if (inputMoveControllX > 0) {
			if (mimpiDirectionX < 0) {
				directionChanged = true;
				mimpiDirectionX = 1;
				if (inputMoveDirection.x == 0) {
					inputTimeX = 0;
					inputMoveDirection.x = 0;
				}
			}
		}
		else {
			inputMoveDirection.x = 0;
		}
		        
		// Example: a 0.05 s tap never lets inputTimeX pass 0.1, so the body turns without moving.
		// Jump input or liquid skips the delay.
		if (inputTimeX > minTapTime || inputJump || mimpiIsInLiquid) {
			inputMoveDirection.x = inputMoveControllX;
		}
		
		// In liquid, each new press (no hold in progress) shows the stroke animation and restarts
		// the bubble hit animation. On land, the jump animation is set for the whole hold.
		if (mimpiIsInLiquid) {
			if (inputJump && !holdJump) {
				setJumpAnimation(wantedVelocity);
				bubble.hitAnim.Stop();
				bubble.hitAnim.Play();
			}
		} else {
			if (holdJump) {
				setJumpAnimation(wantedVelocity);
			}
		}
        
		// The fall animation is set only while lastVelocityY is non-negative and the rigidbody
		// moves down, airborne and out of liquid, and once fallAnimDelay has passed since the last
		// grounded FixedUpdate.
		if (lastVelocityY >= 0) {
			if (rigidbody.velocity.y < 0 && !grounded && !mimpiIsInLiquid) {
				if (fallAnimTime + fallAnimDelay < curTime) {
					setFallAnimation(rigidbody.velocity);
				}              
			}
			else {
				updateAnimation();
			}
		}
		else {
			updateAnimation();
		}

		// Ten particles burst on the frame grounded turns true. While walking on the ground, one
		// particle is emitted at most every minTapTime seconds. Both need high quality and no
		// liquid.
		if (lastGrounded != grounded) {
			if (grounded && highQuality && !mimpiIsInLiquid) {
                particles.Simulate(0.005f);
                particles.Play();
				particles.Emit(10);
				lastParticleEmitTime = curTime;
			}
			lastGrounded = grounded;
		} else if (grounded && inputMoveDirection.x != 0 && highQuality && !mimpiIsInLiquid && curTime - lastParticleEmitTime > minTapTime) {
			particles.Emit(1);
			lastParticleEmitTime = curTime;
		}
	}
    
    /// <summary>
    /// Fixed time update - this is where MIMPI movement computation is set
    /// </summary>
	private void FixedUpdate () {
		// While input is disabled with a positive disabledHowLong, the rigidbody and input come
		// back once that time has passed. With zero, this method never re-enables them.
		if (inputDisabled) {
			if (disabledHowLong > 0) {
				if (disabledTime + disabledHowLong <= Time.fixedTime) {
					rigidbody.isKinematic = false;
					inputDisabled = false;
				}
			}
			return;
		}
		
		// Contacts are evaluated before the count is cleared. Unity runs collision callbacks after
		// FixedUpdate, so contacts from this physics step are read on the next one.
		evaluateDoteky();
		dotekyCount = totalContacts = 0;
		liquidTreni = getLiquidTreni();
		oneMinusliquidTreni = 1 - liquidTreni;
		fixedTime = Time.fixedTime;
		mimpiIsInLiquid = isInLiquid();

		if (grounded) {
			fallAnimTime = fixedTime;
		}
		
		timeUngrounded = fixedTime - fallStarted;
		if (velocity != Vector3.zero)
			lastMovementTime = fixedTime;
		
		// jumpedAlready clears only when grounded with jump released, so a held button does not
		// jump again on landing.
		if (!inputJump && grounded) {
			jumpedAlready = false;
		}

		if (accelerated) {
            inputMoveDirectionX = AccelerateOneAxis(lastAxis, inputMoveDirection.x);
			lastAxis = inputMoveDirectionX;
		}
		else
			inputMoveDirectionX = inputMoveDirection.x;
        
		// On a slope, input speed follows lastRight, the right vector rotated by lastFloorAngle,
		// so walking follows the floor.
		if (lastFloorAngle != 0 && naklaneni) {
			velocityInput = lastRight * (inputMoveDirectionX * maxHorSpeed * oneMinusliquidTreni);
		}
		else {
			velocityInput = new Vector3(inputMoveDirectionX * maxHorSpeed * oneMinusliquidTreni, 0f, 0f);
        }
        
		// Liquid drag removes liquidTreni * dt of the velocity each step. Example: 0.3 * 0.02
		// removes 0.6 % per step.
		velocity -= velocity * liquidTreni * Time.fixedDeltaTime;
		
		// The target velocity is input alone when grounded, input plus the current vertical speed
		// in liquid, and the current velocity (after optional flight correction) in the air.
		if (grounded) {
			wantedVelocity = velocityInput;
		}
		else {
			if (mimpiIsInLiquid) {
                wantedVelocity = velocityInput;
				wantedVelocity.y += velocity.y;
                
			} else {
				if (correctFlight)
					accelerateFlight();

				wantedVelocity = velocity;
			}
		}
 
        // The change is measured against the real rigidbody velocity and applied as
        // VelocityChange, so mass is ignored. Example: wanted x 5, current -3, maxHorSpeed 6 gives
        // a change of 8, clamped to 6. z is zeroed so this force never moves along z.
        wantedVelocity = omezFallSpeed(wantedVelocity);
        Vector3 currentV = rigidbody.velocity;
		Vector3 velChange = wantedVelocity - (currentV);
		velChange.x = Mathf.Clamp(velChange.x, -maxHorSpeed, maxHorSpeed);
		velChange.z = 0f;
		rigidbody.AddForce(velChange, ForceMode.VelocityChange);
        
		if (holdJump) {
			jumpTime += Time.fixedDeltaTime;
		}

		// A stroke ends after maxSwimWaitTime, or after maxSwimWaitTime2 once swimCount reaches
		// maxSwimsToSwimFaster, or on release. A still-held button then starts the next stroke in
		// the same step. With the defaults, strokes one to three last 0.26 s and later ones 0.18
		// s. Releasing the button resets swimCount.
		if (mimpiIsInLiquid) {
			if (jumpTime >= maxSwimWaitTime && swimCount < maxSwimsToSwimFaster || jumpTime >= maxSwimWaitTime2 && swimCount >= maxSwimsToSwimFaster || !inputJump) {
				holdJump = false;
			}

			if (inputJump && !holdJump) {
				rigidbody.velocity = new Vector3(wantedVelocity.x + pushVelocity.x, swimPower + pushVelocity.y, 0);
				jumpTime = 0;
				swimCount ++;
				holdJump = true;
				unground ();
			}
			if (!holdJump) {
				swimCount = 0;
			}
		} else {
			// A hold ends only after minUngroundedJumpTime has passed, and then on release or at
			// maxJumpAccelTime. Even a tap keeps jumpPower for about 0.1 s with the defaults.
			if (!inputJump && jumpTime >= minUngroundedJumpTime || jumpTime >= maxJumpAccelTime && jumpTime >= minUngroundedJumpTime) {
				holdJump = false;
			}
			
			// A jump may start up to maxUngroundedJumpTime (0.2 s) after the last grounded step,
			// not only while grounded.
			if (grounded || lastGroundedTime + maxUngroundedJumpTime >= fixedTime) {
				if (inputJump && !jumpedAlready) {
					jumpTime = 0;
					holdJump = true;
					unground ();
					if (!repeatJump)
						jumpedAlready = true;
				}
			}

			// During a hold, vertical speed is reset to jumpPower every step and unground runs
			// each time.
			if (holdJump) {
				rigidbody.velocity = new Vector3(wantedVelocity.x + pushVelocity.x, jumpPower + pushVelocity.y, 0);
				unground ();
			} 
		}
		
		// With resetRotationInAir, the target tilt goes back to 0 once a fall passes
		// fallAnimDelay; Update then rotates the body upright.
		if (lastVelocityY >= 0) {
			if (rigidbody.velocity.y < 0 && !grounded && !mimpiIsInLiquid) {
				if (fallAnimTime + fallAnimDelay < fixedTime) {
					if (resetRotationInAir)
						tiltAngle = 0;
				}
			}
		}

		// Airborne bodies get twice gravity, scaled by the liquid factor, on top of whatever the
		// rigidbody already applies.
		if (!grounded) {
			rigidbody.AddForce(gravityMass * oneMinusliquidTreni * 2);
		}
		// Forces added this step are not yet in rigidbody.velocity, but the direct jump and swim
		// assignments above are.
		velocity = rigidbody.velocity;
		lastVelocityY = velocity.y;
	}

	/// <summary>
	/// Clearing the target tilt lets Update turn the body upright in liquid.
	/// </summary>
	public override void setLiquidIn (SwimableLiquid liq) {
		tiltAngle = 0f;
		base.setLiquidIn (liq);
	}
  
	/// <summary>
	/// A normal counts as ground when its angle from up in the XY plane is within ±slopeLimitAngle.
	/// With 45, a 50° normal is a wall.
	/// </summary>
	private bool checkNormal (Vector3 normal) {
		float angle = MyMath.xyPlaneAngle(Vector3.up, normal);
		if (Mathf.Abs(angle) <= Mathf.Abs(slopeLimitAngle)) {
			return true;
		} else {
			return false;
		}
	}
   
	/// <summary>
	/// In liquid this always allows tilt; otherwise it does so only while vertical speed is below
	/// 0.9.
	/// </summary>
	private bool checkTilt (Vector3 normal) {
		if (mimpiIsInLiquid) 
			return true;
        
		if (velocity.y < 0.9) return true;
		else return false;
	}

	public void resetTilt () {
		tiltAngle = 0f;
		transform.eulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// evaluates contact points (walls too) and decides whether MIMPI is in the air or grounded
	/// </summary>
	private void evaluateDoteky() {
		ultraNormal = Vector3.zero;
		Vector3 groundNormal = Vector3.zero;
		bool rotate = false;
		int i = 0;
		Vector3 normal;
		dotekyCount = totalContacts;
		for (; i < dotekyCount; i ++) {
			normal.x = contactNormalsX[i];
			normal.y = contactNormalsY[i];
			normal.z = contactNormalsZ[i];
			if (normal.y < -0.01f) {
				holdJump = false;
			}

			if (!mimpiIsInLiquid && checkNormal (normal)) {
				groundingDotek = new Ray(new Vector3(contactPointsX[i], contactPointsY[i], contactPointsZ[i]), normal);
				bool landed = !grounded;
				grounded = true;
				lastGroundedTime = Time.fixedTime;
				if (landed && OnGroundedhandler != null) {
					OnGroundedhandler();
				}
				groundNormal = normal;
				if (checkTilt(normal)) {
					rotate = true;
				}
				break;
			} else
				ultraNormal += normal;
		}
		
		// Fallback for two or more contacts. Normals (0.8, 0.6) and (-0.8, 0.6) each fail at 45°,
		// but their sum points straight up and grounds the body. This path has no liquid check,
		// though tilt is skipped in liquid.
		if (!grounded && dotekyCount >= 2 && checkNormal (ultraNormal.normalized)) {
			grounded = true;
			lastGroundedTime = Time.fixedTime;
			if (OnGroundedhandler != null) {
				OnGroundedhandler();
			}
			groundNormal = ultraNormal.normalized;
			if (checkTilt(ultraNormal.normalized) && !mimpiIsInLiquid) {
				rotate = true;
			}
		}
		
		// Example: a 40° floor gives lastFloorAngle 40 and tiltAngle 30 with the default
		// rotationLimit.
		if (rotate) {
			float newAngle = MyMath.xyPlaneAngle(Vector3.up, groundNormal);
			lastFloorAngle = Mathf.Clamp(newAngle, -slopeLimitAngle, slopeLimitAngle);
			if (rotuj) {
				tiltAngle = Mathf.Clamp(newAngle, -rotationLimit, rotationLimit);		
			}
			lastRight = MyMath.rotateVectorEuler(Vector3.right, new Vector3(0, 0, lastFloorAngle));
		}
	}
	
	/// <summary>
	/// Appends this collision's contacts after those already stored this step. The counter is
	/// clamped to maxAllowedContacts - 1, so once full, new contacts overwrite the final slot.
	/// </summary>
	private void dealWithCollision (Collision collision) {
		
		int count = Mathf.Min (collision.contacts.Length, maxAllowedContacts);
		for(int i = 0; i < count; i ++) {
			contactPointsX[totalContacts] = collision.contacts[i].point.x;
			contactPointsY[totalContacts] = collision.contacts[i].point.y;
			contactPointsZ[totalContacts] = collision.contacts[i].point.z;
			contactNormalsX[totalContacts] = collision.contacts[i].normal.x;
			contactNormalsY[totalContacts] = collision.contacts[i].normal.y;
			contactNormalsZ[totalContacts] = collision.contacts[i].normal.z;
			totalContacts = Mathf.Clamp(totalContacts + 1, 0, maxAllowedContacts - 1);
		}
		dotekyCount = totalContacts;
	}
	
	/// <summary>
	/// IMPORTANT!!! the evaluateDoteky() is called in the next FixedUpdate after this collision - it is because it is a frame delayed event
	/// solution: dealWithCollision() method with normals and points summed into contactPoints/contactNormals
	/// </summary>
	protected bool doStay = true;
	private void OnCollisionEnter (Collision collision) {
		dealWithCollision (collision);
	}
	
	void OnCollisionStay (Collision collision) {
		doStay = true;
		if (doStay) {
			dealWithCollision (collision);
			doStay = false;
		}
	}  

	/// <summary>
	/// Any separating collider clears all stored contacts and grounding, except while kinematic;
	/// contacts still touching are recorded again by later OnCollisionStay calls.
	/// </summary>
	void OnCollisionExit (Collision collision) {
		doStay = true;
		if (!rigidbody.isKinematic) {
			unground ();
		}
	}

	protected void setAnimationDirection () {
		if (mimpiDirectionX > 0)
			animControl.setDirection (MimpiAnimationController.dirs.right);
		else if (mimpiDirectionX < 0)
			animControl.setDirection (MimpiAnimationController.dirs.left);
	}
	
	/// <summary>
	/// An active bubble takes priority. Otherwise the horizontal variant is used when |x| exceeds
	/// half of maxHorSpeed; for example, above 3 when maxHorSpeed is 6.
	/// </summary>
	protected void setJumpAnimation (Vector3 jumpDir) {
		setAnimationDirection ();
		
		if (bubble.isOn) {
			animControl.setActivity (MimpiAnimationController.activity.bubble_jump, false, true);
		} else if (Mathf.Abs(jumpDir.x) > maxHorSpeed * 0.5f) {
			animControl.setActivity (MimpiAnimationController.activity.jump_hor_up, false, true);
		} else {
			animControl.setActivity (MimpiAnimationController.activity.jump_vert_up, false, true);
		}
	}
	
	/// <summary>
	/// With the bubble on, only the facing is updated.
	/// </summary>
	protected void setFallAnimation (Vector3 jumpDir) {
		setAnimationDirection ();
		if (bubble.isOn)
			return;
		
		if (Mathf.Abs(jumpDir.x) > maxHorSpeed * 0.5f) {
			animControl.setActivity (MimpiAnimationController.activity.jump_hor_down, false, true);
		} else {
			animControl.setActivity (MimpiAnimationController.activity.jump_vert_down, false, true);
		}
		
	}
	
	/// <summary>
	/// On the ground, input or a turn shows walking. idle shows only after idleTimeout seconds
	/// since FixedUpdate last saw non-zero velocity, otherwise stand. In the air out of liquid, the
	/// current animation is kept.
	/// </summary>
	protected override void updateAnimation () {
		setAnimationDirection();

		if (inputDisabled) {
			if (!mimpiIsInLiquid) {
				animControl.setActivity (MimpiAnimationController.activity.idle, false, true);
			}
			else {
				animControl.setActivity (MimpiAnimationController.activity.swim, false, true);
			}
			return;
		}
        
		if (grounded) {
			if (velocityInput.x != 0 || directionChanged) {
				animControl.setActivity (MimpiAnimationController.activity.walk, false, true);
			}
			else {
				float curTime = Time.time;
				//idle
				if (lastMovementTime + idleTimeout < curTime && grounded) {
					animControl.setActivity (MimpiAnimationController.activity.idle, false, true);
				}
				else {
					animControl.setActivity (MimpiAnimationController.activity.stand, false, true);
				}
			}
		} else {
			if (mimpiIsInLiquid) {
				animControl.setActivity(MimpiAnimationController.activity.swim, false, true);
			}
		}
	}
	
	/// <summary>
	/// Draws up, left and right rays of length 0.5, rotated by lastFloorAngle.
	/// </summary>
	private void OnDrawGizmosSelected () {
		Vector3 musClanek = new Vector3 (0, 0, lastFloorAngle);
		
		Gizmos.color = Color.yellow;
		Vector3 n = MyMath.rotateVectorEuler(new Vector3(0, 0.5f, 0), musClanek);
		Ray r = new Ray(transform.position, n);
		Gizmos.DrawRay (r);

		Gizmos.color = Color.red;
		n = MyMath.rotateVectorEuler(new Vector3(-0.5f, 0, 0), musClanek);
		r = new Ray(transform.position, n);
		Gizmos.DrawRay (r);
		
		Gizmos.color = Color.blue;
		n = MyMath.rotateVectorEuler(new Vector3(0.5f, 0, 0), musClanek);
		r = new Ray(transform.position, n);
		Gizmos.DrawRay (r);
	}
	
	/// <summary>
	/// Draws the contacts stored since the last FixedUpdate, blue when they pass the slope test and
	/// red otherwise. ultraNormal is green when grounded and yellow otherwise.
	/// </summary>
	private void OnDrawGizmos () {
		for (int i = 0; i < totalContacts; i ++) {
			Ray r = new Ray(new Vector3(contactPointsX[i], contactPointsY[i], contactPointsZ[i]), new Vector3(contactNormalsX[i], contactNormalsY[i], contactNormalsZ[i]));
			if (checkNormal (r.direction)) {
				Gizmos.color = Color.blue;
			}
			else {
				Gizmos.color = Color.red;
			}
			Gizmos.DrawWireSphere (r.origin, .01f);
			Gizmos.DrawRay (r);
		}

		Gizmos.color = Color.green;
		Gizmos.DrawRay (groundingDotek);
		if (ultraNormal != Vector3.zero) {
			if (grounded) {
				Gizmos.color = Color.green;
			}
			else {
				Gizmos.color = Color.yellow;
			}
			Gizmos.DrawRay (transform.position, ultraNormal);
		}
	}

	void OnDestroy () {
		contactColliders.Clear();
	}
}
