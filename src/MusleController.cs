/*
 * Runs a clam-like trap that snaps shut when its tap collider is tapped or when a detector reports
 * a "Player" or "Enemy" object, then reopens on a timer in Update. An "Enemy" fish caught on its
 * first detection is reparented to that detector and pulled toward its centre. A second detection
 * of the same fish destroys it and sets mecounEaten, which keeps the mouth shut until effectStart
 * clears it.
 */
using UnityEngine;

public class MusleController : ResetterBase {
    public bool startOpened = true;
	public GameObject tapCollider;
	public Camera raycastCamera;

	public TagDetector[] detectors;

	public Animation anim;
	
	public string animClipOpen;
	public string animClipClose;
	
	public bool mouthOpen = true;
	public float timeToOpen = 1.0f; // za jakou dobu opet povezat muslicku
	public float timeWhenClosed = 0.0f; // kdy se zavrela muslicka
	/// <summary>
	/// Update divides the elapsed time by this value and then multiplies by 0.3, so with 0.3 the
	/// two cancel and the pull of the prey runs on plain seconds.
	/// </summary>
	private float timeToDecompose = 0.3f;

	public bool mecounEaten = false;
	protected FishController3 prey = null;
	protected Vector3 preyCapturePosition;

	// Use this for initialization
	public virtual void Awake () {
	  if( startOpened ) {
			mouthOpen = true;
		}
	  if( raycastCamera == null ) {
			raycastCamera = Camera.main;
		}
	  FingerGestures.OnFingerDown += this.onFingerDown;
	  foreach( TagDetector t in detectors ) {
			if( t == null ) {
				continue;
			}
		  t.onTagDetectedEnter += this.onFoodDetected;
	  }
	}

	void onFoodDetected(GameObject go, string tag, TagDetector td) {
		if( tag == "Player" ) {
			Mimpi mimpi = go.GetComponent<Mimpi>();
			mimpi.die(false);
			closeMouth();
		} else if( tag == "Enemy" ) {
			FishController3 fc = go.GetComponent<FishController3>();
			if( fc != null ) { // rybka se dostala do cvakaci zony
				// A repeat hit by the fish already held counts as eating it. Returning here skips
				// closeMouth, and mecounEaten stops the timed reopening.
				if(prey != null && prey == fc) {
					prey.makeEaten();
					mecounEaten = true;
					Destroy(fc.gameObject);
					prey = null;
					return;
				}
				prey = fc;
				prey.setStihani(false);
				
				prey.transform.parent = td.gameObject.transform; // rybicka zmeni svuj parent a naroveni se s musletem
				preyCapturePosition = prey.transform.localPosition;
			}
			closeMouth();
		}
	}
	
	void Update () {
	  float curTime = Time.time;
	  
	  if( !mecounEaten ) {
		  if(!mouthOpen) {
			  // Example: closed at 10.0 with timeToOpen 1.0, it reopens on the first frame at or
			  // after 11.0.
			  if(timeWhenClosed + timeToOpen <= curTime) {
				  openMouth();
			  }
		  }
	  }
	  
	  if(prey != null) {
		prey.transform.rotation = Quaternion.identity;
		// Example: 0.15 s after closing, t is 0.15. Lerp clamps t, so from 1 s on the prey rests
		// at the detector's local x and y of zero and keeps its own z.
		float t = (Time.time - timeWhenClosed) / (timeToDecompose) * 0.3f;
		Vector3 destination = new Vector3(0, 0, prey.transform.localPosition.z);
		prey.transform.localPosition = Vector3.Lerp(preyCapturePosition, destination, t);
	  }
	}
	
	public virtual void OnDestroy () {
	  FingerGestures.OnFingerDown -= this.onFingerDown;
	}
	
	protected virtual void onFingerDown (int finger, Vector2 coords) {
	  RaycastHit rch;
		  if( CameraManager.raycast(coords, out rch) && tapCollider == rch.collider.gameObject ) {
			closeMouth();
		  }
	}
	
	protected void openMouth() {
	  anim.CrossFade( animClipOpen );
	  mouthOpen = true;
	}
	
	protected void closeMouth() {
	  if(!mouthOpen) { // clovik uz se do muslicky trefil, pri opakovany rychlem cvaknuti nic nedelej
		return;
	  }
	  
	  anim.CrossFade( animClipClose );
	  mouthOpen = false;
	  timeWhenClosed = Time.time;
	}
	
	override public void effectStart() {
		callOnEffectStarted();
		mecounEaten = false;
		prey = null;
		if(startOpened && mouthOpen==false) {
			openMouth();
		}
		callOnEffectFinished();
	}
}
