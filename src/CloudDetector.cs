/*
 * A trigger (the portal puzzle's oven) that keeps the clouds inside it. While detectNewClouds is on,
 * a cloud entering is added and reported through OnCloudDetectEnterHandler; a kept cloud leaving
 * is removed and reported through OnCloudDetectExitHandler. MoveCloudsInDetector locks or frees
 * the kept clouds (the oven door shut or open). Clouds that merge or split are destroyed without
 * leaving, so the list may hold dead entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudDetector : MonoBehaviour {
	public delegate void OnCloudDetectDelegate(CloudController cloudController);

	public OnCloudDetectDelegate OnCloudDetectEnterHandler;
	public OnCloudDetectDelegate OnCloudDetectExitHandler;

	public bool detectNewClouds = true;

	private List<CloudController> clouds = new List<CloudController>();

	void OnTriggerEnter(Collider other) {
		CloudController cc = other.GetComponent<CloudController>();
		if(cc == null || !detectNewClouds || clouds.Contains(cc))
			return;
		clouds.Add(cc);
		if(OnCloudDetectEnterHandler != null)
			OnCloudDetectEnterHandler(cc);
	}

	void OnTriggerExit(Collider other) {
		CloudController cc = other.GetComponent<CloudController>();
		if(cc == null || !clouds.Remove(cc))
			return;
		if(OnCloudDetectExitHandler != null)
			OnCloudDetectExitHandler(cc);
	}

	public void ClearClouds() {
		clouds.Clear();
	}

	public void MoveCloudsInDetector(bool movable) {
		clouds.RemoveAll(c => c == null);
		foreach(CloudController cc in clouds) {
			if(movable)
				cc.movable = true;
			else
				cc.stop();
		}
	}
}
