/*
 * Pushes the player while it is inside this trigger. On each receiver update with _inTrigger set,
 * the player's transform is moved by force, turned from local to world space and scaled by frame
 * time, unless the motor's input is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DirectionalForce : Trigger {
    public Vector3 force;

	private GameObject mimpi;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void ReceiverUpdate() {
        base.ReceiverUpdate();

        if(!_inTrigger) return;

		// The player is looked up only until one is found, then reused.
		if(mimpi == null){
			mimpi = CheckPointManager.getPlayer();
		}
		MimpiMotorRigid MimpiMotorRigid = CheckPointManager.motor;

		if(mimpi != null && MimpiMotorRigid != null && !MimpiMotorRigid.isInputDisabled()){
			mimpi.transform.Translate( transform.TransformDirection(force) * Time.deltaTime );
		}
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(force*0.1f));
    }
}
