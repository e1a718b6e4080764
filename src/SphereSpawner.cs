/*
 * On Awake, drops a 5 by 5 grid of physics spheres spaced 1.2 units apart in x and z, centred on
 * this object.
 */
using UnityEngine;

public class SphereSpawner : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
		for(int i=-2; i<3; i++){
			for(int j=-2; j<3; j++){
				GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				go.transform.position = transform.position + new Vector3(i*1.2f, 0, j*1.2f);
				go.AddComponent<Rigidbody>();
			}
		}
	}
}
