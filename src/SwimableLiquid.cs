/*
 * Trigger volume that hands itself to any Mimpi entering or leaving it, through setLiquidIn or
 * setLiquidOut; other colliders are ignored.
 */
using UnityEngine;

public class SwimableLiquid : MonoBehaviour {

	public float treni = 0.3f;

	private Mimpi getMimpi (Collider other) {
		Mimpi mi = other.gameObject.GetComponent<Mimpi>();
		return mi;
	}
	
	private void OnTriggerEnter (Collider other) {
		Mimpi mi = getMimpi(other);
        if (mi != null)
		mi.setLiquidIn(this);
	}

	private void OnTriggerExit (Collider other) {
        Mimpi mi = getMimpi(other);
		if (mi != null)
		mi.setLiquidOut(this);
	}

}
