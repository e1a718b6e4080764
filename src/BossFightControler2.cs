/*
 * Runs the second boss phase as a state machine over State, driven by animation events, trigger
 * detectors and a CentralDispatch update callback. The animation event BOSS_PULLED_OUT moves from
 * start to waiting. While waiting, the dog being in range starts an attack. An attack returns to
 * waiting after bossWaveRecoveryTime. A hit in the boss hit zone costs one life, deepens the
 * deformer and enters hit, which goes back to attacking after bossHitRecoveryTime. At zero life
 * the boss enters running, and BOSS_RUN_AWAY enables phase 3. reset restores the start state and
 * resets phase 3.
 */
using UnityEngine;

public class BossFightControler2 : ResetterBase {
	/// <summary>
	/// start means the fight has not begun; running means the boss is beaten. Neither state reacts
	/// to hits.
	/// </summary>
	public enum State{start,waiting,attacking,hit,running};
	
	public Animation animationBoss;
	public TagDetector dogDetector;
	public TagDetector bossHitzone;
	public Lvl8BossDeformer deformer;
	
	public Animation waveBoss;
	public AnimationEventListener waveBossSent;
	public Animation waveMimpi;
	
	public SwitchBase granuleSwitch;
	public Animation granuleAnim;
	public Animation granuleMove;
	
	protected bool working = false;
	/// <summary>
	/// Time of the last state change. It is compared with the recovery times to decide when hit or
	/// attacking ends.
	/// </summary>
	protected float bossFazeStartedTime;
	/// <summary>
	/// Kept in step with the detector's enter and exit events and polled in DispatchOnUpdate. A dog
	/// already inside the zone when the state becomes waiting therefore still triggers an attack.
	/// </summary>
	protected bool dogDetected = false;
	public State state = State.start;
	
	public BossFightControler3 bossPhase3;
	
	protected string animClipBossFloat = "boss_unplugged_idle";
	protected string animClipBossJump = "boss_utok_vlny";
	protected string animClipBossHit = "boss_unplugged_hit";
	protected string animClipBossRun = "boss_flushdown";
	protected float bossWaveRecoveryTime = 4f;
	protected float bossHitRecoveryTime = 1f;
	/// <summary>
	/// The deformer is given 3 - bossLife, so deformation goes 0, 1, 2, 3 as lives are lost. reset
	/// always restores 3, whatever value is set in the inspector.
	/// </summary>
	public int bossLife = 3;
	
	protected string animClipFloat = "granule3-idle";
	protected string animClipBob = "granule3-jumped";
	protected string animClipWave = "granule3-wavePush";
	protected string animClipTransport = "granule3-transport";
	
	private CentralDispatchReceiver receiver;
	/// <summary>
	/// Local box: Awake and the gizmo both shift its centre by the transform's position to get the
	/// world-space area.
	/// </summary>
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	
	public void Awake () {
		waveBossSent.onAnimationEvent += new onAnimationEventHandler(animationEvent);
		dogDetector.onTagDetectedEnter += new onTagEnterHandle (HandleDogDetectorEnter);
		dogDetector.onTagDetectedExit += new onTagExitHandle (HandleDogDetectorExit);
		bossHitzone.onTagDetectedEnter += new onTagEnterHandle (HandleBossHitEnter);
		granuleSwitch.onSwitchEffectsStarted += granuleJumped;
		
		resetAnim (waveBoss);
		resetAnim (waveMimpi);
		deformer.setDeformation(0);
		
		// The receiver is given world-space bounds, and its update callback, not Unity's Update,
		// drives DispatchOnUpdate.
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
		receiver.OnRecieverUpdate += DispatchOnUpdate;
	}

	private void OnDestroy() {
		waveBossSent.onAnimationEvent -= new onAnimationEventHandler(animationEvent);
		dogDetector.onTagDetectedEnter -= new onTagEnterHandle (HandleDogDetectorEnter);
		dogDetector.onTagDetectedExit -= new onTagExitHandle (HandleDogDetectorExit);
		bossHitzone.onTagDetectedEnter -= new onTagEnterHandle (HandleBossHitEnter);
		granuleSwitch.onSwitchEffectsStarted -= granuleJumped;
		
		receiver.OnRecieverUpdate -= DispatchOnUpdate;
		// The receiver is destroyed and dropped so CentralDispatch no longer holds this component.
		receiver.Destroy();
		receiver = null;
	}

