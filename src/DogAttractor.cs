/*
 * Pulls a given object onto this object's origin. attract reparents the object here so it follows,
 * and Update slides its local position to zero over timeToPosition seconds.
 */
using UnityEngine;

public class DogAttractor : MonoBehaviour {

	protected GameObject dog;
	protected bool attracting;
	protected float timeStarted;
	public float timeToPosition = 1f;
	
	protected Vector3 posStarted = Vector3.zero;
	
	public void attract(GameObject dogy){
		dog = dogy;
		dog.transform.parent = this.transform;
		posStarted = dog.transform.localPosition;
		timeStarted = Time.time;
		attracting = true;
	}
	
	void Update () {
		if(attracting){
			float t = (Time.time - timeStarted) / timeToPosition;
			// Lerp clamps t to 0..1. With timeToPosition 1, after 0.25 s the object sits at 75% of
			// its starting offset, and once done it stays at zero.
			Vector3 p = Vector3.Lerp(posStarted, Vector3.zero, t );
			dog.transform.localPosition = p;
			
			if (timeStarted + timeToPosition <= Time.time) {
				attracting = false;
			}
		}
}
}
