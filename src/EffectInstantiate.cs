/*
 * Each start spawns a copy of the prefab at this object's position and rotation, parenting it here
 * when parent is set. Reset only raises its events and leaves spawned copies in place.
 */
using UnityEngine;

public class EffectInstantiate : EffectBase {
	public GameObject  prefab;
	public bool parent = false;
	
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		
		GameObject temp = (GameObject) Instantiate(prefab, transform.position, transform.rotation);
		
		if(parent)
		{
			temp.transform.parent = transform;
		}
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
}//class