	void HandleBossHitEnter (GameObject detectee, string tag, TagDetector td){
		// Only waiting and attacking count hits. During the hit recovery window, extra contacts do
		// not cost more lives.
		if (state != State.hit && state != State.running && state != State.start) {
			bossLife--;
			// Example: the first hit takes bossLife from 3 to 2 and sets deformation 1. The third
			// hit takes it to 0, sets deformation 3 and plays the run clip.
			deformer.setDeformation(3-bossLife);
			Debug.Log ("detected vlna: " + detectee.name);
			if (bossLife < 1){
				animationBoss.Play (animClipBossRun);
				bossFazeStartedTime = Time.time;
				state = State.running;
			}else{
				animationBoss.Play (animClipBossHit);
				// The float clip is queued so the boss returns to its idle loop after the hit clip
				// ends.
				animationBoss.PlayQueued (animClipBossFloat);
				bossFazeStartedTime = Time.time;
				state = State.hit;
			}
		}
	}
	
	protected void granuleJumped(ZEffect e) {
		Debug.Log("Granule has been jumped on");
		granuleAnim.Play (animClipBob);
		granuleAnim.PlayQueued ( animClipFloat);
		// The granule always bobs, but the wave only plays once the fight is under way, this phase
		// is enabled and the boss is alive.
		if (state != State.start && enabled && bossLife > 0){
			waveMimpi.Play ();
		}
	}

	void HandleDogDetectorExit (GameObject detectee, string tag, TagDetector td){
		dogDetected = false;
	}

	void HandleDogDetectorEnter (GameObject detectee, string tag, TagDetector td){
		dogDetected = true;
	}

	/// <summary>
	/// The strings must match the event names sent by the animation, exactly and case-sensitively.
	/// Unknown strings are ignored.
	/// </summary>
	protected void animationEvent(string info) {
		if (info == "BOSS_PULLED_OUT"){
			waveBoss.Play();
			bossFazeStartedTime = Time.time;
			animationBoss.PlayQueued ( animClipBossFloat);
			granuleMove.Play (animClipWave);
			state = State.waiting;
		} else if (info == "BOSS_CREATING_WAVE"){
			waveBoss.Play ();
		} else if (info == "BOSS_RUN_AWAY"){
			granuleMove.Play (animClipTransport);
			bossPhase3.enabled = true;
		}
	}
	
	public void DispatchOnUpdate() {
		
		// Everything stops once bossLife reaches 0, so the running state is never timed here and
		// phase 3 starts only through BOSS_RUN_AWAY.
		if (enabled && bossLife > 0) {
			if (dogDetected && state == State.waiting){
				// Blend fades the jump clip in over the current one, and the float loop is queued
				// to follow it.
				animationBoss.Blend (animClipBossJump);
				animationBoss.PlayQueued ( animClipBossFloat);
				bossFazeStartedTime = Time.time;
				state = State.attacking;
			} 
			// Example: an attack starting at t=10 returns to waiting once Time.time passes 14. An
			// attack started earlier in this same call fails the test because its timestamp is the
			// current time.
			if (bossFazeStartedTime + bossWaveRecoveryTime < Time.time && state == State.attacking){
				bossFazeStartedTime = Time.time;
				state = State.waiting;
			} 
			// Example: a hit at t=20 turns into a new attack after t=21, without needing the dog
			// in range.
			if (bossFazeStartedTime + bossHitRecoveryTime < Time.time && state == State.hit){
				animationBoss.Blend (animClipBossJump);
				animationBoss.PlayQueued ( animClipBossFloat);
				state = State.attacking;
				bossFazeStartedTime = Time.time;
			}
		}
	}

	protected virtual void resetAnim(Animation animationToSwitch) {
		animationToSwitch.Rewind();
		animationToSwitch.Sample();
		animationToSwitch.Stop();
		// Each clip is enabled alone at time 0 and full weight, sampled, then disabled. Objects
		// end up in each clip's first-frame pose, with later clips overriding earlier ones on
		// shared properties, and nothing left playing.
		foreach (AnimationState state in animationToSwitch) {
			state.time = 0;
			state.weight = 1;
			state.enabled = true;
			animationToSwitch.Sample();
			state.enabled = false;
		}
	}

	public void reset(){
		Debug.Log ("Resetting lvl8BossFightControl2");
		state = State.start;
		// Playing, rewinding, sampling and stopping the wave clip poses the granule at that clip's
		// first frame without leaving it playing.
		granuleMove.Play (animClipWave);
		granuleMove.Rewind();
		granuleMove.Sample();
		granuleMove.Stop();
		resetAnim (waveBoss);
		resetAnim (waveMimpi);
		bossLife = 3;
		deformer.setDeformation(0);
		bossPhase3.reset ();
		bossPhase3.enabled = false;
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
