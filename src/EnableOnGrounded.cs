/*
 * Switches targetColliders on or off as this body lands or leaves ground, or as a new player
 * object appears on the minecart's PlatformGlue. Collision callbacks only set grounded.
 * FixedUpdate compares it with lastGrounded so each change acts once, and an ungrounding acts only
 * after 0.1 s of accumulated fixed steps.
 */
using UnityEngine;

public class EnableOnGrounded : MonoBehaviour 
{
	public Collider[] targetColliders;

	public bool enableOnGrounded = false;
	public bool disableOnUnGrounded = false;

	public PlatformGlue minecart;

	private Mimpi mimpi;

	private bool grounded;
	private bool lastGrounded;

	private GameObject lastPayerObject;

	private float timeUngrounded;

	void Awake () 
	{
		mimpi = CheckPointManager.mimpi;
	}

	void OnEnable ()
	{
		mimpi = CheckPointManager.mimpi;
		grounded = false;
	}

	private void FixedUpdate () 
	{
		if(minecart.playerObject != null)
		{
			// A new player object applies the grounded setting once, not on every step.
			if(lastPayerObject != minecart.playerObject)
			{
				OnGrounded();
				timeUngrounded = 0;
				lastPayerObject = minecart.playerObject;
				// Inverting lastGrounded makes the branches below fire for the current state once
				// the player leaves, replacing the player-on setting.
				lastGrounded = !grounded;
			}
		}
		else
		{
			if(grounded)
			{
				if(grounded != lastGrounded)
				{
					OnGrounded();
					lastGrounded = grounded;
				}
			}
			else
			{
				if(timeUngrounded < 0.1f)
				{
					timeUngrounded += Time.fixedDeltaTime;
				}
				else
				{
					if(grounded != lastGrounded)
					{
						OnUngrounded();
						lastGrounded = grounded;
					}
				}
			}
			
			
			lastPayerObject = null;
		}
	}

	void OnDisable ()
	{
		mimpi = null;
		grounded = false;
	}

	void OnCollisionEnter ()
	{
		grounded = true;
	}
	
	void OnCollisionExit ()
	{
		// Restarts the 0.1 s delay from the last contact lost.
		timeUngrounded = 0;
		grounded = false;
	}
	
	void OnUngrounded ()
	{
		// Ungrounding enables colliders unless disableOnUnGrounded is set.
		EnableColliders(!disableOnUnGrounded);
	}
	
	void OnGrounded ()
	{
		EnableColliders(enableOnGrounded);
	}
	
	public void EnableColliders (bool value)
	{
		for(int i = 0; i < targetColliders.Length ; i++)
		{
			if(targetColliders[i] == null)continue; 
			if(targetColliders[i].enabled != value)
			{
				targetColliders[i].enabled = value;
			}
		}
	}

	private void OnDrawGizmosSelected () 
	{
		if(targetColliders == null)return;

		Vector3 startPos = transform.position;

		if(rigidbody != null)
		{
			startPos = transform.TransformPoint(rigidbody.centerOfMass);
		}

		for(int i = 0; i < targetColliders.Length ; i++)
		{
			if(targetColliders[i] == null)continue; 
			Gizmos.DrawLine (startPos, targetColliders[i].transform.position);
		}
	}
}
