/*
 * Moves a cart along a BezierSegmentation track by a normalised progress value. FixedUpdate
 * integrates a scalar velocity from the track slope and any force added that step, then advances
 * progress. If progress would leave either end, it marks the cart crashed and calls that end's
 * handler on the track. Update eases the transform toward the sampled track point, or once crashed
 * flies it along fallDirection. The cart starts locked and unlocks only after a player has stayed
 * on the platform for half a second; effectStart and effectReset both return it to the serialized
 * starting track, progress and parent.
 */
using System;
using UnityEngine;

public class MineCartController : EffectBase
{
	public bool locked = true;
	private const float lockedDuration = 0.5f;

	public BezierSegmentation track;
	/// <summary>
	/// ResetController returns the cart to these hidden serialized values: originalTrack,
	/// originalParent and originalProgress.
	/// </summary>
	[SerializeField][HideInInspector] private BezierSegmentation originalTrack;
	[SerializeField][HideInInspector] private Transform	originalParent;

	public Rigidbody _rigidBody;
	public ParticleSystem particles;

	/// <summary>
	/// NonSerialized, so the field initializers apply at load rather than inspector values.
	/// </summary>
	[NonSerialized] public float speed = 0.25f;

	public float progress;
	
	[NonSerialized]	public float velocity;
	[NonSerialized]	public float friction = 1.0f;
	[NonSerialized]	public float force;

	[NonSerialized] public Vector3 orientation = Vector3.zero;

	public PlatformGlue platform;

	[NonSerialized]	public Vector3 fallDirection;
	[SerializeField][HideInInspector] private float originalProgress;
	[NonSerialized] public Vector3 currentPosition;
	[NonSerialized] public bool crashed;
	[NonSerialized] public bool reset;
	[NonSerialized] public bool jumped;

	private Transform _transform;
	private float deltaTime;
	private float fixedDeltaTime;
	[NonSerialized]	public float trackVelocity;
	private float lockedTimer;
	
	private Vector3 tempPosition;

	public override void effectStart()
	{
		callOnEffectStarted();
		
		ResetController();
		
		callOnEffectFinished();
	}
	
	public override void effectReset()
	{
		callOnEffectRestarting();
		
		ResetController();
		
		callOnEffectRestarted();
	}
	
	public void SwitchTrack(BezierSegmentation toTrack)
	{
		// Ignores null and the current track, so the call from ResetController does nothing when
		// the cart is already on originalTrack.
		if(track == toTrack || toTrack == null) return;

		transform.parent = toTrack.transform;

		// remove from the last track
		if(track != null) track.RemoveMinecart(this);

		// add to new track
		toTrack.AddMinecart(this);
		track = toTrack;
		
		Debug.Log("SwitchTrack to: " + toTrack.name);
	}
	
	private void ResetController()
	{
		if(_transform == null) _transform = transform;
		if(platform != null) platform.unparent (null);
		
		// reset makes the first locked Update after a reset skip unlock handling for one frame.
		reset 		= true;
		locked 		= true;
		lockedTimer = 0.0f;
		crashed 	= false;
		jumped 		= false;
		velocity 	= force = 0.0f;
		friction 	= 1.0f;
		fallDirection = Vector3.zero;

		progress = originalProgress;
		
		SwitchTrack(originalTrack);
		
		// Refreshes currentPosition and orientation for the restored progress before the transform
		// snaps to them.
		UpdateMineCart ();

		// Tilt is the pitch of the track tangent applied as a negative Z roll, the same mapping
		// Update uses.
		_transform.rotation = Quaternion.Euler(new Vector3(0, 0, -Quaternion.LookRotation(orientation).eulerAngles.x));
		_transform.position = currentPosition;
		// SwitchTrack parents the cart under the track, so it must be moved back under
		// originalParent afterwards.
		_transform.parent 	= originalParent;

		if(particles != null)
		{
			particles.Clear();
			particles.Stop();
		}
	}

	private void Awake ()
	{
		if(track != null) track.AddMinecart(this);
		_transform = transform;
	}
	
	public void UpdateMineCart()
	{
		if(track == null) return; 
		
		tempPosition = track.GetPosition(progress);
			
		// Vector3.zero counts as no sample, and the previous position and orientation are kept.
		if(tempPosition == Vector3.zero) return;
			
		currentPosition = tempPosition;
		orientation = track.GetOrientation (progress);
	}

