/*
 * Player car that, on a lane change, jumps its distance ahead and steers straight to the matching
 * point on the new lane before resuming normal lane following.
 */
using UnityEngine;

public class RoadVehiclePlayer : RoadVehicle {
	
	protected Vector3 target = Vector3.zero;
	
	void Start() {
		CAR_SPEED = 90;
	}
	
	public void setLane(RoadLane lane) {
		if (this.lane != lane) { // on lane switching, speeds up a bit
			// At speed 90 the jump is 27 units.
			float inc = CAR_SPEED*0.3f;
			target = lane.getPosition(distance+inc);
			distance += inc;
		}
		
		this.lane = lane;
	}
	
	protected override void Update () {
		// Vector3.zero means there is no target. Distance does not advance while steering.
		if (target!=Vector3.zero) {
			// navigate to target
			Vector3 dist = target - transform.position;
			float mag = dist.magnitude;
			
			if (mag < 0.1f) {
				target = Vector3.zero;
				align();
			} else {
				dist.Normalize();
				
				Vector3 delta = dist*Time.deltaTime*CAR_SPEED*1.8f;
				if (delta.magnitude > mag) delta = dist*mag;
				
				transform.Translate(delta);
			}
		} else base.Update();
	}
}
