/*
 * Runs a boss fight as a state machine whose states change on detector events, animation events
 * and timers checked on each dispatched update. When dogDetector first reports something, the boss
 * runs to firstJumpPosition and then idles; while something stays detected within maxJumpLength it
 * plays a jump, and animation events drive the leap and the landing. Each landing drops acid from
 * one spawner and starts the next one spawning. Acid reaching acidDetector during impact costs one
 * health, and at zero the boss dies and makes the shrinker responsive. Movement is a timed lerp
 * from movementFrom to movementTarget, applied in fixed updates.
 */
using UnityEngine;

public class BossFightControler3 : ResetterBase
{
	public enum State
	{
		start, 
		idle,
		preparing,
		jumping,
		impact,
		hit,
		dying,
		running
	}
	
	protected float maxJumpLength = 2;
	
	protected string clipBossIdle = "boss_02_idle_real";
	protected string clipBossJump = "boss_02_jump";
	protected string clipBossHit = "boss_02_hit";
	protected string clipBossDeath = "boss_02_death";
	protected string clipBossResetJumping  = "boss2-run";
	protected string clipBossResetReset = "coss2-resetor";
	
	public int bossHealth = 3;
	
	protected float jumpTime = 0.8f;
	protected float hitTime = 1.5f;
	protected float runningTime = 2.0f;
	protected float impactTime = 0.5f;
	
	public Transform bossTransform;
	public BossDropCameraShake cameraShaker;
	public Animation bossAnimation;
	public AnimationEventListener bossListener;
	public Lvl8BossDeformer deformer;

	public State state = State.preparing;
	/// <summary>
	/// Set by every changeState call; the fixed-update lerp and the running, impact and hit
	/// timeouts all measure from it.
	/// </summary>
	protected float stateChangedTime;

	protected Vector3 movementFrom;
	protected Vector3 movementTarget;
	protected Vector3 destination;
	protected float movementTime;
	public Vector3 firstJumpPosition;

	public TagDetector dogDetector;
	public TagDetector acidDetector;
	protected bool dogDetected;

	protected int acidSpawnerIndex = 0;
	public Lvl8BossAcidSpawner[] acidSpawners;

	public Lvl8BossShrinker shrinker;

	protected Vector3 startPosition;

	public Bounds bounds = new Bounds( Vector3.zero, Vector3.one );

	private CentralDispatchReceiver receiver;