	public void Update()
	{
		// Nothing moves while timeScale is zero or negative.
		if(Time.timeScale <= 0.0f || track == null) return;

		deltaTime = Time.deltaTime;

		if(locked == false)
		{
			if(crashed == false)
			{
				var originalPosition = _transform.position;

				var zAngle = Quaternion.LookRotation(orientation).eulerAngles.x;
					
				_transform.rotation = Quaternion.Lerp(
					_transform.rotation, 
					Quaternion.Euler (new Vector3(0, 0, -zAngle)),
					deltaTime*10.0f
					);
					
				if(currentPosition != Vector3.zero)
				{
					var distance = Vector3.Distance(_transform.position, currentPosition);

					// A gap of 10 units or more is not followed: the cart holds its place and only
					// logs.
					if(distance < 10.0f)
					{
						// The factor is deltaTime*10 clamped to 1; at 60 fps the cart closes about
						// a sixth of the remaining gap each frame.
						_transform.position = Vector3.Lerp(
							_transform.position,
							currentPosition,
							Mathf.Clamp01 (deltaTime*10.0f) );
					}
					else
					{
						Debug.Log("Warning! Minecart Crashed! position: " + _transform.position + " destPosition: " + currentPosition + " track: " + track.name + " distance from destination: " + distance);
					}
				}

				// This frame's movement becomes fallDirection, so a crash carries on with the
				// cart's last speed and heading.
				if(deltaTime != 0)fallDirection = (_transform.position - originalPosition)/deltaTime;
			}
			else
			{
				// A 1% decay plus 0.02 of gravity, applied once per frame regardless of deltaTime.
				fallDirection = fallDirection*0.99f + Physics.gravity*0.02f;
					
				_transform.rotation = Quaternion.Euler (
					new Vector3(0, 0, -Quaternion.LookRotation(fallDirection).eulerAngles.x)
					);
				_transform.position += fallDirection * Time.deltaTime;
			}
			
			if(platform != null)
			{
				if(platform.playerObject != null)
				{
					jumped = true;
				}
				else if(jumped)
				{
					jumped = false;
				}
			}
		}
		else if(crashed == false)
		{
			if(reset == false)
			{
				if(platform != null)
				{
					if(platform.playerObject != null)
					{
						// With a player on the platform the timer needs about half a second of
						// frames; any frame without a player resets it to zero.
						if(lockedTimer >= lockedDuration)
						{
							locked = false;
							if(particles != null && particles.isPlaying) particles.Stop();
							Debug.Log("Unlock");
						}
						else
						{
							lockedTimer += deltaTime;

							if(particles != null && particles.isPlaying == false)
							{
								particles.Play();
							}
						}
					}
					else
					{
						lockedTimer = 0;

						if(particles != null && particles.isPlaying)
						{
							particles.Stop();
						}
					}
				}
			}
			else
			{
				reset = false;
			}
		}
	}
	
	public void StopVelocity()
	{
		force = velocity = 0.0f;
	}
	
	public void AddVelocity(float value)
	{
		if(locked || crashed) return;
		// Force is scaled by 100 and used by the next FixedUpdate, which then zeroes it, so calls
		// within one step add up.
		force += value*100.0f;
	}
	
	public void AddFriction(float value)
	{
		if(locked || crashed) return;
		// Friction can only fall within a step and is floored at 0; because velocity is multiplied
		// by it, 0 stops the cart.
		friction = Mathf.Clamp01(friction - Mathf.Abs(value));
	}

	private void FixedUpdate() 
	{
		if(locked || crashed || track == null) return;
	
		// physics simulation
		
		fixedDeltaTime = Time.fixedDeltaTime;

		// -orientation.y accelerates the cart downhill. Example: orientation.y -0.5, no force,
		// speed 0.25 and a step of 0.02 add 0.0025 before damping.
		velocity += (-orientation.y + force)*speed*fixedDeltaTime;
		// Damping is 1% per step, scaled further by this step's friction.
		velocity *= 0.99f*friction;

		// Dividing by trackLength turns velocity into a progress change per step, capped at one
		// whole track. Example: velocity 2 on a track of length 100 advances progress by 0.02.
		if(track.trackLength != 0)
			trackVelocity = Mathf.Clamp (velocity/track.trackLength, -1.0f, 1.0f);
		else
			trackVelocity = 0;

		// check for end of track
		
		if(progress+trackVelocity < 0.0f)
		{
			// Progress stays at its last in-range value, and crashed stops further physics steps.
			crashed = true;
			if(track.OnPassStartHandler != null) track.OnPassStartHandler(this);
		}
		else if(progress+trackVelocity > 1.0f)
		{
			crashed = true;
			if(track.OnPassEndHandler != null) track.OnPassEndHandler(this);
		}
		else 
		{
			progress += trackVelocity;
			UpdateMineCart();
		}
		
		// reset 
		
		force = 0.0f;
		// Force and friction last one step only, so callers must reapply them every step.
		friction = 1.0f;
	}
}
