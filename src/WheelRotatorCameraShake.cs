/*
 * Turns wheel rotation into camera shake. Awake registers a CentralDispatch receiver whose box is
 * offset from this object's position, and OnDestroy unsubscribes and destroys it. Each dispatch
 * update adds to CameraManager's shared shake values, scaled by how far the wheel's angle moved
 * since the previous call.
 */
using UnityEngine;

public class WheelRotatorCameraShake : MonoBehaviour {
	public WheelRotator wheelRotator;

	private float lastAngle;
	private float max;
	
	protected CentralDispatchReceiver receiver;
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

	protected void Awake() {
		if (this.wheelRotator == null) return;
		// Starting from destAngle means the first delta is measured against the wheel's target.
		this.lastAngle = this.wheelRotator.destAngle;
		this.receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds (base.transform.position + this.bounds.center, this.bounds.size)));
		this.receiver.OnRecieverUpdate += new CentralDispatchReceiver.OnReceiverUpdateDelegate(this.DispatchOnUpdate);
	}

	private void OnDestroy() {
		if (this.receiver == null) return;
		this.receiver.OnRecieverUpdate -= new CentralDispatchReceiver.OnReceiverUpdateDelegate(this.DispatchOnUpdate);
		this.receiver.Destroy();
		this.receiver = null;
	}

	protected void DispatchOnUpdate() {
		if (this.wheelRotator == null) return;
		// A move of 10 gives 0.5, which adds 0.05 to the amount and 50 to the rotation; a move of
		// 20 or more saturates at 1.
		float delta = Mathf.Clamp01(Mathf.Abs(this.wheelRotator.angle - this.lastAngle) * 0.05f);
		CameraManager.shakeAmount += delta * 0.1f;
		// Speed grows on every update, even when the wheel is still.
		CameraManager.shakeSpeed += 8f;
		CameraManager.shakeRotation += delta * 100f;
		this.lastAngle = this.wheelRotator.angle;
	}
	
	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(base.transform.position + this.bounds.center, this.bounds.size);
	}
}
