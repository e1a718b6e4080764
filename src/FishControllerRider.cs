/*
 * Runs a fish as a state machine over Faze. It sleeps until a player object is glued on, then in
 * ready swims horizontally toward detected food to its right. After eating, it returns to ready or
 * sleeping depending on whether a player is still attached. Per-frame work comes from a
 * CentralDispatch receiver registered with bounds built from min and max, whose enable and disable
 * toggle the food detector. Each update also kills dead swarm members inside eatCollider, forcing
 * the eating state.
 */
using UnityEngine;

public class FishControllerRider : EffectBase
{
	//**************
	// type defs
	public enum Faze
	{
		sleeping, ready, swim, eating
	}


    public InteractiveMeshSwarmControl[] swarmEat;
	//**************
	// inspector variables
	public float moveSpeed = 1.0f;
	
	/// <summary>
	/// Horizontal swim limits, also used in Awake for the dispatch bounds. The infinite defaults
	/// mean no clamp.
	/// </summary>
	public Vector3 min = new Vector3(float.NegativeInfinity,float.NegativeInfinity,float.NegativeInfinity);
	public Vector3 max = new Vector3(float.PositiveInfinity,float.PositiveInfinity,float.PositiveInfinity);
	
	
	//**************
	// protected variables
	// animation constants
	private string okoClipOpen = "FishEye_open";
	private string okoClipClose = "FishEye_close";
	private string okoClipReset = "FishEye_reset";
	private string animClipOpen = "fish-open-new";
	private string animClipClose = "fish-close-new";
	private string animClipEat = "fish-eat";
	private string animClipSwim = "fish-swim";
	private string animClipReset = "fish-reset";
	
	public Faze faze = Faze.ready;
	protected float lastFazeChange;
	protected Vector3 startPosition = Vector3.zero;
	
	
	// sound banks
	public EffectAudio fishEatAudioSource;
	
	// world objects and components
	public ParticleSystem sleepParticle;
	public Animation oko;
	public Animation anim;
	public PlatformGlue colliderGlue;
	public FishFoodDetector detector;
	public Collider eatCollider;
	public AnimationEventListener eventListener;
	
	
	// locomotion
	protected Vector3 destination;
	protected Vector3 lastPosition;
	
