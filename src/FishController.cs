/*
 * Tracks a fish's hunger and drives its mouth animation, eat sound and hunger bar. A
 * CentralDispatch receiver, registered in Awake over the bounds box and destroyed in OnDestroy,
 * calls ReceiverUpdate. While the mouth is open, that update kills dead flies inside
 * flyKillCollider, lowering hunger for swarmEat flies and raising it for swarmDontEat flies, then
 * closes the mouth. The mouth reopens timeToOpen seconds after closing while hunger remains; at
 * zero the fish is marked fed once and stops updating until effectStart refills hunger.
 */
using UnityEngine;

public class FishController : ResetterBase
{ 
    public EffectAudio fishEatAudioSource;

	public int hunger = 3;
	public int maxHunger = 3;

	public float timeToOpen = 1.0f;
    public GameObject oko;

 	public Animation eatAnim;
    public InteractiveMeshSwarmControl[] swarmEat;
    public InteractiveMeshSwarmControl[] swarmDontEat;

	protected float timeWhenClosed;
	protected bool mouthOpen = true;
	
	public string animClipOpen;
	public string animClipClose;

	public Collider flyKillCollider;

	public int whatEats = -1;

    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(3.0f, 3.0f, 1.0f));

	bool fishFeeded = false;
    CentralDispatchReceiver receiver;
	public virtual void Awake()
	{
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
		receiver.OnRecieverUpdate += ReceiverUpdate;
		fishFeeded = false;
		if (hunger < 1)
		{
			closeMouth();
		}
		else
		{
			openMouth();
		}
    }

    private void ReceiverUpdate()
    {
		if (fishFeeded) {
			return;
		}
        if (flyKillCollider != null && mouthOpen)
        {
			int killedFlies = 0;
			int killedDontEatFlies = 0;
			for (int i = 0; i < swarmEat.Length; i++) 
			{
				if (swarmEat [i] == null) {
					continue;
				}
				killedFlies += swarmEat [i].KillSwarm (flyKillCollider.bounds, true, InteractiveMeshSwarmControl.SwarmFilter.DEAD);
			}
			for (int i = 0; i < swarmDontEat.Length; i++) 
			{
				if (swarmDontEat [i] == null) {
					continue;
				}
				killedDontEatFlies += swarmDontEat [i].KillSwarm (flyKillCollider.bounds, true, InteractiveMeshSwarmControl.SwarmFilter.DEAD);
			}
			if (killedFlies > 0) {
				// With hunger 3, two eaten flies give 1 and one wrong fly then gives 2; Clamp
				// keeps the result between 0 and maxHunger.
				hunger = Mathf.Clamp(hunger - killedFlies, 0, maxHunger);
			}
			if (killedDontEatFlies > 0) {
				hunger = Mathf.Clamp(hunger + killedDontEatFlies, 0, maxHunger);
			}
				
            if (killedFlies + killedDontEatFlies > 0 && mouthOpen)
            {
                closeMouth();
                setOko();
            }
        }

        if (hunger > 0)
        {
			if (!mouthOpen && timeWhenClosed + timeToOpen <= Time.time)
			{
				openMouth();	
			}
        }
        else
        {
			// With maxHunger 0 the fish is never marked fed, so this branch runs on every update
			// and closes the mouth again.
			if(maxHunger > 0)
			{
				Debug.Log("Fish Feeded");
				fishFeeded = true;
				AnalyticsManager.AddFishFeeded();
			}
			
			closeMouth();
			setOko();
        }
    }

	protected void openMouth()
	{
		if (eatAnim != null)
		{
			eatAnim.Play(animClipOpen);
		}
		
		mouthOpen = true;
	}

	protected virtual void closeMouth()
	{
		if (eatAnim != null)
		{
			eatAnim.Play(animClipClose);
		}
        // The sound plays only on an open-to-closed change, not when an already closed mouth is
        // closed again.
        if (mouthOpen && fishEatAudioSource != null)
        {
            fishEatAudioSource.Play(null);
        }
		mouthOpen = false;
		timeWhenClosed = Time.time;
	}

	public bool canEat()
	{
		return hunger > 0;
	}

	public void eat(int what)
	{
		if (what >=0)
		{
			// When whatEats names a food kind and a different kind arrives, hunger resets to full
			// instead of dropping; negative values of what change nothing.
			if (whatEats >= 0 && whatEats != what)
			{
				hunger = maxHunger;
			}
			else
			{
				hunger--;
				if (hunger < 0)
				{
					hunger = 0;
				}
			}
		}
	}

	protected void setOko()
	{
		if (oko != null)
		{
			if (maxHunger == 0)
			{
				return;
			}
			// Bar width is the remaining hunger fraction: hunger 2 of 3 gives an x scale of about
			// 0.67.
			float ok = (float) hunger / maxHunger;
			Vector3 scale = oko.transform.localScale;
			scale.x = ok;
			oko.transform.localScale = scale;
		}
	}
	
	public void setSpeedAnim(float speed)
	{
		foreach(AnimationState state in eatAnim)
		{
			state.speed = speed;
		}
	}
		
	public override void effectStart ()
	{
		callOnEffectStarted();
		
		fishFeeded = false;
		hunger = maxHunger;
		if (hunger < 1)
		{
			closeMouth();
		}
		else
		{
			openMouth();
		}
		
		setOko();
		
		callOnEffectFinished();	
	}

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }

    private void OnDestroy()
    {
        receiver.Destroy();
    }
}
