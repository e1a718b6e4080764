/*
 * Plays a scripted animation on the player. effectStart pauses the player's Mimpi and parents the
 * player under a temporary Animator object carrying the clip, a letterbox, a holder and an
 * EffectAudio. Update then starts an optional HUD screen transition shortly before the end and,
 * once animDuration has passed, undoes the setup, fires the finished event and may load a level.
 * The finished event therefore comes from Update, not effectStart, and never fires if no player
 * was found.
 */
using UnityEngine;

public class EffectCharacterAnimatorNew : EffectBase {
    public enum LvlTransition
    {
        None,
        In,
        Out
    };

    public enum Binding //listing types of binding, when animated character sould stay 
    {
        Abs,        //stay at the same position, absolute
        Attract     //travels to characters position 
    };

    public bool loadLevel = false;
    public string levelName;

    public AnimationClip animationToPlay;
    public GameObject animationAnchor;
    protected GameObject animationMover;
    public float animDuration = 1.0f;

    public float transitionDuration = 1.0f;
    public LvlTransition tran = LvlTransition.None;

    public Binding charBinding = Binding.Abs;
    public float AttractionTime = 1.0f;  // use only with Attract binding

    public bool generateBubble = false;

    public MimpiAnimationController.activity activity;
    public MimpiAnimationController.dirs dir = MimpiAnimationController.dirs.right;

    public GameObject player;
    protected MimpiMotorRigid motor;
    protected Mimpi pes;
    protected MimpiAnimationController mimAnimC;

    protected UnityEngine.Animation animOnObject;

    protected float animStarted;

    protected bool transitionStarted;

    // Use this for initialization
    void Awake() {
        // set animation duration from the animationToPlay clip
        if (animationToPlay != null)
        {
            // A configured duration of 0 means use the clip length; without a clip the duration is
            // 0.
            if (animDuration == 0)
            {
                animDuration = animationToPlay.length;
            }
        }
        else
        {
            animDuration = 0;
        }

        //clamp transition duration to animation duration
        transitionDuration = Mathf.Clamp(transitionDuration, 0, animDuration);
	}

    // Update is called once per frame
    void Update() {

        if (animationMover != null)
        {
            // Started at 10 s with animDuration 3, cleanup happens on the first frame after 13 s.
            if (Time.time > animStarted + animDuration)
            {
                CleanUp();
                callOnEffectFinished();

                if (loadLevel && levelName != null && levelName != string.Empty)
                {
                    LoadLevel(levelName);
                }
            }

            // The transition starts 0.2 s earlier than needed to finish on time: with animDuration
            // 3 and transitionDuration 1 it begins after 1.8 s, and transitionStarted limits it to
            // once per run.
            if (Time.time > animStarted + animDuration - transitionDuration - 0.2f && transitionStarted == false)
            {
                switch (tran) {
                    case LvlTransition.In:
                        transitionStarted = true;
                        MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), transitionDuration, OnCompleteTransition);
                        break;
                    case LvlTransition.Out:
                        transitionStarted = true;
                        MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud), transitionDuration, OnCompleteTransition);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void AnimStart() {
        
        // With no player, nothing is paused or created and animationMover stays null.
        player = CheckPointManager.player;
        if (player != null)
        {
            motor = player.GetComponent<MimpiMotorRigid>();
            pes = player.GetComponent<Mimpi>();
            mimAnimC = pes.animControl;
        }
        else
        {
            return;
        }


        pes.pause();

        animationMover = new GameObject("Animator");
        CharacterAnimatorHolder holder = animationMover.AddComponent<CharacterAnimatorHolder>();
        AnimationLetterBox box = animationMover.AddComponent<AnimationLetterBox>();
        // add an audioclip object so animators have something to attach audio notifications to
        EffectAudio aud = animationMover.AddComponent<EffectAudio>();

        // starting animation
        holder.mimpi = pes; // sets the mimpi so that it could return control to it when the animation is over
        // Without an anchor the mover sits at the world origin.
        if (animationAnchor != null)
        {
            animationMover.transform.parent = animationAnchor.transform;
            animationMover.transform.position = animationAnchor.transform.position;
        }
        else
        {
            animationMover.transform.position = Vector3.zero;
        }
        // Parented, the player follows the animated mover until CleanUp unparents it.
        player.transform.parent = animationMover.transform;
        if (charBinding == Binding.Attract) // will attract player to 0, better animation
        {
            DogAttractor attractor = animationMover.AddComponent<DogAttractor>();
            attractor.timeToPosition = AttractionTime;
            attractor.attract(player);
        }
        else
        {
            player.transform.localPosition = Vector3.zero; // put on the center point of the animation
            
        }

        // An Animation component is added even without a clip, so CleanUp always finds one to
        // stop.
        Animation anim = animationMover.AddComponent<Animation>();
        if (animationToPlay != null)
        {
            anim.AddClip(animationToPlay, animationToPlay.name);
            anim.clip = animationToPlay;
            anim.Play();
        }

        animStarted = Time.time;
        transitionStarted = false;

        if (generateBubble)
        {
            pes.bubble.turnOn();
        }
        mimAnimC.setActivity(activity, true, true);
        mimAnimC.setDirection(dir);
    }

    private void CleanUp()
    {
        // pes and motor are the ones cached by the AnimStart that created the mover; nothing
        // happens while animationMover is null.
        player = CheckPointManager.player;

        if (animationMover != null)
        {
            // cleaning up
            Animation anim = animationMover.animation;
            anim.Stop();
            Destroy(anim);
            anim = null;
            // unpause mimpi
            pes.unpause();
            // unparent mimpi
            player.transform.parent = null;
            // destroy mover
            Destroy(animationMover);
            animationMover = null;
            // ground Mimpi so it could get his jump back
            motor.unground();
        }  
    }


    private void OnCompleteTransition() {

        // Only an Out transition leaves a black screen when it completes.
        if (tran == LvlTransition.Out)
        {
            ScreenTransitionControl.CreateBlackScreen();
        }
    }

    public override void effectStart()
    {
        callOnEffectStarted();
        AnimStart();
    }

    public override void effectReset()  // works, but resets animation to point 0
    {
        callOnEffectRestarting();
        CleanUp();

        if (animationToPlay != null)
        {
            // Unlike Awake, reset always takes the clip length, replacing a configured nonzero
            // duration.
            animDuration = animationToPlay.length;
        }
        else
        {
            animDuration = 0;
        }

        transitionDuration = Mathf.Clamp(transitionDuration, 0, animDuration);
        
        callOnEffectRestarted();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.19f);
    }

    public void LoadLevel(string newLevelName)
    {
        CharacterAnimatorHolder.GlobalLoadLevel(newLevelName);
    }
}
