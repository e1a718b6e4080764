/*
 * Drives one acid drop through the states empty, spawning, idle and falling, playing animation
 * clips on entry and moving on when timers checked in Update run out. Spawning plays the reset
 * clip, queues the spawn and idle clips, and becomes idle after spawnTime. Falling plays the fall
 * clip, queues reset, and becomes empty after fallTime, which plays reset again.
 */
using UnityEngine;

public class Lvl8BossAcidSpawner : MonoBehaviour {

	protected string clipSpawn = "kapka_kyselina";
	protected string clipIdle = "kyselina_kapka_kap";
	protected string clipFall = "acid-fall";
	protected string clipReset = "acid-reset";

	protected float spawnTime = 0.8333333f;
	protected float fallTime = 1.0f;

	public Animation acidAnimation;

	public enum State
	{
		empty,
		spawning, 
		idle,
		falling
	}

	protected float stateChangedTime;
	public State state;

	void Awake()
	{
		changeState(State.empty);
		acidAnimation.Play(clipReset);
	}

	void Update()
	{
		// The comparisons are strict and checked once per frame, so a state can last up to one
		// frame longer than its time.
		if (state == State.spawning && stateChangedTime + spawnTime < Time.time)
		{
			changeState(State.idle);
		}

		if (state == State.falling && stateChangedTime + fallTime < Time.time)
		{
			changeState(State.empty);
		}
	}

	public void changeState(State newState)
	{
		stateChangedTime = Time.time;
		state = newState;

		switch (newState)
		{
		case State.empty: 
			acidAnimation.Play(clipReset);
			break;
		case State.spawning:
			acidAnimation.Play(clipReset);
			acidAnimation.PlayQueued(clipSpawn);
			acidAnimation.PlayQueued(clipIdle);
			
			break;
		case State.idle:
			// Nothing is played here, so the idle clip queued while spawning keeps running.
			break;
				
		case State.falling:
			acidAnimation.Play(clipFall);
			acidAnimation.PlayQueued(clipReset);
			break;
		}
	}

	public void spawnAcid()
	{
		Debug.Log ("spawning: " + name);
		changeState(State.spawning);
	}

	public void dropAcid()
	{
		Debug.Log ("dropping: " + name);
		changeState(State.falling);
	}
}
