/*
 * While in view, ends a tutorial step by deactivating the trigger's object as soon as any cloud in
 * cloudManager.kopie lies within radius of the point offset by targetPosition from this object
 * along world axes.
 */
using UnityEngine;

[RequireComponent(typeof(TutorialTrigger))]
public class TutorialTriggerCloudMove : MonoBehaviour {
	public TutorialTrigger trigger;
	public CloudPuzzleManager cloudManager;
	public Vector3 targetPosition = Vector3.zero; 
	public float radius = 1.0f;
	
	private Transform _transform;
	protected BoxCollider _boxCollider;
	protected bool isInFrustum;

	void Awake() {
		_transform = transform;

		if (_boxCollider == null) {
			_boxCollider = GetComponent<BoxCollider>();
		}
		
		if (trigger == null) {
			trigger = GetComponent<TutorialTrigger>();
		}
	}

	void Update() {
		isInFrustum = CameraManager.IsInFrustum(_boxCollider.bounds);
		if (!isInFrustum) {
			return;
		}

		if (trigger == null || cloudManager == null) {
			return;
		}
		
		if (cloudManager.kopie == null) {
			return;
		}

		for(int i=0; i < cloudManager.kopie.Count; i++) {
			
			CloudController controller = cloudManager.kopie[i];
			
			if(controller == null) {
				// error cloud is missing
				continue;
			}
			
			// Comparing squared distances avoids a square root: with radius 1, a cloud 1.2 away
			// gives 1.44, which is more than 1, so it does not count.
			if( Vector3.SqrMagnitude(controller.transform.position - (_transform.position + targetPosition)) <= radius*radius ) {
				trigger.gameObject.active = false;
			}
		}		
	}
	
	// editor only
	void OnDrawGizmosSelected() {
		if (trigger == null) {
			return;
		}

		Gizmos.color = Color.green;
		// Draws the same sphere that Update tests, only while the object is selected.
		Gizmos.DrawWireSphere(this.transform.position + targetPosition, radius);
	}
}
