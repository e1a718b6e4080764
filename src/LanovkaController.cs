/*
 * Switches a cabin on when a lightning collider from the cloud puzzle overlaps it. Awake registers
 * a dispatch receiver over the cabin collider's bounds. Each receiver update tests the current
 * cabin bounds against the first Flash collider found among the cloud copies. The first overlap
 * enables the start switch, lights the cabin and starts the audio. reset, also run by effectStart,
 * turns all of that off and searches for the collider again.
 */
using UnityEngine;

public class LanovkaController : ResetterBase
{
    public SwitchCollisionStay startSwitch;
    public GameObject cabin_light;
    public EffectAnimationCycled pathAnimation;
    public EffectAudio audioSwitchOn;
    public EffectAudio audioRunning;

    public Collider cabinCollider;
    public CloudPuzzleManager cloudManager;
    Collider bleskCollider;

    CentralDispatchReceiver receiver;

	void Awake()
	{
        // Bounds is a struct, so the receiver gets the cabin bounds as they are at Awake;
        // cabinCollider must already be assigned here.
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, cabinCollider.bounds));
        receiver.OnRecieverUpdate += new CentralDispatchReceiver.OnReceiverUpdateDelegate(ReceiverUpdate);

        reset();
	}

    void FindCollider()
    {
        foreach (CloudController cloudInst in cloudManager.kopie)
        {
            if (cloudInst == null) continue;
            Flash bl = cloudInst.GetComponentInChildren<Flash>();
            if (bl != null)
            {
                if (bl.collider != null)
                {
                    bleskCollider = bl.collider;
                }
                // The search stops at the first copy that has a Flash, even when that Flash has no
                // collider.
                break;
            }
        }
    }

    public override void effectStart()
    {
        reset();
    }


    void reset()
    {
        startSwitch.enabled = false;
        cabin_light.SetActive(false);
        pathAnimation.effectReset();
        if (audioRunning != null) audioRunning.Stop();
        FindCollider();
    }

    void ReceiverUpdate()
    {
        if (bleskCollider == null) FindCollider();
        if(cabinCollider != null && bleskCollider != null && bleskCollider.enabled && bleskCollider.gameObject.active)
        {
            if (cabinCollider.bounds.Intersects(bleskCollider.bounds))
            {
                CheckLightning();
            }
        }
    }

    void CheckLightning()
    {
        // The guard makes repeated overlaps play the audio only once until reset disables the
        // switch again.
        if (!startSwitch.enabled)
        {
            startSwitch.enabled = true;
            cabin_light.SetActive(true);
            if(audioSwitchOn != null) audioSwitchOn.Play();
            if (audioRunning != null) audioRunning.Play();
        }
    }

    void OnDestroy()
    {
        receiver.Destroy();
    }
}
