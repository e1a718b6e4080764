/*
 * On Awake, including in the editor, makes the attached camera sort transparent objects
 * orthographically.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CamSettings : MonoBehaviour 
{
	void Awake () 
	{
		if (camera == null)
			return;
		camera.transparencySortMode = TransparencySortMode.Orthographic;
	}
}
