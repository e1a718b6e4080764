/*
 * Drives a fish that hunts the player. While its bounds are in camera view, it raycasts toward the
 * player every tenth frame. Once it has seen the player, it sets follow and steers toward
 * mimpisLastKnownPosition. With useBrain, it stacks sighting points, retraces them when sight is
 * lost, falls back to its home position, and adds drift away from nearby obstacles. Motion is
 * applied only while follow and stiha are both set. Awake caches the transform, home position,
 * player and rigidbody that Update relies on.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishController3 : MonoBehaviour 
{
	//**************
	// inspector variables
	public Bounds bounds = new Bounds(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(3.0f,3.0f,1.0f));
    public float speed = 0.3f;
    public EffectBase OnSwordfishDie; 
    private float horizontalSpace = 0.25f;
    public LayerMask raycastMask;
    public ParticleSystem heartSystem;

    public GameObject player;

	public EffectAudio audioSource;
    public AudioClip eatenAudioClip;
	
	
	//**************
	// private variables
	protected ORIENTATION orientation;
	/// <summary>
	/// Stack of points where the player was seen. The newest point is the target when sight is
	/// lost, and it is popped once the fish is within about 0.32 units (squared distance 0.1).
	/// </summary>
	private List<Vector3> sampledPositions;
	
	protected enum ORIENTATION
	{
		left,right
	}

    private bool stiha = false;

    public bool getStihani()
    {
        return stiha;
    }

     public void makeEaten()
     {
        if (audioSource != null) audioSource.Play();

        setStihani(false);
        if (onDeath != null)
        {
            onDeath();
        }

        if (OnSwordfishDie != null) OnSwordfishDie.effectStart();
     }

     /// <summary>
     /// Turning stiha on wakes the rigidbody and starts the hearts. Turning it off sleeps the body
     /// with zero velocity and stops them, so the fish stays still until enabled again.
     /// </summary>
     public void setStihani(bool val)
     {
         stiha = val;
 
         if (val)
         {
             if(rigBody.IsSleeping())
                 rigBody.WakeUp();
             if (!heartSystem.isPlaying)
                 heartSystem.Play();
         }
         else
         {
             if (!rigBody.IsSleeping())
                 rigBody.Sleep();
             rigBody.velocity = Vector3.zero;
             if (heartSystem.isPlaying)
                 heartSystem.Stop();
             
         }
     }

	


	//**************
	// monobehavior methods
	private Transform _transform;

	void Awake()
	{
		sampledPositions = new List<Vector3>();
		_transform = transform;
		homePosition = _transform.position;
        player = CheckPointManager.player;

        rigBody = rigidbody;

        

	}

    public eatenMessage onDeath;
	
	/// <summary>
	/// Returns the unnormalized vector from the fish to the player. With no player known, it
	/// returns zero and refetches the player from CheckPointManager for later calls.
	/// </summary>
	protected Vector3 getDirVector()
	{
        Vector3 dirVector = Vector3.zero;

        if (player != null)
        {       
        dirVector = player.transform.position - transform.position;
        }
        else
        {
            player = CheckPointManager.player;
        }

		return dirVector;
	}
	
	/// <summary>
	/// Returns true only when the facing switches, which tells Update to turn the model. velocity.x
	/// must pass +0.25 to face right or -0.25 to face left, so x = 0.2 keeps the current facing
	/// either way.
	/// </summary>
	protected bool fixOrientation(Vector3 dir)
	{
		Vector3 currentScale = _transform.localScale;
		if (orientation == ORIENTATION.left && dir.x > horizontalSpace)
		{
			currentScale.z = 1;
			orientation = ORIENTATION.right;
			return true;
		}
		else if (orientation == ORIENTATION.right && dir.x < -horizontalSpace)
		{
			currentScale.z = -1;
			orientation = ORIENTATION.left;
			return true;
		}
		return false;
	}
	
	private void fixRotation(Vector3 dir)
	{
		Vector3 degrees = new Vector3(0,180, 0);
		_transform.Rotate(degrees);
	}
	
	public bool follow;
	public bool useBrain;	
	
	private Vector3 homePosition;
	private Vector3 mimpisLastKnownPosition;
	
	public Rigidbody rigBody;	
	
    private Vector3 drifting = Vector3.zero;

	void Update()
	{
        // Off-screen fish skip all sensing and movement, and Update leaves the rigidbody
        // untouched.
        if (!CameraManager.IsInFrustum(_transform.position + bounds.center, bounds.size)) return;

        if (audioSource != null)
        {
            if (follow)
            {
                if (!audioSource.isPlaying)
                    audioSource.Play();
            }
            else
            {
                if (audioSource.isPlaying)
                    audioSource.Stop();
            }
        }
		
        Vector3 velocity = Vector3.zero;
        bool sawPlayer = false;

        bool saw = false;
        bool glass = false;

        // cast ray

        if (Time.frameCount % 10 == 0)
        {

            // Sensing runs only on every tenth frame. The target and drifting are fields, so the
            // steering below reuses their last values on the frames in between.
            if (useBrain)
            {
                RaycastHit hit;
                // A hit counts as the player if the collider is the player object or one of its
                // direct children.
                if (Physics.Raycast(_transform.position, getDirVector(), out hit, 10f, raycastMask.value))
                {
                    if (hit.collider.gameObject == player)
                    {
                        follow = true;
                        sawPlayer = true;
                        mimpisLastKnownPosition = player.transform.position;
                    }
                    else if (hit.collider.transform.parent != null
                        && hit.collider.transform.parent.gameObject == player)
                    {
                        follow = true;
                        sawPlayer = true;
                        mimpisLastKnownPosition = player.transform.position;
                    }

                    // While already following, a SeeThru hit with no player found makes that
                    // collider's position the target, so the fish presses against the glass
                    // instead of retracing its trail.
                    if (!sawPlayer && follow && hit.collider.gameObject.tag == "SeeThru")
                    {
                        glass = true;
                        follow = true;
                        sawPlayer = true;
                        mimpisLastKnownPosition = hit.collider.transform.position;
                    }
                }

                // Example: the stack holds A then B when sight is lost. The fish heads for B, pops
                // it once within range, then heads for A, and finally for homePosition.
                if (!sawPlayer)
                {
                    if (sampledPositions.Count > 0)
                    {
                        mimpisLastKnownPosition = sampledPositions[sampledPositions.Count - 1];

                        if ((_transform.position - mimpisLastKnownPosition).sqrMagnitude < 0.1f)
                        {
                            sampledPositions.RemoveAt(sampledPositions.Count - 1);
                        }
                    }
                    else
                    {
                        mimpisLastKnownPosition = homePosition;
                    }

                }
                else
                {
                    sampledPositions.Add(mimpisLastKnownPosition);
                }


                drifting = Vector3.zero;

                // Avoidance sweeps a 0.5 radius sphere toward the target. The first non-trigger,
                // non-player hit in the returned array ends the scan. If that hit is within 1.5
                // units, drifting becomes the direction reflected off its normal, capped at 0.75.
                // This is skipped behind glass, where the target is the blocking collider itself.
                if (!glass)
                {
                    Vector3 dirToPoint = mimpisLastKnownPosition - _transform.position;
                    RaycastHit[] sawEverything = Physics.SphereCastAll(_transform.position, 0.5f, dirToPoint, dirToPoint.magnitude, raycastMask.value);

                    if (sawEverything != null)
                    {
                        foreach (var seen in sawEverything)
                        {
                            if (seen.collider == null) continue;

                            if (seen.collider.transform.parent != null
                            && seen.collider.transform.parent.gameObject == player)
                            {
                                continue;
                            }

                            if (seen.collider.gameObject != player && !seen.collider.isTrigger)
                            {

                                if (seen.distance < 1.5f)
                                    drifting = Vector3.ClampMagnitude(Vector3.Reflect(dirToPoint, seen.normal),0.75f);

                                break;
                            }

                        }
                    }

                }
            }

            else
            {
                RaycastHit hit;
                // Without useBrain, the fish only looks while not yet following, and nothing in
                // this class clears follow afterward.
                if (!follow && Physics.Raycast(_transform.position, getDirVector(), out hit, 10f, raycastMask.value))
                {
                    if (hit.collider.gameObject == player)
                    {
                        follow = true;
                    }
                    else if (hit.collider.transform.parent != null
                        && hit.collider.transform.parent.gameObject == player)
                    {
                        follow = true;
                    }
                }
            }
	
	}

        if (!useBrain && follow && stiha)
        {
            mimpisLastKnownPosition = player.transform.position;
        }

        // The pull toward the target is capped at length 1 before drifting is added. For example,
        // a target 3 units right with drift (0, 0.5, 0) gives (1, 0.5, 0).
        velocity += Vector3.ClampMagnitude(mimpisLastKnownPosition - _transform.position, 1f) + drifting;



        if (follow)
        {
            if (!heartSystem.isPlaying)
                heartSystem.Play();
        }
        else
        {
            if (heartSystem.isPlaying)
                heartSystem.Stop();
        }
        

        if (!follow) return;
        if (!stiha) return;

        if (fixOrientation(velocity))
        {
            fixRotation(velocity);
        }

		// go towards last known position


		if (stiha)
		{
        // Vertical speed is scaled four times the horizontal. For example, velocity (0.6, 0.8, 0)
        // with speed 0.3 gives (0.18, 0.96, 0), and z is zeroed to keep the fish in its plane.
        velocity = Vector3.ClampMagnitude(velocity, 1f);
        rigBody.velocity = new Vector3(velocity.x * speed, velocity.y * speed * 4, 0);
        }

       }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, mimpisLastKnownPosition);

        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);

    }
}
