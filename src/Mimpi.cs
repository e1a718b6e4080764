/*
 * Ties the hero's motor, animation and bubble together. OnCollisionEnter turns bubble contacts
 * into a wound, then a break and a delayed death. Entering liquid without the bubble kills the
 * hero. die stops the motor, notifies MimpiDiedHandler and asks CheckPointManager to respawn.
 * Update adds travelled distance to analytics, split between swimming and walking.
 */
using UnityEngine;
using System.Collections;

public class Mimpi : MonoBehaviour {
	
	public delegate void MimpiHandlerDelegate();
	
	public static MimpiHandlerDelegate MimpiDiedHandler;
	
	public CheckPointManager chMan;
	
	//******* Helpers ************
	public MimpiMotorRigid motor;
	
	public MimpiAnimationController animControl;

	
	//***********			
	// Bubble
	public BubbleController bubble;
	
	public bool dying;
	
	public bool invincible = false;
	
	public float bubblePushImediate = 0.1f;
	public float bubblePushPower = 0.5f;
	public float bubblePushTime = 0.5f;
	
	void Awake(){
		if(animControl == null) {
			animControl = this.GetComponent<MimpiAnimationController>();
		}
		
		motor = this.GetComponent<MimpiMotorRigid>();
		
		motor.inputControllerAssign( InputControl.activeController );
	}
	
	
	void Update () {
		
		// Skipped while the game is paused; in liquid the whole speed counts, on the ground only
		// the horizontal part.
		if(Time.timeScale!=0f){
			float dist = CheckPointManager.MimpiVelocity.magnitude;
			if(dist>0f){
				if(motor.isInLiquid()){
					AnalyticsManager.AddBubbleTraveledMeters(dist);
				}else if(motor.grounded && Mathf.Abs(CheckPointManager.MimpiVelocity.x)>0f ){
					AnalyticsManager.AddFootTraveledMeters(Mathf.Abs(CheckPointManager.MimpiVelocity.x));
				}
			}
		}
	}
	
	/// <summary>
	/// Invincibility cancels the death and clears dying. The dying flag makes repeated calls run
	/// once, unless forceDie bypasses it.
	/// </summary>
	public void die(bool forceDie = false){
		if (invincible) {
			dying = false;
			return;
		}
		
		if (!invincible) {
			
			if(!dying || forceDie ){
				AnalyticsManager.AddTimesDied();
				if (motor != null) {
					motor.disableInput();
					motor.unground();
					motor.stop();
					motor.resetTilt();
				}
				
				dying = true;
				
				if(MimpiDiedHandler!=null){
					MimpiDiedHandler();
				}
				
				CheckPointManager.Respawn(null);
				
			}
		}
	}
	
	public void dieImmediately(){
		this.die(true);
	}
	
	/// <summary>
	/// Marks the hero as dying at once, so normal die calls are ignored, then forces the real death
	/// after timeout seconds.
	/// </summary>
	public void die(float timeout){
		dying = true;
		
		this.Invoke("dieImmediately", timeout);
	}
	
	public void pause()
	{	
		//freeze this hero
		rigidbody.isKinematic = true;
		motor.disableInput();
		invincible = true;
		motor.stop();
		motor.unground();
		motor.resetTilt();
	}
	
	public void unpause()
	{
		//release the bothers	
		rigidbody.isKinematic = false;
		motor.enableInput();
		invincible = false;
	}
	
	void OnCollisionEnter(Collision col){
		if(dying || invincible)return;
	
		BubbleRest br = col.gameObject.GetComponent<BubbleRest>();
		
		
		// Only reacts while the bubble is on and the other object lacks a safe BubbleRest. In
		// liquid, the first bubble contact wounds the bubble and pushes the hero away. A later
		// contact breaks the bubble and kills the hero, but only once the earlier contact has
		// ended and the immortality window has passed. Out of liquid, the bubble is simply
		// switched off.
		if(bubble.isOn) {
			
			if(br == null || !br.isSafe()){
			Debug.Log("bubble.isOn and rest not null");
			
			if(motor.isInLiquid()){
				
				Debug.Log("in liquid: "+col.contacts[0].thisCollider+" or "+col.contacts[0].otherCollider +" and "+bubble.collider);
				if(col.contacts[0].thisCollider==bubble.collider || col.contacts[0].otherCollider == bubble.collider){
					
					Debug.Log("koliznik bublinovy "+Time.fixedTime);
					if(!bubble.wounded){
						Debug.Log("first hit "+Time.fixedTime);
						animControl.setActivity(MimpiAnimationController.activity.bubble_hit,false,true);
						bubble.colide();
						pushAway(col.contacts[0].normal);
					}else{
						Debug.Log("second hit "+Time.fixedTime);
						if(!bubble.isColliding && !bubble.isImmortal()){
							animControl.setActivity(MimpiAnimationController.activity.bubble_hit,false,true);
							bubble.breakBubble();
							die(0.5f);
						}		
											
					}
			
				}
			}else{
				bubble.turnOff();
				bubble.resetSprite();
				motor.stop();
				motor.unground();
				motor.resetTilt();
			}
			
			}
		
		}
	}
	
	void OnCollisionExit(Collision col) {
		if(dying)return;
		
		// Clearing this lets the next bubble contact count as a separate hit.
		bubble.isColliding = false;
	}
	
	protected void pushAway(Vector3 normal){
		motor.stop();
		motor.disableInput( bubblePushTime );
		// Zeroing z keeps the push in the play plane: a small instant nudge along the contact
		// normal, then a velocity along it while input is disabled for bubblePushTime.
		normal.z = 0;
		transform.position += normal * bubblePushImediate;
		if( !rigidbody.isKinematic ) {
			rigidbody.velocity = normal * bubblePushPower;
		}
		
	}
	
	public void setLiquidIn(SwimableLiquid sl){
		motor.setLiquidIn(sl);
		if(!bubble.isOn) {
			die(false);
		}
	}
	
	public void setLiquidOut(SwimableLiquid sl){
		motor.setLiquidOut(sl);
		
		//handle false-surface swim outs
		if(!motor.isInLiquid()){
			// breakBubble runs before isOn is cleared, so the break animation and pop still play;
			// the flags it sets are then reset.
			bubble.breakBubble();
			bubble.bCollider.enabled = false;
			bubble.isOn = false;
			bubble.wounded = false;
			bubble.isColliding = false;
		}
	}
	
	public void ForceJump(){
		StartCoroutine( SimulatedJump() );
	}
	
	/// <summary>
	/// Holds the jump input through two end-of-frame waits while overriding real input, then
	/// releases both.
	/// </summary>
	IEnumerator SimulatedJump(){
		motor.overrideInput = true;
		motor.inputJump = true;
		yield return new WaitForEndOfFrame();
		motor.inputJump = true;
		yield return new WaitForEndOfFrame();
		motor.inputJump = false;
		motor.overrideInput = false;
	}
}
