/*
 * Detaches target from its parent and moves it to a fixed world position with identity rotation;
 * if target is unset, Unparent does nothing.
 */
using UnityEngine;

public class BubbleSpawnUnparent:MonoBehaviour {

	public Transform target;

	public void Unparent(){
		if(target != null){
			target.parent = null; 
			target.transform.position = new Vector3(190.3418f, 2.978695f, 0f);
			target.transform.rotation = Quaternion.identity;
		}
	}

}
