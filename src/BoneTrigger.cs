/*
 * A collectible bone. When an object tagged Player enters its trigger, it records its UID in the
 * save, updates analytics, stats and an optional handler, and plays a sound. It then flies along a
 * curve toward the top-right corner of the main camera's view while spinning, and deactivates
 * after duration. Bones whose UID is already saved are hidden as soon as they wake.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class BoneTrigger : MonoBehaviour, IObjectUID
{
    /// <summary>
    /// The default of -1 marks an unassigned UID; such a bone still plays its flight and raises
    /// bonesCollected, but it is not saved and the handler is not called.
    /// </summary>
    [HideInInspector]
    public int UID = -1;
    
    public int GetUID()
    {
        return UID;
    }

    public void SetUID(int value)
    {
        UID = value;
    }

    public delegate void CollectBoneDelegate(int UID);
    public CollectBoneDelegate collectBoneHandler;
    public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    private float duration = 0.5f;
    private float angularSpeed = 360.0f;

    public EffectAudio audioClip = null;

    private bool taken;
    private float elapsedTime;

    private Vector3 startPosition;
    private Transform _transform;

	// Use this for initialization
    void Awake()
    {
        _transform = transform;
        taken = false;
        elapsedTime = 0.0f;

        // This runs with the serialized UID. An already collected bone is deactivated and marked
        // taken, so it can never be collected twice.
        CheckItemCollected();
    }

    private void CheckItemCollected()
    {
        if (SaveManager.HasBone(UID))
        {
            gameObject.SetActive(false);
            taken = true;
        }
    }

	// Update is called once per frame
	void Update () 
	{
        if (taken)
        {
            float deltaTime=Time.deltaTime ;

            if (elapsedTime <= duration)
            {
                Camera cam=CameraManager.GetCamera(CameraManager.CameraType.main);
                // The target is recomputed every frame. Viewport (1,1) is the top-right corner,
                // taken at the bone's current depth from the camera, so the bone stays on its own
                // depth plane even while the camera moves.
                Vector3 endPosition=cam.ViewportToWorldPoint(new Vector3( 1f, 1f, Mathf.Abs(_transform.position.z-cam.transform.position.z)));

                // The curve is evaluated at elapsedTime/duration, which goes from 0 to 1 over 0.5
                // s. For example, at 0.25 s the default ease-in-out curve gives 0.5, the midpoint
                // of the slerp.
                _transform.position = Vector3.Slerp(startPosition, endPosition, animationCurve.Evaluate(elapsedTime / duration));

                // At 360 degrees per second, the 0.5 s flight turns the bone about half a
                // revolution around z.
                _transform.Rotate(new Vector3(0, 0, deltaTime * angularSpeed));

                elapsedTime += deltaTime;    
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
            return;

        // taken stays true for the rest of the flight, so entering the trigger again does nothing.
        if (!taken)
        {
            if (UID >= 0)
            {
                SaveManager.AddBone(UID);

                AnalyticsManager.AddBonesCollected();

                if (collectBoneHandler != null)
                {
                    collectBoneHandler(UID);
                }
            }

            if (audioClip != null)
            {
                audioClip.Play(null);
            }

            taken = true;
        	
        	SaveManager.GetCurrentSlot().stats.bonesCollected++;
        	
        	// The flight starts from where the bone was touched; Update begins moving it on the
        	// next frame.
        	startPosition = _transform.position;
        }
    }
}
