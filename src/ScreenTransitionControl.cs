/*
 * Full-screen fades drawn by a quad just in front of a camera: OUT darkens to black, IN clears from
 * black. A fade runs in real time (callers stop the game clock first), removes its quad when done
 * and then calls back. CreateTransition is the respawn fade; CreateBlackScreen makes a plain black
 * cover that stays until it is destroyed or the scene is unloaded.
 */
using UnityEngine;

public class ScreenTransitionControl : MonoBehaviour {

	public enum TransitionState {
		IN,
		OUT
	}

	public delegate void OnCompleteDelegate();

	public const float DURATION = 0.5f;

	public static GameObject blackScreen;

	private static ScreenTransitionControl current;

	public static bool isPlaying{
		get{
			return current != null;
		}
	}

	private Transition transition;
	private Mesh mesh;
	private bool fadeOut;
	private float lastTime;
	private OnCompleteDelegate onDone;

	public static void CreateTransition(TransitionState state, Camera hudCamera, Camera mainCamera, OnCompleteDelegate onComplete){
		Stop(current);
		current = Fade(hudCamera != null ? hudCamera : mainCamera, state == TransitionState.OUT, DURATION, delegate(){
			current = null;
			if(onComplete != null)
				onComplete();
		});
	}

	public static GameObject CreateBlackScreen(){
		Camera camera = CameraManager.GetCamera(CameraManager.CameraType.hud);
		if(camera == null)
			camera = MenuCameraGUI.GetCamera();
		if(camera == null)
			camera = Camera.main;
		return CreateScreen(camera, "BlackScreen", 1f);
	}

	// Starts a fade over the camera's view (none when camera is null) that calls onDone at its end.
	public static ScreenTransitionControl Fade(Camera camera, bool fadeOut, float duration, OnCompleteDelegate onDone){
		ScreenTransitionControl fade = CreateScreen(camera, "ScreenTransition", fadeOut ? 0f : 1f).AddComponent<ScreenTransitionControl>();
		fade.mesh = fade.GetComponent<MeshFilter>().mesh;
		fade.fadeOut = fadeOut;
		fade.onDone = onDone;
		fade.lastTime = Time.realtimeSinceStartup;
		fade.transition = new Transition(duration, true);
		fade.transition.OnTransitionUpdateHandler = fade.OnFadeUpdate;
		fade.transition.OnTransitionCompleteHandler = fade.OnFadeComplete;
		return fade;
	}

	// Drops a running fade without calling it back.
	public static void Stop(ScreenTransitionControl fade){
		if(fade == null)
			return;
		fade.onDone = null;
		fade.enabled = false;
		Destroy(fade.gameObject);
	}

	static GameObject CreateScreen(Camera camera, string name, float alpha){
		GameObject screen = new GameObject(name);
		float aspect = 1f;
		if(camera != null){
			int layer = 0;
			while(layer < 31 && (camera.cullingMask & (1 << layer)) == 0)
				layer++;
			screen.layer = layer;
			aspect = camera.aspect;
			float distance = camera.nearClipPlane + 0.01f;
			float halfHeight = camera.orthographic ? camera.orthographicSize : distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			screen.transform.parent = camera.transform;
			screen.transform.localPosition = new Vector3(0f, 0f, distance);
			screen.transform.localRotation = Quaternion.identity;
			screen.transform.localScale = new Vector3(halfHeight, halfHeight, 1f);
		}
		MeshFilter meshFilter = screen.AddComponent<MeshFilter>();
		meshFilter.mesh = PrimitiveUtils.Quad(new Vector2(aspect, 1f));
		GeometryUtils.ChangeMeshColor(meshFilter.mesh, new Color(0f, 0f, 0f, alpha));
		MeshRenderer meshRenderer = screen.AddComponent<MeshRenderer>();
		meshRenderer.material = new Material(Shader.Find("Mimpy/UnlitTexture"));
		return screen;
	}

	void Update(){
		float now = Time.realtimeSinceStartup;
		transition.Update(now - lastTime);
		lastTime = now;
	}

	void OnFadeUpdate(float progress){
		GeometryUtils.ChangeMeshColor(mesh, GeometryUtils.ColorChannel.ALPHA, fadeOut ? progress : 1f - progress);
	}

	void OnFadeComplete(){
		enabled = false;
		Destroy(gameObject);
		if(onDone != null)
			onDone();
	}

}
