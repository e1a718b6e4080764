/*
 * A fly that dies on effectStart: its animation and mover stop, its rigidbody falls under gravity,
 * and the spawner plays a kill sound. After rozkladDelay seconds, Update disposes of it. Landing
 * in SplashWater instead makes it kinematic and sinks it 2 units while fading.
 */
using UnityEngine;

public class FlyController : EffectBase
{
	public float rozkladDelay = 1;
	
	public FlySpawner spawner;
	public Animation anim;
	
	protected float timeStarted;
	protected bool rozklad;
	protected bool eaten;
	
	public int edibleCode = 0;
	
	public ObjectRandomMover mover;
	public ObjectsFader fader;
	public BoxCollider touchSwitch;
	
	public void Awake()
	{
		if (anim == null)
		{
			anim = gameObject.GetComponent<Animation>();
		}
		if (mover == null)
		{
			mover = gameObject.GetComponent<ObjectRandomMover>();
		}
		if (fader == null)
		{
			fader = gameObject.GetComponent<ObjectsFader>();
		}
	}
	
	public override void effectStart()
	{
		callOnEffectStarted();
		Die();
		
		if (touchSwitch != null)
		{
			touchSwitch.enabled = false;
		}
		
		callOnEffectFinished();
	}
	
	private void Update()
	{
		if (rozklad && Time.time >= timeStarted + rozkladDelay)
		{
			disposeBody();
		}
	}
	
	private void startRozklad()
	{
		timeStarted = Time.time;
		rozklad = true;
	}
	
	private void Die()
	{
		AnalyticsManager.AddFliesKilled();
		if (anim != null)
		{
			anim.Stop();
		}
		
		mover.stop();
		
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		// Freezing z position and X, Y rotation keeps the falling body in its plane, spinning only
		// around Z.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		
		if (spawner != null)
		{
			spawner.FlyTapped();
		}
		
		startRozklad();
	}
	
	public void disposeBody()
	{
		if (spawner != null)
		{
			spawner.rem(this);
		}
		// eaten is set before Destroy, which takes effect later, so isEaten already reports true
		// for a second trigger in the same frame.
		eaten = true;
		Destroy(gameObject);
	}
	
	public bool isEaten()
	{
		return eaten;
	}
	
	void OnTriggerEnter(Collider other)
	{
		SplashWater water = other.gameObject.GetComponent<SplashWater>();
		if (water != null)
		{
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			Vector3 target = transform.position;
			target.y -= 2.0f;
			mover.speed = 0.2f;
			mover.move(target);
			fader.changing = true;
		}
	}
}
