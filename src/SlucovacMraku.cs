/*
 * Cloud merger: a trigger on each cloud. When the mergers of two clouds touch, the pair is replaced
 * by one mergedPrefab cloud between them: the owner raises callOnCloudMerge and both old clouds are
 * destroyed. podminActivator makes a fresh split half ignore its twin until their triggers have
 * come apart once, so the halves do not merge back at once.
 */
using UnityEngine;

public class SlucovacMraku : MonoBehaviour {
	public CloudController mrak;
	public GameObject mergedPrefab;

	protected SlucovacMraku podminka;
	protected bool slouceno = false;

	void Awake() {
		if(mrak == null) {
			Transform t = transform;
			while(t != null && mrak == null) {
				mrak = t.GetComponent<CloudController>();
				t = t.parent;
			}
		}
	}

	public void podminActivator(SlucovacMraku other) {
		podminka = other;
	}

	void OnTriggerEnter(Collider other) {
		SlucovacMraku druhy = other.GetComponent<SlucovacMraku>();
		if(druhy == null || druhy == this || druhy.mrak == mrak)
			return;
		if(druhy == podminka || druhy.podminka == this || slouceno || druhy.slouceno)
			return;
		// both triggers see the contact: the lower id merges
		if(GetInstanceID() > druhy.GetInstanceID())
			return;
		slucMraky(druhy);
	}

	void OnTriggerExit(Collider other) {
		SlucovacMraku druhy = other.GetComponent<SlucovacMraku>();
		if(druhy != null && druhy == podminka)
			podminka = null;
	}

	protected void slucMraky(SlucovacMraku druhy) {
		if(mergedPrefab == null || mrak == null || druhy.mrak == null)
			return;
		slouceno = true;
		druhy.slouceno = true;

		Vector3 pos = (mrak.transform.position + druhy.mrak.transform.position) * 0.5f;
		GameObject go = (GameObject)Instantiate(mergedPrefab, pos, Quaternion.identity);
		go.transform.parent = mrak.transform.parent;
		CloudController merged = go.GetComponent<CloudController>();
		merged.copyAnchor(mrak);
		merged.refreshBounds();

		mrak.callOnCloudMerge(druhy.mrak, merged);
		Destroy(mrak.movableObject);
		Destroy(druhy.mrak.movableObject);
		Debug.Log("[mraky merge]");
	}
}
