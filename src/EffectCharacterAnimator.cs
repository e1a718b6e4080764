/*
 * Plays a scripted animation clip on the player as an effect, with an optional screen transition.
 * effectStart freezes the player's rigidbody and input, may reparent it, attaches a fresh
 * Animation component, and sets the player's activity and facing. Update watches Time.time: after
 * transitionDelay it starts the chosen transition, and after animDuration it undoes the setup and
 * reports the effect finished. effectReset undoes the setup early. Awake looks the player up once,
 * so CheckPointManager.player must exist by then.
 */
using UnityEngine;

public class EffectCharacterAnimator : EffectBase{
	public AnimationClip animationToPlay;
	public float animDuration = 1;

	
	public float AttractionTime = 1;
	
	public GameObject objectToParentTo;
	
	public enum Binding{ Abs, Attract };
	public Binding charBinding=Binding.Abs;
	
	public enum LvlTransition{ None, In, Out };
	public float transitionDuration=1;
	public float transitionDelay=0;
	public LvlTransition tran=LvlTransition.None;
	
	protected 	GameObject player;
	protected	MimpiMotorRigid motor; 
	protected	Mimpi pes; 
	
	protected	MimpiAnimationController mimAnimC;
	protected 	Animation animOnPLayer;
	protected	float animStarted;
	protected	bool transitionStarted = false;
	

	public bool generateBubble=false; 
	public MimpiAnimationController.dirs dir;
	public MimpiAnimationController.activity activity;

	
	void Awake () {
		player = CheckPointManager.player;
		if(player!=null){
			motor  = player.GetComponent<MimpiMotorRigid>();
			pes = player.GetComponent<Mimpi>();
			mimAnimC = player.GetComponent<MimpiAnimationController>();
		}
		
	}
	
	void Update(){
		if(animOnPLayer!=null){
			float now = Time.time;
			
			// The finish check runs first and nulls animOnPLayer, so a transition only starts when
			// transitionDelay is below animDuration.
			if(animStarted+animDuration<now){
				CleanUp();
				callOnEffectFinished();
			}
			
			if(animStarted+transitionDelay<now && !transitionStarted){
				switch(tran){
				case LvlTransition.In: Debug.Log("starting transition in");
					transitionStarted=true;
					
					MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, CameraManager.GetCamera(CameraManager.CameraType.hud), transitionDuration, 
					                                new MenuTransition.OnCompleteDelegate(OnCompleteTransition));
					break;
				case LvlTransition.Out: Debug.Log("starting transition out");
					transitionStarted=true;
					
					MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, CameraManager.GetCamera(CameraManager.CameraType.hud), transitionDuration, 
					                                new MenuTransition.OnCompleteDelegate(OnCompleteTransition));
					break;
				}
			}
		}
	
	}
	
	void AnimStart() {
		// A kinematic rigidbody is not moved by physics, so the clip drives the player alone;
		// CleanUp restores it.
		player.rigidbody.isKinematic=true;
		motor.disableInput(animDuration);
		
		motor.stop();
		motor.unground();
		
		//parent animating char to objećt (if provided)
		if(objectToParentTo!=null){
			player.transform.parent = objectToParentTo.transform;
			player.transform.position = objectToParentTo.transform.position;
		}
	
		//create animation component and start it
		transitionStarted = false;
		animOnPLayer = player.AddComponent<Animation>();
		animOnPLayer.AddClip(animationToPlay, animationToPlay.name);
		animOnPLayer.clip = animationToPlay;
		animOnPLayer.Play();
		
		//save start time of animation
		animStarted = Time.time; 
		
		//if bubble needed, pop bubble
		if(generateBubble)
			pes.bubble.turnOn();
		
		//Set activity and direction of character
		mimAnimC.setActivity(activity, false, true);
		mimAnimC.setDirection(dir);
	}
	
	void CleanUp(){
	
		Debug.Log("cleaning animation clip");
		if(animOnPLayer!=null){
		
			animOnPLayer.Stop();
			// Destroying the component lets the next effectStart add a fresh Animation, and
			// nulling the field stops Update's timing checks.
			Destroy(animOnPLayer);
			animOnPLayer=null;
			
			if(objectToParentTo!=null){
				player.transform.parent = null;
			}
			
			player.rigidbody.isKinematic=false;
			motor.unground();
		}
	}
	
	/// <summary>
	/// Only an Out transition ends on a black screen; an In transition completes with nothing
	/// further.
	/// </summary>
	void OnCompleteTransition(){
		if(tran==LvlTransition.Out){
			ScreenTransitionControl.CreateBlackScreen();
		}
	}
	
	
	public override void effectStart ()	{
		callOnEffectStarted();
		AnimStart();
	}
		
		
	
	public override void effectReset ()	{
		callOnEffectRestarting();
			
		CleanUp();
			
		callOnEffectRestarted();
	}
	
	
}
