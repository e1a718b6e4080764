/*
 * Moves this object in a straight line toward the point to at speed units per second, one step per
 * Update, until it arrives; move and stop set the moving flag.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour {

	public bool activeAtStart = false;
	public Vector3 to = new Vector3(0,0,0);
	public float speed = 1f;
	
	private Vector3 smer;
	private float draha;
	private float distance;
	/// <summary>
	/// Starts true, so the object heads for to from the first frame whatever activeAtStart says.
	/// </summary>
	protected bool moving = true;
	protected Transform _transform;
	
	void Awake() {
		_transform = transform;
		if(activeAtStart) {
			move();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(moving) {
			if(executeMove(to)) {
				moving = false;
			}
		}
	}
	
	protected bool executeMove(Vector3 whereTo) {
		if(_transform == null) _transform = transform;
		smer.x = whereTo.x - _transform.position.x;
		smer.y = whereTo.y - _transform.position.y;
		smer.z = whereTo.z - _transform.position.z;
		draha = speed * Time.deltaTime;
		distance = smer.sqrMagnitude;
		// Comparing squares avoids a square root: speed 2 at 0.02 s gives a 0.04 step, so any
		// remaining distance up to 0.04 snaps onto to.
		if(draha * draha >= distance) {
			_transform.position = to;
			return true;
		}
		smer.Normalize();
		smer *= draha;
		_transform.position += smer;
		return false;
	}
	
	public bool isMoving() {
		return moving;
	}
	
	public virtual void move() {
		moving = true;
	}
	
	public void move(Vector3 kam) {
		to.x = kam.x;
		to.y = kam.y;
		to.z = kam.z;
		moving = true;
	}
	
	public void stop() {
		moving = false;
	}
}