	void Awake() 
	{
		startPosition = bossTransform.position;
		movementFrom = startPosition;
		movementTarget = startPosition;

		changeState(State.start);

		acidDetector.onTagDetectedEnter += HandleAcidDetectoronTagDetectedEnter;
		
		bossListener.onAnimationEvent += HandleBossListeneronAnimationEvent;
		
		dogDetector.onTagDetectedEnter += HandleDogDetectorEnter;
		dogDetector.onTagDetectedExit += HandleDogDetectorExit;

		bossHealth = 3;
		deformer.setDeformation(3);

		// Per-frame work arrives through this receiver instead of Unity's Update and FixedUpdate;
		// its box is the serialized bounds offset by this object's position, the same box drawn by
		// the gizmo.
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));

		receiver.OnRecieverUpdate += DispatchOnUpdate;
		receiver.OnRecieverFixedUpdate += DispatchOnFixedUpdate;
	}
	
	void OnDestroy() 
	{
		acidDetector.onTagDetectedEnter -= HandleAcidDetectoronTagDetectedEnter;
		
		bossListener.onAnimationEvent -= HandleBossListeneronAnimationEvent;
		
		dogDetector.onTagDetectedEnter -= HandleDogDetectorEnter;
		dogDetector.onTagDetectedExit -= HandleDogDetectorExit;

		receiver.OnRecieverUpdate -= DispatchOnUpdate;
		receiver.OnRecieverFixedUpdate -= DispatchOnFixedUpdate;

		receiver.Destroy();
		receiver = null;
	}
	
	private void HandleBossListeneronAnimationEvent (string s)
	{
		if (s == "BOSS_JUMP_INITIATED")
		{
			changeState(State.jumping);
		}
		if (s == "BOSS_JUMP_IMPACT")
		{
			changeState(State.impact);
		}
		if (s == "BOSS_CHANGE_DEFORM")
		{
			// Maps health to a mesh set: health 3 gives 3, 2 gives 4 and 1 gives 5.
			deformer.setDeformation(6-bossHealth);
		}
	}

	private void HandleAcidDetectoronTagDetectedEnter (GameObject detectee, string tag, TagDetector td)
	{
		// Only acid contact during the impact window counts as a hit; contact in any other state
		// is ignored.
		if (state == State.impact)
		{
			changeState(State.hit);
		}
	}

	private void HandleDogDetectorEnter (GameObject detectee, string tag, TagDetector td)
	{
		dogDetected = true;
		if (state == State.start)
		{
			changeState(State.running);
		}
	}

	private void HandleDogDetectorExit (GameObject detectee, string tag, TagDetector td)
	{
		dogDetected = false;
		// Losing the detected object sends the boss back toward firstJumpPosition from any state
		// except dying and start, and this restarts the running timer.
		if (state != State.dying && state != State.start)
		{
			changeState(State.running);
		}
	}

	// setting bosses state
	public void changeState(State newState)
	{
		state = newState;
		// Recorded before the switch, so any moveTo call below starts its lerp at t = 0 from this
		// time.
		stateChangedTime = Time.time;

		switch (newState)
		{
		case State.start:
			movementFrom = startPosition;
			movementTarget = startPosition;
			// movementFrom and movementTarget are both set to the start point, so the fixed-update
			// lerp holds the boss there after this snap.
			bossTransform.rigidbody.MovePosition(startPosition);
			bossHealth = 3;
			bossAnimation.Stop();
			bossAnimation.Play(clipBossResetReset);
			break;
		case State.idle:
			// With from equal to target, the lerp returns the target for any t, so a move still in
			// progress jumps to its target on the next fixed step.
			movementFrom = movementTarget;
			bossAnimation.Play(clipBossIdle);
			break;
		case State.preparing:
			Debug.Log("preparing to jump");
			bossAnimation.Play(clipBossJump);
			break;
		case State.jumping:
			Debug.Log("jumping");
			moveTo(getClosestPlayerPosition(), jumpTime);
			break;
		case State.impact:
			movementFrom = movementTarget;
			cameraShaker.effectStart();
			// dropAcid advances acidSpawnerIndex before generateAcid runs, so acid falls from one
			// spawner and the next one in order starts spawning. With a single spawner, both calls
			// reach the same one and it ends in spawning.
			dropAcid();
			generateAcid();
			break;
		case State.running:
			bossAnimation.Play(clipBossResetJumping );
			// The offset is added to this controller's own transform, not to bossTransform.
			moveTo(transform.position + firstJumpPosition, runningTime);
			break;
		case State.hit:
			movementFrom = movementTarget;
			Debug.Log("[HIT RECIEVED]");
			bossHealth--;
			if (bossHealth > 0)
			{
				bossAnimation.Play(clipBossHit);
				bossAnimation.Sample();
				bossAnimation.SyncLayer(0);
			}
			else
			{
				// The recursive call replaces state and stateChangedTime with dying, so the hit
				// timeout in DispatchOnUpdate never applies to this hit.
				changeState(State.dying);
			}
			break;
		case State.dying:
			bossAnimation.Play(clipBossDeath);
			shrinker.responsive = true;
			break;
		}
	}

	private void DispatchOnFixedUpdate() 
	{
		if (!enabled) {
			return;
		}

		if (bossTransform.position != movementTarget)
		{
			// Example: with jumpTime 0.8, 0.4 s after the state change t = 0.5 and the boss is
			// halfway; after 0.8 s t stays at 1 and the boss rests on the target.
			float t = Mathf.Clamp01((Time.fixedTime - stateChangedTime) / movementTime);
			destination = Vector3.Lerp(movementFrom, movementTarget, t);
			bossTransform.rigidbody.MovePosition(destination);
		}
	}

	private void DispatchOnUpdate ()
	{
		if (!enabled) {
			return;
		}

		// After runningTime this restores full health, mesh set 3 and fresh acid. Because the idle
		// check runs next in the same call, the boss can start preparing on this very update.
		if (state == State.running && stateChangedTime + runningTime < Time.time)
		{
			bossHealth = 3;
			deformer.setDeformation(3);
			resetAcid();
			generateAcid();
			changeState(State.idle);
		}
		
		if (state == State.idle && dogDetected && getPlayerDistance() < maxJumpLength)
		{
			// jump
			changeState(State.preparing);
		}
		
		if (state == State.impact && stateChangedTime + impactTime < Time.time)
		{
			changeState(State.idle);
		}
		
		if (state == State.hit && stateChangedTime + hitTime < Time.time)
		{
			changeState(State.idle);
		}
	}

	protected float getPlayerDistance()
	{
		float dis = Vector3.Distance(CheckPointManager.MimpiPosition,bossTransform.position);
		return dis;
	}

	protected Vector3 getClosestPlayerPosition()
	{
		float distance = getPlayerDistance();
		// Example: with maxJumpLength 2, a MimpiPosition 5 units away gives a landing point 2
		// units toward it, and one 1.2 units away is landed on. At distance 0 the normalized
		// difference is zero, so the boss stays put.
		Vector3 diff = CheckPointManager.MimpiPosition - bossTransform.position;
		float r = Mathf.Clamp(distance, 0, maxJumpLength);
		Vector3 vec = bossTransform.position + diff.normalized * r;	
		return vec;
	}

	public void moveTo(Vector3 kam, float time)
	{
		movementFrom = bossTransform.position;
		// Only x follows the argument; y and z are pinned to the start position, so every move
		// runs along one axis.
		kam.y = startPosition.y;
		kam.z = startPosition.z;
		movementTarget = kam;
		movementTime = time;
	}

	public void reset()
	{
		Debug.Log ("RESETTING BOSS F3: " + state);
		// The start state restores position and health. The calls after it empty every spawner,
		// reset the shrinker and restore mesh set 3, which the start state does not do.
		changeState(State.start);
		resetAcid();
		shrinker.reset();
		deformer.setDeformation(3);
		Debug.Log ("BOSS F3 reseted: " + state);
	}

	protected void generateAcid()
	{
		acidSpawners[acidSpawnerIndex].spawnAcid();
	}

	protected void dropAcid()
	{
		acidSpawners[acidSpawnerIndex].dropAcid();
		acidSpawnerIndex++;
		// The index wraps around: with three spawners it goes 0, 1, 2 and then back to 0.
		if (acidSpawnerIndex >= acidSpawners.Length)
		{
			acidSpawnerIndex = 0;
		}
	}

	protected void resetAcid()
	{
		acidSpawnerIndex = 0;
		foreach(Lvl8BossAcidSpawner acid in acidSpawners)
		{
			acid.changeState(Lvl8BossAcidSpawner.State.empty);
		}
	}

	private void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere (transform.position + firstJumpPosition, 0.03f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(movementFrom, 0.1f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(movementTarget, 0.1f);
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
