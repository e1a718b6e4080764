/*
 * The level's cameras: GetCamera finds the main camera (tagged MainCamera) and the HUD camera
 * (tagged HudCamera) on first use and keeps them, so it works from any Awake and while the pause
 * menu has them disabled. raycast tries the HUD camera (its layers, then the colliders it carries),
 * then the main one. IsInFrustum tests against the main camera's frustum planes, taken once a
 * frame. The shake values the shakers add up move and roll the main camera and die away each frame.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	public enum CameraType {
		main,
		hud
	}

	private const string HUD_TAG = "HudCamera";
	private const float SHAKE_DECAY = 6f;
	private const float SHAKE_FREQUENCY = 0.1f;
	private const float SHAKE_ROLL = 0.002f;

	public static float shakeAmount;
	public static float shakeSpeed;
	public static float shakeRotation;

	private static Camera mainCamera;
	private static Camera hudCamera;
	private static Plane[] frustumPlanes;
	private static int frustumFrame = -1;
	static Bounds temporalBounds = new Bounds(Vector3.zero, Vector3.zero);

	private GameObject _target;
	private float shakePhase;
	private Transform shaken;
	private Vector3 shakeOffset;
	private Vector3 shakenPosition;
	private Quaternion shakeRoll = Quaternion.identity;

	// The object to follow: handed on to CameraFollow.
	public GameObject target{
		get{
			return _target;
		}
		set{
			_target = value;
			if(CameraFollow.Instance != null)
				CameraFollow.Instance.target = value;
		}
	}

	public static Camera GetCamera(CameraType type){
		if(type == CameraType.main){
			if(mainCamera == null)
				mainCamera = Camera.main;
			return mainCamera;
		}
		if(hudCamera == null){
			GameObject go = GameObject.FindWithTag(HUD_TAG);
			if(go != null)
				hudCamera = go.camera;
		}
		return hudCamera;
	}

	//Returns hit data from a screen position: HUD first, then the world
	public static bool raycast(Vector2 coords, out RaycastHit hit){
		if(raycast(GetCamera(CameraType.hud), coords, out hit))
			return true;
		return raycast(GetCamera(CameraType.main), coords, out hit);
	}

	static bool raycast(Camera camera, Vector2 coords, out RaycastHit hit){
		hit = new RaycastHit();
		if(camera == null || !camera.enabled || !camera.gameObject.activeInHierarchy)
			return false;
		Ray ray = camera.ScreenPointToRay(coords);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, camera.cullingMask))
			return true;
		// Colliders that the camera carries (the leash's touch sphere) are touchable whatever their layer.
		foreach(Collider c in camera.GetComponentsInChildren<Collider>())
			if(c.Raycast(ray, out hit, Mathf.Infinity))
				return true;
		return false;
	}

	// The main camera's frustum planes for this frame (null without a main camera).
	public static Plane[] GetFrustumPlanes(){
		if(frustumFrame != Time.frameCount){
			Camera camera = GetCamera(CameraType.main);
			frustumPlanes = camera != null ? GeometryUtility.CalculateFrustumPlanes(camera) : null;
			frustumFrame = Time.frameCount;
		}
		return frustumPlanes;
	}

	public static bool IsInFrustum(Bounds bounds){
		Plane[] planes = GetFrustumPlanes();
		if(planes == null) return false;
		return GeometryUtility.TestPlanesAABB(planes, bounds);
	}

	public static bool IsInFrustum(Vector3 position, Vector3 size){
		Plane[] planes = GetFrustumPlanes();
		if(planes == null) return false;

		temporalBounds.center = position;
		temporalBounds.size = size;
		return GeometryUtility.TestPlanesAABB(planes, temporalBounds);
	}

	public static bool IsInFrustum(Transform transform, Bounds bounds){
		Plane[] planes = GetFrustumPlanes();
		if(planes == null) return false;

		temporalBounds.center = transform.position + bounds.center;
		temporalBounds.size = bounds.size;
		return GeometryUtility.TestPlanesAABB(planes, temporalBounds);
	}

	void Update(){
		// Takes back last frame's shake unless something has placed the camera since.
		if(shaken != null && shaken.position == shakenPosition){
			shaken.position -= shakeOffset;
			shaken.rotation = shaken.rotation * Quaternion.Inverse(shakeRoll);
		}
		shaken = null;
	}

	void LateUpdate(){
		float deltaTime = Time.deltaTime;
		Camera camera = GetCamera(CameraType.main);
		if(camera != null && shakeAmount > 0.0001f){
			shakePhase += shakeSpeed * SHAKE_FREQUENCY * deltaTime;
			shakeOffset = new Vector3(Mathf.PerlinNoise(shakePhase, 0f) - 0.5f, Mathf.PerlinNoise(0f, shakePhase) - 0.5f, 0f) * (2f * shakeAmount);
			shakeRoll = Quaternion.Euler(0f, 0f, (Mathf.PerlinNoise(shakePhase, shakePhase) - 0.5f) * shakeRotation * SHAKE_ROLL);
			shaken = camera.transform;
			shaken.position += shakeOffset;
			shaken.rotation = shaken.rotation * shakeRoll;
			shakenPosition = shaken.position;
		}

		float decay = Mathf.Clamp01(SHAKE_DECAY * deltaTime);
		shakeAmount -= shakeAmount * decay;
		shakeSpeed -= shakeSpeed * decay;
		shakeRotation -= shakeRotation * decay;
	}

}
