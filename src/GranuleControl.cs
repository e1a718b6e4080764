/*
 * Runs a granule animation as a state machine. A finger tap on this collider in state start plays
 * the first clip and enters fall. Player collisions then move fallDone to slide1 and slide1Done to
 * slide2. The Done states are entered only through setState. effectStart rewinds everything to
 * start as a ResetterBase effect.
 */
using UnityEngine;

public class GranuleControl : ResetterBase {

    public enum State {start, fall, fallDone, slide1, slide1Done, slide2}

    public GranuleControl.State state;

    public Animation anim;
    public string animClip1;
    public string animClip2;
    public string animClip3;
    public PlatformGlue glue;
    public GameObject audioSlide;
    public bool topActivationOnly = true;

    public virtual void Awake() {
        // The tap handler is added in Awake and removed in OnDestroy, so the static event never
        // calls a destroyed component.
        FingerGestures.OnFingerDown += onFingerDown;
    }

    public virtual void OnDestroy() {
        FingerGestures.OnFingerDown -= onFingerDown;
    }

    public void setState(GranuleControl.State s) {
        state = s;
    }


    /** startPhase1
    called when player activated sample from the first state
    **/
    protected void startPhase1() {
        anim.Play(animClip1);
        state = GranuleControl.State.fall;
		
    }
	
    /** startPhase2or3
    decides and plays second or third phase of granules animation
    **/
    protected void startPhase2or3() {
        // The slide1Done check runs first. The state it sets cannot match the fallDone check, so
        // each call advances at most one step. In start, fall, slide1 or slide2 the call does
        // nothing.
        if (state == GranuleControl.State.slide1Done) {
            anim.Play(animClip3);
            state = GranuleControl.State.slide2;

        } 
        if (state == GranuleControl.State.fallDone) {
            if (audioSlide != null) {
                audioSlide.SetActive(true);
            }
            anim.Play(animClip2);
            state = GranuleControl.State.slide1;
        }


    }

    public void disableCollider() {
        collider.enabled = false;
        glue.unparent(null);
    }
	
    public void enableCollider() {
        collider.enabled = true;
    }

    protected virtual void onFingerDown(int finger, Vector2 coords) {
        RaycastHit rh;

        // A tap counts only if the camera ray hits this exact collider and the state is still
        // start.
        if (CameraManager.raycast(coords, out rh) && collider == rh.collider) {
            Debug.Log("collider je stejnej");
            if (state == GranuleControl.State.start) {
                Debug.Log("state je start");
                startPhase1();
            }
        }

    }

    protected virtual void resetAnim() {
        anim.Rewind();
        anim.Sample();
        anim.Stop();
        // Sample applies only enabled states. Each clip is enabled at time 0 with full weight,
        // sampled, then disabled again, so its first frame is written to the object without
        // leaving it playing.
        foreach (AnimationState state in anim) {
            state.time = 0f;
            state.weight = 1f;
            state.enabled = true;
            anim.Sample();
            state.enabled = false;
        }
    }

    /// <summary>
    /// The collider is turned off and glue is unparented before the animation is rewound, and the
    /// collider is turned back on once state is start again. Both effect callbacks fire within this
    /// one synchronous call.
    /// </summary>
    public override void effectStart() {
        callOnEffectStarted();
        disableCollider();
        resetAnim();
        state = GranuleControl.State.start;
        enableCollider();
        if (audioSlide != null) {
        	audioSlide.SetActive(false);
    	}
        callOnEffectFinished();
    }

    private void OnCollisionEnter(Collision collision) {
        // The enabled check is needed because collision messages still reach a disabled component.
        if (collision.gameObject.CompareTag("Player") && enabled) {
            
            if (topActivationOnly) {
                // The y < 0 test limits activation to contacts on the top face. If several
                // contacts pass, the extra calls change nothing, because each call advances at
                // most one step.
                foreach (ContactPoint cp in collision.contacts) {
                    if (cp.normal.y < 0.0f) {
            
                        startPhase2or3();
                    }
                }
            } else {
                startPhase2or3();
            }            

           
        }
    }
   

    
}
