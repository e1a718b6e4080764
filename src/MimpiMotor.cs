/*
 * Moves the hero each physics step with a CharacterController. Jumps gain height while the button
 * is held, gravity and liquid drag are applied, and ground contact is tracked from collision flags
 * and OnControllerColliderHit. getLiquidTreni scales down input speed and gravity, and it also
 * acts as drag on velocity.
 */
using UnityEngine;

// Require a character controller to be attached to the same game object
[RequireComponent (typeof (CharacterController))]
[RequireComponent (typeof (MimpiAnimationController))]
public class MimpiMotor : BaseMotor {
	
	
	public Vector3 velocityFraction;
	
	protected bool backMode = false;
	
	public float gravity = 9.8f;
	
	void FixedUpdate(){
		
		velocityInput = new Vector3(inputMoveDirection.x * maxHorSpeed*(1-getLiquidTreni()), 0, 0);
		if(!inputJump || jumpTime>maxJumpAccelTime ) holdJump = false;
		
		float deltaJumpTime = Time.fixedDeltaTime / maxJumpAccelTime;
		
		// A swim stroke replaces velocity outright. A ground jump starts with one step's share of
		// jumpPower, and holding jump adds another share each step until maxJumpAccelTime. With
		// 0.2 and a 0.02 step, each step adds a tenth of jumpPower.
		if(isInLiquid() && inputJump){
			velocity = new Vector3(0, swimPower, 0);
			unground();
			
		}else if(grounded && inputJump){
			velocity = new Vector3(0, jumpPower*deltaJumpTime, 0);
			holdJump = true;
			jumpTime = 0;
			unground();
		}else if(holdJump && inputJump){
			velocity += new Vector3(0, jumpPower*deltaJumpTime, 0);
			jumpTime += Time.fixedDeltaTime;
		}
		
		velocityFraction = velocity + velocityInput;
		// In the air, outside liquid, horizontal motion comes from velocity.x instead of this
		// step's input.
		if(!grounded && !isInLiquid()) {
			rememberSpeed();
			velocityFraction.x = velocity.x;
		}
		velocityFraction *= Time.fixedDeltaTime;
		
		
		CollisionFlags flags = controller.Move( velocityFraction );
		
		// A move that touched nothing means the hero has left the ground.
		if(flags == CollisionFlags.None) unground();
		
		if(!holdJump){
			float fallV = gravity * Time.fixedDeltaTime * (1 - getLiquidTreni());
			velocity.y -= fallV;
			velocity = omezFallSpeed(velocity);
		}
		
		velocity -= velocity*getLiquidTreni()*Time.fixedDeltaTime;
		
		updateAnimation();

	}
	
	void OnControllerColliderHit(ControllerColliderHit hit){
		
		Debug.Log("OnControllerColliderHit move ");
		if( backMode ) return;
		
		velocity.x = 0;
		
		if( hit.normal.y < 0 && velocity.y > 0 ){
			velocity.y = 0;
			holdJump = false;
		}
		
		// Only a floor hit while moving down grounds the hero; it also records the collider and
		// where it stood.
		if(hit.normal.y>0){
			if(hit.moveDirection.y<0){
				
				ground();
				
				velocity.y = 0;
				lastCollider = hit.gameObject;
				lastColiderPosition = lastCollider.transform.position;
				
			}
		}
	}
}
