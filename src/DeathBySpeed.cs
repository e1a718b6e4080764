/*
 * Kills the player when this rigidbody hits it moving downward fast enough. Each contact with a
 * Player-tagged object is tested against the contact normal, and the last normal seen is drawn as
 * a gizmo ray.
 */
using UnityEngine;

public class DeathBySpeed : MonoBehaviour {

    public float killVelocity = 0.5f;

    protected Vector3 lastNormal = Vector3.zero;
    protected Vector3 lastVelocity = Vector3.zero;

    void OnCollisionEnter(Collision col){
        if(col.gameObject.tag == "Player"){
            foreach (ContactPoint cp in col.contacts){
                lastNormal = cp.normal;
                float dot_velocity = Vector3.Dot(rigidbody.velocity, cp.normal);
                float dot_normal = Vector3.Dot(Vector3.up, cp.normal);
                // Both tests must hold. With killVelocity 0.5, an upward normal and velocity
                // (0,-2,0) give -2 < -0.5 and 1 > 0.5, so the player dies. Any normal tilted more
                // than 60 degrees from up fails the second test.
                if(dot_velocity < -killVelocity && dot_normal > 0.5f){
                    Mimpi mimpi = col.gameObject.GetComponent<Mimpi>();
                    mimpi.die(false);
                }
            }
        }
    }


	void OnDrawGizmos () {
        if(lastNormal != Vector3.zero){
            Gizmos.DrawRay(transform.position, lastNormal);
        }
	}
}
