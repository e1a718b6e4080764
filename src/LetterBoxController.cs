/*
 * Slides two bar meshes in from the top and bottom edges of an orthographic camera while the
 * static cinematic flag is set, and slides them back out when it is cleared. Each Update moves
 * progress towards 1 or 0 at speed per second, and the bar height is the curve value at progress
 * times amount. While any bar shows, the camera's far clip is cut to 0.3. The static Configure and
 * ForceUpdate reach the single live instance.
 */
using UnityEngine;

public class LetterBoxController : MonoBehaviour {
	private static LetterBoxController Instance = null;
	
	public Camera camera;
	public MeshFilter top;
	public MeshFilter bottom;
	public AnimationCurve animation = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	[HideInInspector]
	public float amount = 2f;
	[HideInInspector]
	public float speed = 1f;
	public static bool cinematic = false;
	private static bool forceUpdate = false;
	
	private float progress = 0f;
	private float farDistance = 0.3f;
	private float cameraFarDistance;
	
	private bool lastCinematic = false;
	
	void Awake () {
		Instance = this;
		// Copied here so a flag that is already set does not release fingers on the first frame.
		lastCinematic = cinematic;
		if(camera == null) {
			camera = CameraManager.GetCamera(CameraManager.CameraType.hud);
		}
		// Kept so the far clip can be restored once the bars are fully gone.
		cameraFarDistance = camera.farClipPlane;
	}
	
	public static void Configure(float amount, float speed) {
		Instance.amount = amount;
		Instance.speed = speed;
	}
	
	void Update () {
		if(FingerGestures.Instance != null) {
			if(lastCinematic != cinematic) {
				// Fires on any flip of cinematic, so no touch stays held across the switch.
				FingerGestures.ReleaseAllFingers();
			}
			FingerGestures.Instance.enabled = !cinematic;
			AbstractInput.enableInput = !cinematic;
		}
		if(top != null && bottom != null && camera != null) {
			if(!forceUpdate) {
				if(cinematic) {
					if(progress < 1f) {
						progress += Time.deltaTime * speed;
					}else {
						progress = 1f;
					}
					camera.farClipPlane = farDistance;
				}else {
					if(progress > 0f) {
						progress -= Time.deltaTime * speed;
						camera.farClipPlane = farDistance;
					}else {
						progress = 0f;
						camera.farClipPlane = cameraFarDistance;
						// Values from Configure last only until the bars are fully out, then fall
						// back to the defaults.
						amount = 2f;
						speed = 1f;
					}
				}
			}else {
				if(cinematic) {
					progress = 1f;
					camera.farClipPlane = farDistance;
				}else {
					progress = 0f;
					camera.farClipPlane = cameraFarDistance;
					amount = 2f;
					speed = 1f;
				}
				// A forced snap applies to a single frame only.
				forceUpdate = false;
			}
			if(camera.isOrthoGraphic) {
				float v = animation.Evaluate(progress);
				top.transform.position = camera.ViewportToWorldPoint(new Vector3(0.5f, 1f, Mathf.Abs(camera.transform.position.z - top.transform.position.z)));
				// Both bars use the z distance of top, so they are expected to share a depth.
				bottom.transform.position = camera.ViewportToWorldPoint(new Vector3(0.5f, 0f, Mathf.Abs(camera.transform.position.z - top.transform.position.z)));
				// With EaseInOut, progress 0.5 gives v 0.5, so amount 2 gives a height scale of 1.
				top.transform.localScale = new Vector3(camera.aspect * 10f, v * amount, 1f);
				bottom.transform.localScale = new Vector3(camera.aspect * 10f, v * amount, 1f);
			}
		}
		lastCinematic = cinematic;
	}
	
	public static void ForceUpdate() {
		forceUpdate = true;
	}
	
	void OnDestroy() {
		Instance = null;
	}
}
