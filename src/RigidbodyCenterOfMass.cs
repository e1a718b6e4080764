using UnityEngine;

/// <summary>
/// A Rigidbody must be attached to the same gameobject to work properly.
/// </summary>
public class RigidbodyCenterOfMass : MonoBehaviour 
{
	public Vector3 massCenter = Vector3.zero;
	
	void Awake () {
		rigidbody.centerOfMass = massCenter;
	}
}
