/*
 * Base for progress bars: Progress is the shown fraction, kept within 0..1.
 */
using UnityEngine;

public abstract class AbstractProgress : MonoBehaviour {

	protected float progress;

	public virtual float Progress{
		get{
			return progress;
		}
		set{
			progress = Mathf.Clamp01(value);
		}
	}

}
