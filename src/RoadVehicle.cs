/*
 * Moves a vehicle along its lane at constant speed, repositioning it from the lane each frame. The
 * vehicle is destroyed at the lane's end or on any trigger contact.
 */
using UnityEngine;

public class RoadVehicle : MonoBehaviour {
	
	public RoadLane lane;
	
	protected float CAR_SPEED = 30;
	
	public float distance = 0.1f;
	
	protected virtual void Update () {
		if (lane != null) {
			distance += Time.deltaTime*CAR_SPEED;
			align();
			
			if (distance >= lane.getPathLength()) {
				GameObject.Destroy(gameObject);
			}
		}
	}
	
	void OnTriggerEnter(Collider c) {
		Debug.Log("hit! "+this+" "+c.gameObject);
		
		GameObject.Destroy(gameObject);
	}
	
	public void align() {
		transform.position = lane.getPosition(distance);
	}
	
	public void steer(float speed) {
		transform.Translate(0,speed*Time.deltaTime,0);
	}
}
