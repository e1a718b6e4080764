/*
 * Keeps a HUD object at a viewport point of the HUD camera (x, y in 0..1, z the distance).
 */
using UnityEngine;

public class CameraPositioning : MonoBehaviour {

	public Vector3 viewportPoint = new Vector3(0.5f, 0.5f, 1f);

	void Start(){
		UpdatePosition();
	}

	public void UpdatePosition(){
		Camera camera = CameraManager.GetCamera(CameraManager.CameraType.hud);
		if(camera != null)
			transform.position = camera.ViewportToWorldPoint(viewportPoint);
	}

}
