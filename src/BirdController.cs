/*
 * Runs the bird: it registers with CentralDispatch so that the idle timer advances only while the
 * receiver updates, and it switches the attached lines on and off with the receiver. When the
 * TagDetector reports an entering object, the bird cross-fades into the eat animation, hands the
 * object to bodyHelper as the fish and stops idling. effectStart rewinds every animation and lets
 * idles resume, while solve plays the eat animation directly.
 */
using UnityEngine;

public class BirdController : ResetterBase
{
	public TagDetector detector;
	public Animation birdAnim;
	public Animation birdAnimParaty;
	public Animation periAnim;
	public Animation stezenAnim;
	public BirdBodyHelper bodyHelper;

	/// <summary>
	/// Together with iddleAnimDelay, this forms the next idle time: an idle plays once Time.time
	/// reaches their sum.
	/// </summary>
	protected float lastIddleTime;
	protected float iddleAnimDelay;

	protected string animIddle = "ptak_jap_idle";
	protected string animEat = "ptak_jap_attack_02";

	public float iddleAnimDelayMin = 3f;
	public float iddleAnimDelayMax = 5f;	
    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(6, 6, 1));
	
    protected bool playIddle = true;

    private CentralDispatchReceiver receiver;
    public LineStraight[] lines;

	void Awake() {
        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
        receiver.OnRecieverEnable += ReceiverOnEnable;
        receiver.OnRecieverUpdate += ReceiverUpdate;
        receiver.OnRecieverDisable += ReceiverOnDisable;

        lastIddleTime = Time.time;
        // The delay is drawn between the min and max fields, for example between 3 and 5 seconds,
        // and is drawn again after each idle.
        iddleAnimDelay = UnityEngine.Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);

        detector.onTagDetectedEnter += onDetectedEnter;
	}

    void ReceiverOnEnable() {
        if(lines != null) {
            foreach (LineStraight line in lines)
            {
                if (line == null) continue;
                line.enabled = true;
            }
        }
    }

    void ReceiverOnDisable() {
        if (lines != null) {
            foreach (LineStraight line in lines)
            {
                if (line == null) continue;
                line.enabled = false;
            }
        }
    }

	void ReceiverUpdate()
	{
		// For example, with lastIddleTime 10 and a delay of 4, the idle cross-fades in at time 14
		// or later, and a new delay is then drawn.
		if (playIddle && (lastIddleTime + iddleAnimDelay) <= Time.time)
		{
			lastIddleTime = Time.time;
			iddleAnimDelay = UnityEngine.Random.Range(iddleAnimDelayMin, iddleAnimDelayMax);
			birdAnim.CrossFade(animIddle);
		}
	}

    private void onDetectedEnter(GameObject detectee, string tag, TagDetector td)
	{
		// Pushes the idle timer forward, although idles stay off until playIddle is set true again
		// by effectStart.
		iddleAnimDelay = 5f;
		lastIddleTime = Time.time;
		birdAnim.CrossFade(animEat);
		bodyHelper.fish = detectee;
		playIddle = false;
	}
	
	public override void effectStart()
	{
		callOnEffectStarted();
		
		// Rewinds only the eat clip on the main animation, whereas passing null for the other
		// three animations resets them without naming a clip.
		AnimationSpeed.resetAnimClip(birdAnim, animEat );
		birdAnim.Stop ();

		Debug.Log("resetim paraty");

		AnimationSpeed.resetAnimClip(birdAnimParaty, null);
		AnimationSpeed.resetAnimClip(periAnim, null);
		AnimationSpeed.resetAnimClip(stezenAnim, null);
		
		// Idling resumes from the old timestamp, so an idle can fire on the next receiver update.
		playIddle = true;
		callOnEffectFinished();
	}
	
	public void solve()
	{
		Debug.Log("[solving bird]");
		birdAnim.Play (animEat);
		playIddle = false;
	}

	void OnDestroy() {
		receiver.Destroy();
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