	// minigame logic
	protected bool fishWasFed;
	
	
	//**************
	// monobehaviors
	protected CentralDispatchReceiver receiver;
	protected Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	
	void Awake()
	{
		_transform = transform;
		
		colliderGlue.onParented += onParented;
		colliderGlue.onUnparented += onUnparented;
		eventListener.onAnimationEvent += HandleAnimationEvent;
		
		startPosition = _transform.position;
		destination = startPosition;
		lastPosition = _transform.position;
		
		fishWasFed = false;
		
		changeFaze(Faze.sleeping);
		
		bounds = new Bounds();
		
		// World z is fixed to -0.5..0.5, then Expand(0.5) grows each axis by 0.5 in total. For
		// example, min.x 0 and max.x 4 give x from -0.25 to 4.25.
		Vector3 _min = new Vector3(min.x,min.y, -0.5f);
		Vector3 _max = new Vector3(max.x, max.y, 0.5f);
		bounds.SetMinMax(_min, _max);
        bounds.Expand(0.5f);
		
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, bounds));
		receiver.OnRecieverUpdate += DispatchOnUpdate;
		receiver.OnRecieverEnable += ReceiverEnable;
		receiver.OnRecieverDisable += ReceiverDisable;
	}

    private void ReceiverEnable()
    {
        detector.enabled = true;
    }

    private void ReceiverDisable()
    {
        detector.enabled = false;
    }
	
	public void OnDestroy()
	{
		colliderGlue.onParented -= onParented;
		colliderGlue.onUnparented -= onUnparented;
		eventListener.onAnimationEvent -= HandleAnimationEvent;
		
		receiver.OnRecieverUpdate -= DispatchOnUpdate;
		receiver.Destroy();
	}
	
	/// <summary>
	/// Gluing a player on wakes the fish only from sleeping.
	/// </summary>
	private void onParented(GameObject obj)
	{
		if (faze == Faze.sleeping)
		{
			oko.Play(okoClipOpen);
			changeFaze(Faze.ready);
		}
	}
	
	/// <summary>
	/// Losing the player sends the fish to sleep only from ready, so a swim or meal in progress
	/// finishes first.
	/// </summary>
	private void onUnparented(GameObject obj)
	{
		if (faze == Faze.ready)
		{
			changeFaze(Faze.sleeping);
		}
	}
	
	private void HandleEatCollider(GameObject detectee, string tag, TagDetector td)
	{
		FlyController fly = detectee.GetComponent<FlyController>();
		if (fly != null)
		{
			fly.disposeBody();
			changeFaze(Faze.eating);
		}
	}
	
	/// <summary>
	/// The eat animation's FLY_EATEN event ends the meal: back to ready with a player attached,
	/// otherwise sleeping. A fish that is already sleeping ignores it.
	/// </summary>
	private void HandleAnimationEvent(string s)
	{
		switch (s)
		{
		case "FLY_EATEN":
			if (faze != Faze.sleeping)
			{
				if (colliderGlue.playerObject != null)
				{
					changeFaze(Faze.ready);
				}
				else
				{
					changeFaze(Faze.sleeping);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Records the change time and runs the new state's start actions. The feed analytics event
	/// fires only on the first eating since Awake, because fishWasFed is set false only there.
	/// </summary>
	protected void changeFaze(Faze newFaze)
	{
		faze = newFaze;
		lastFazeChange = Time.time;
		switch (newFaze)
		{
		case Faze.ready:
			// start stuff
			sleepParticle.Stop();
			break;
		case Faze.swim:
			// start stuff
			anim.Play(animClipSwim);
			anim.Blend(animClipOpen);
			break;
		case Faze.eating:
			// start stuff
			if (fishEatAudioSource != null) fishEatAudioSource.Play();
			
			anim.Play(animClipEat);
			if (!fishWasFed)
			{
				fishWasFed = true;
				AnalyticsManager.AddFishFeeded();
			}
			break;
		case Faze.sleeping:
			// start stuff
            if (oko != null)
            {
                oko.Play(okoClipClose);
                if (sleepParticle != null)
                {
                    sleepParticle.Play();
                }
            }
            detector.reset();
			break;
		}
	}
	
	public void swimTo(Vector3 to)
	{
		destination = clampDestination(to); 
	}
	
	public void stop()
	{
		destination = _transform.position;
	}
	
	/// <summary>
	/// Only x can vary: it is clamped to [min.x, max.x], while y and z are pinned to the start
	/// position. For example, min.x -2, max.x 5, start (0, 1, 0) and dest (7, 3, 1) give (5, 1, 0).
	/// </summary>
	protected Vector3 clampDestination(Vector3 dest)
	{
		Vector3 point = Vector3.zero;
		point.x = Mathf.Clamp(dest.x, min.x, max.x);
		point.y = startPosition.y;
		point.z = startPosition.z;
		return point;
	}
	
	private void DispatchOnUpdate()
	{
		// determine state vantige
		// sleeping - does nothing
		// ready - checks tracking and switches state if neccessecy
		// swim - checks tracking and swim, after reach destonation switches to ready or dont switches to sleep
		// eating - does nothing
		
		
		if (faze == Faze.ready)
		{
			// Food is chased only when it lies to the right of the fish and a player is attached.
			if (detector.gotFood() && colliderGlue.playerObject != null)
			{
				Vector3 food = detector.getFoodPosition();
				if (food.x > _transform.position.x)
				{
					food.y = _transform.position.y;
					food.z = _transform.position.z;
					swimTo(food);
					changeFaze(Faze.swim);
				}
			}
		}
		
		if (faze == Faze.swim)
		{
			// Once food is no longer latched, the mouth closes if nothing is seen this frame
			// either, and the state drops to ready or to sleeping. The movement step below still
			// runs in this same call.
			if (!detector.gotFood())
			{
				if (!detector.seeFood())
				{
					anim.Play(animClipClose);
				}
				if (colliderGlue.playerObject != null)
				{
				changeFaze(Faze.ready);
				}
				else
				{
					changeFaze(Faze.sleeping);				
                    stop();
				}
	 	
		
			}
			
			if (Time.timeScale != 0f)
			{
				if (destination != _transform.position)
				{
					lastPosition = _transform.position;
					
					
					// Each step is moveSpeed times deltaTime toward the destination. newPos is
					// clamped per axis between the last position and the destination, so x 0
					// heading to 0.05 with a 0.1 step lands on 0.05.
					Vector3 velocity = (destination - lastPosition).normalized*Time.deltaTime*moveSpeed;
					if (Mathf.Abs(velocity.x) > 0f)
					{
						AnalyticsManager.AddFishTraveledMeters(Mathf.Abs(velocity.x));
					}
					Vector3 newPos = lastPosition + velocity;
					newPos.x = Mathf.Clamp(newPos.x, Mathf.Min(lastPosition.x, destination.x), Mathf.Max(lastPosition.x, destination.x));
					newPos.y = Mathf.Clamp(newPos.y, Mathf.Min(lastPosition.y, destination.y), Mathf.Max(lastPosition.y, destination.y));
					newPos.z = Mathf.Clamp(newPos.z, Mathf.Min(lastPosition.z, destination.z), Mathf.Max(lastPosition.z, destination.z));
					
					Rigidbody rb = _transform.rigidbody;
					if (rb != null)
					{
						// A dynamic rigidbody gets the per-frame step as its velocity. When last x
						// plus step x exceeds destination x, the gap is subtracted, so a step of
						// 0.1 with a gap of 0.05 becomes 0.05.
						if (rb.isKinematic == false)
						{
							if (lastPosition.x + velocity.x > destination.x)
							{
								velocity.x -= Mathf.Abs(destination.x - lastPosition.x);
							}
							rb.velocity = velocity;
						}
						else
						{
							_transform.position = newPos;
						}
					}
					else
					{
						_transform.position = newPos;
					}
				}
				else
				{
					// At the destination with food still latched, the target is refreshed to the
					// food's current position.
					if (detector.gotFood())
					{
						swimTo(detector.getFoodPosition());
					}
				}
			}		
		}
		// Runs in every state. The first non-null swarm reporting any DEAD-filtered member killed
		// inside eatCollider's bounds switches the fish to eating.
		if (eatCollider != null)
        {

            bool eaten = false;
            for (int i = 0; i < swarmEat.Length; i++)
            {
                if (swarmEat[i] == null) continue;


                if (swarmEat[i].KillSwarm(eatCollider.bounds, true, InteractiveMeshSwarmControl.SwarmFilter.DEAD) > 0)
                {
                    eaten = true;
                    break;
                }
            }
            if (eaten)
            {
                changeFaze(Faze.eating);
            }
            
        }
		
		
	}
	
	private Transform _transform;
	
	
	//**************
		
	public override void effectStart()
	{
		callOnEffectStarted();

        _transform = transform;

		// Snaps back to the spawn point with no pending destination. It prewarms sleep particles
		// by two seconds when their object is active.
		destination = startPosition;
		_transform.position = startPosition;
		
		detector.reset();
		
		if (sleepParticle.gameObject.active) sleepParticle.Simulate(2f);
		changeFaze(Faze.sleeping);
		anim.Play(animClipReset);
		oko.Play(okoClipReset);
		
		callOnEffectFinished();
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.1f);
		
		if (!float.IsInfinity(min.x) &&
		    !float.IsInfinity(min.y) &&
		    !float.IsInfinity(min.z) &&
		    !float.IsInfinity(max.x) &&
		    !float.IsInfinity(max.y) &&
		    !float.IsInfinity(max.z))
		{
			Vector3 size = max - min;
			Vector3 center = min + (size/2);
			Gizmos.DrawWireCube(center, size);			

            Gizmos.color = Color.magenta;
            Gizmos.DrawWireCube(bounds.center, bounds.size);
		}
	}
}
