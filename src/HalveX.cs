/*
 * Only while playing, copies the object's world position into the renderer material's _ScaleCenter
 * vector, and only in frames where that position has changed.
 */
using UnityEngine;


[ExecuteInEditMode]
public class HalveX : MonoBehaviour {

	Vector3 oldPosition;
	
	void LateUpdate()
    {
        if (renderer == null)
        {
            return;
        }

        if (Application.isPlaying == false || renderer.material == null)
        {
            return;
        }

        if (oldPosition != transform.position)
        {
            if (renderer.material.HasProperty("_ScaleCenter"))
            {
                renderer.material.SetVector("_ScaleCenter", transform.position);
            }

            oldPosition = transform.position;
        }		
	}
}
