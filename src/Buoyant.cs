/*
 * Floats the target's Rigidbody while its BoxCollider is inside this object's box trigger. During
 * that time gravity is off, and each physics step pushes the body along its local up axis in
 * proportion to the height gap between the trigger's top face and the target collider's centre.
 * OnEnable caches the components that the trigger callbacks and FixedUpdate compare against, so
 * target must be assigned before enabling.
 */
using UnityEngine;

public class Buoyant : MonoBehaviour {
	public GameObject target;

	private BoxCollider _targetCollider;
	private Rigidbody _targetRigidbody;

	public float force = 1.0f;
	public ForceMode forceMode;

	public float maxBuoyancy = 1.0f;
	private float buoyancy = 1.0f;

	private bool isInWater;

	private BoxCollider _collider;
	private float horizont;
	private float targetMinY;

	private void OnEnable()
	{
		_targetCollider = target.GetComponent<BoxCollider>();	
		_targetRigidbody = target.GetComponent<Rigidbody>();

		_collider = (BoxCollider)collider;
	}

	private void OnTriggerEnter (Collider collider) 
	{
		if(collider != _targetCollider)return;

		isInWater = true;
	}

	private void OnTriggerExit (Collider collider) 
	{
		if(collider != _targetCollider)return;

		isInWater = false; 
	}

	private void FixedUpdate () 
	{

		if(isInWater)
		{
			_targetRigidbody.useGravity = false;

			horizont = _collider.transform.position.y + _collider.center.y + _collider.size.y*0.5f;
			targetMinY = _targetCollider.transform.position.y + _targetCollider.center.y;

			// Example: with the top face at 3, the target centre at 2.2 and maxBuoyancy 1, the
			// result is 0.8 times force; a centre at 5 gives -2, clamped to -1, which pushes the
			// other way.
			buoyancy = Mathf.Clamp(horizont-targetMinY,-maxBuoyancy,maxBuoyancy);

			if(_targetRigidbody != null)
			{
				_targetRigidbody.AddRelativeForce(new Vector3(0.0f, force*buoyancy, 0.0f), forceMode);
			}
		}
		else
		{
			_targetRigidbody.useGravity = true;
		}
	}

	private void OnDrawGizmosSelected () 
	{
		_collider = (BoxCollider)collider;

		horizont = _collider.transform.position.y + _collider.center.y + _collider.size.y*0.5f;
		Vector3 startPos = transform.position;

		Gizmos.DrawLine (startPos, startPos + new Vector3(0, force*buoyancy,0 ));

		Gizmos.color = Color.red;
		Gizmos.DrawLine (new Vector3(startPos.x - _collider.size.x*0.5f, horizont, startPos.z), new Vector3(startPos.x + _collider.size.x*0.5f, horizont,startPos.z ));
	}
}
