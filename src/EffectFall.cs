/*
 * Moves the object at a constant speed in FixedUpdate from its Awake position to a target when
 * started, and back to the start at speedReset when reset. The target is `to` as given or, with
 * relativePos, `to` added to the start position. Positions are applied through the rigidbody's
 * MovePosition when one is attached, otherwise through the transform. quickReset skips the motion
 * back.
 */
using UnityEngine;

public class EffectFall : EffectBase {
	public enum Faze { ready, moving, done, resetting }
	public Vector3 to;
	public bool relativePos = false;
	public float speedFall = 9.81f;
	public float speedReset = 30;
	public Faze faze = Faze.ready;
	
	protected Transform _transform;
	protected Vector3 startPos;
	
	void  Awake (){
		startPos = transform.position;
		_transform = transform;
	}//Awake ()
	
	
	
	public override void  effectStart (){
		faze = Faze.moving;
		callOnEffectStarted();
	}
	
	public override void  effectReset (){
		faze = Faze.resetting;
		callOnEffectRestarting();
	}
	
	/// <summary>
	/// effectReset only raises restarting here. Setting the phase to ready afterwards stops
	/// FixedUpdate from moving again, then the object snaps to the start and restarted is raised
	/// directly.
	/// </summary>
	public void  quickReset (){
		
		effectReset();
		faze = Faze.ready;
		movementFunc(startPos);
		callOnEffectRestarted();
		
	}//quickReset ()
	
	

	void  FixedUpdate (){
		if(faze == Faze.moving){
			

			cil = to;
			
			if(relativePos){
				cil.x += startPos.x;
				cil.y += startPos.y;
				cil.z += startPos.z;
			}//if relative position

			if( move(cil, speedFall) ){
				faze = Faze.done;
				callOnEffectFinished();
			}
		}else if(faze == Faze.resetting){
			if( move(startPos, speedReset) ){
				faze = Faze.ready;
				callOnEffectRestarted();

			}//success

		}//else if
	}


	Vector3 smer;
	
	/// <summary>
	/// Steps at most speed × fixedDeltaTime toward the target per physics step. When the remaining
	/// distance fits within that step, it lands exactly and returns true; squared lengths are
	/// compared to avoid a square root. E.g. speed 9.81 and a 0.02 step cover about 0.196 units per
	/// step.
	/// </summary>
	bool  move (Vector3 to, float speed){
		smer.x = to.x - _transform.position.x;
		smer.y = to.y - _transform.position.y;
		smer.z = to.z - _transform.position.z;
		
		float move = speed * Time.fixedDeltaTime;
		
		if(move * move >= smer.sqrMagnitude){
			movementFunc(to);
			return true;
		}else{
			
			smer.Normalize();
			smer.x *= move;
			smer.y *= move;
			smer.z *= move;
				
			_transform.position += smer;
			
			movementFunc(_transform.position);
			
			return false;
		}//else
	}
	
	
	void  movementFunc (Vector3 whereTo){
		if(rigidbody){
			rigidbody.MovePosition(whereTo);
		}else{
			_transform.position = whereTo;
		}
	}//movementFunc ()

	
	private Vector3 cil;
	/// <summary>
	/// Marks the point `to` away from the current position with a red wire sphere while the object
	/// is selected.
	/// </summary>
	void  OnDrawGizmosSelected (){
		Vector3 drawingCil = transform.position + to;
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(drawingCil, 0.2f);
	}//OnDrawGizmosSelected()
}//class
