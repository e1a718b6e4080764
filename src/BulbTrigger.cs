/*
 * Collectible bulb. A Player-tagged collider entering its sphere trigger saves the bulb by UID,
 * plays the pickup sound and starts a half-second flight toward the top-right corner of the main
 * camera's view while spinning. After that flight the object deactivates. In Start, a bulb whose
 * UID is already saved is hidden at once.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class BulbTrigger : MonoBehaviour, IObjectUID {
    public EffectAudio audioClip;
    public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [HideInInspector]
    public int UID = -1;

    private bool taken;
    private float elapsedTime;
    private Vector3 startPosition;
    private float duration = 0.5f;
    private float angularSpeed = 360f;
    private Transform _transform;

    public int GetUID() {
        return UID;
    }

    public void SetUID(int value) {
        UID = value;
    }

    void Start() {
        _transform = transform;
        taken = false;
        elapsedTime = 0;
        CheckItemCollected();
    }

    void CheckItemCollected() {
        if (SaveManager.HasBulb(UID)) {
            gameObject.SetActive(false);
            taken = true;
        }
    }

    void Update() {
        if (taken) {
            float dt = Time.deltaTime;
            if (elapsedTime <= duration) {
                Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
                // Viewport (1,1) is the top-right corner. It is placed at the bulb's own depth
                // from the camera and recomputed each frame.
                Vector3 menuPos = cam.ViewportToWorldPoint(new Vector3(1, 1, Mathf.Abs(_transform.position.z - cam.transform.position.z)));
                // elapsedTime / duration runs from 0 to 1 over 0.5 s. With the default ease curve
                // the bulb is halfway along the slerp at 0.25 s.
                _transform.position = Vector3.Slerp(startPosition, menuPos, animationCurve.Evaluate(elapsedTime / duration));
                _transform.Rotate(new Vector3(0, 0, dt * angularSpeed));
                elapsedTime += dt;
            } else {
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag != "Player")
            return;

        if (!taken) {
			// Keep track of the bulbs we've collected
			if(UID >= 0)
			{
				SaveManager.AddBulb(UID);
				AnalyticsManager.AddBulbsCollected();
			}
            
			if (audioClip != null) {
                audioClip.Play();
            }

            taken = true;
            SaveManager.GetCurrentSlot().stats.bulbsCollected++;
            startPosition = _transform.position;
        }
    }
}
