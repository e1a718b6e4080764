/*
 * On start, releases an object to physics by making its rigidbody non-kinematic and marking it
 * movable. On reset, puts it back as kinematic at the position and rotation recorded in Awake.
 */
using UnityEngine;

public class EffectObjectDropper : EffectBase {
	public ObjectFingerMoverGrav objectToDrop;
	
	protected Rigidbody rBody;
	
	protected Vector3 startPos;
	protected Quaternion startRot;
	
	
	void  Awake (){
		if(objectToDrop != null){
			rBody = objectToDrop.gameObject.GetComponent<Rigidbody>();
		
			startPos = objectToDrop.gameObject.transform.position;
			startRot = objectToDrop.gameObject.transform.rotation;
		}
	}//Awake ()
	
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		
		rBody.isKinematic = false;
		objectToDrop.movable = true;
		
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		rBody.isKinematic = true;
		objectToDrop.gameObject.transform.position = startPos;
		objectToDrop.gameObject.transform.rotation = startRot;
		
		objectToDrop.movable = false;
		// The mover's destination is set to the restored position as well, alongside the transform
		// itself.
		objectToDrop.destination = startPos;
		
		callOnEffectRestarted();
	}
}//class
