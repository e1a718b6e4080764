using UnityEngine;

public class ObjectPickup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision collision) {
		Destroy(gameObject);
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player") {
			Destroy(gameObject);
		}
	}
}
