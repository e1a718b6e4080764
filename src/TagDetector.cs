/*
 * On a trigger collider: tells the listeners when an object with one of the tags enters or leaves.
 */
using UnityEngine;

public delegate void onTagEnterHandle(GameObject detectee, string tag, TagDetector td);
public delegate void onTagExitHandle(GameObject detectee, string tag, TagDetector td);

public class TagDetector : MonoBehaviour
{
	public string[] tags = { "Player" };

	public event onTagEnterHandle onTagDetectedEnter;
	public event onTagExitHandle onTagDetectedExit;

	string match(Collider other)
	{
		foreach (string t in tags) {
			if (other.tag == t) return t;
		}
		return null;
	}

	void OnTriggerEnter(Collider other)
	{
		string t = match(other);
		if (t != null && onTagDetectedEnter != null) {
			onTagDetectedEnter(other.gameObject, t, this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		string t = match(other);
		if (t != null && onTagDetectedExit != null) {
			onTagDetectedExit(other.gameObject, t, this);
		}
	}
}
