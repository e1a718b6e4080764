/*
 * While shaking, every frame undoes the previous frame's random offset and applies a new one. The
 * offset is a position within magnitude in the XY plane or in 3D, or a change to the local
 * rotation's z component. With timeout above 0, the shake stops after that many seconds and raises
 * finished. With timeout 0, it runs until stop or reset.
 */
using UnityEngine;

public class EffectShake : EffectBase {
	public enum shakeMode { dim2D	= 0, dim3D = 1, zAxis = 2 }
	
	public shakeMode mode = shakeMode.dim2D;
	
	public float magnitude = 0.3f;
	public float timeout = 0;
	
	private bool shaking = false;
	private Vector3 originalShake = Vector3.zero;
	private float timeStarted;
	
	private float originalAngleShake;
	private Quaternion originalRotation = Quaternion.identity;
	
	void  Update (){
		if(shaking){
			// E.g. started at time 2.0 with timeout 0.5, it stops on the first frame at or after
			// 2.5.
			if((timeout > 0) && (timeStarted + timeout <= Time.time)){
				stop();
				callOnEffectFinished();
				return;
			}
			
			// Undoing first keeps each offset relative to the resting pose, so the object does not
			// drift.
			reset();
			if(mode == shakeMode.dim2D){
				shake2D();
			}else if(mode == shakeMode.dim3D){
				shake3D();
			}else if(mode == shakeMode.zAxis){
				shakeZAngle();
			}
			
		}//shaking
		
	}//Update ()
	
	
	
	public bool  isShaking (){
		return shaking;
	}//isShaking ()
	
	
	public void  setMagnitude (float mag){
		if(mag < 0){
			mag = 0;
		}
		
		magnitude = mag;
	}//setMagnitude ()
	
	public void  setTimeout (float tout){
		if(tout < 0){
			tout = 0;
		}
		
		timeout = tout;
	}//setTimeout ()
	
	
	/// <summary>
	/// Position modes subtract the stored offset. Rotation mode restores the saved rotation only
	/// when an angle was actually applied.
	/// </summary>
	void  reset (){
		if(mode == shakeMode.dim2D || mode == shakeMode.dim3D){
			transform.position -= originalShake;
			originalShake = Vector3.zero;
		}else if(mode == shakeMode.zAxis){
			if(originalAngleShake != 0){
				transform.localRotation = originalRotation;
			}
			
			originalAngleShake = 0;
		}
	}//reset ()
	
	
	void  shake2D (){
		Vector2 temp = Random.insideUnitCircle * magnitude;
		originalShake = new Vector3(temp.x, temp.y, 0);
		transform.position += originalShake;
	}
	
	void  shake3D (){
		originalShake = Random.insideUnitSphere * magnitude;
		transform.position += originalShake;
	}
	
	
	void  shakeZAngle (){
		// Gives a value in −magnitude..magnitude. E.g. Random.value 0.75 with magnitude 0.3 gives
		// 0.15.
		originalAngleShake = ((Random.value - 0.5f) * 2) * magnitude;
		
		Quaternion lr = transform.localRotation;
		originalRotation = lr;
		
		// Adds to the quaternion's raw z component, not to an angle in degrees.
		lr.z += originalAngleShake;
		
		transform.localRotation = lr;
	}
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		// Restarting mid-shake first removes the current offset, and the timeout counts again from
		// now.
		if(shaking){
			stop();
		}
		originalShake = Vector3.zero;
		shaking = true;
		timeStarted = Time.time;
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		stop();
		callOnEffectRestarted();
	}
	
	
	public void  stop (){
		if(shaking){
			reset();
			shaking = false;
		}//if
	}//stop ()
}//class
