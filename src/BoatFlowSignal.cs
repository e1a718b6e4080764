/*
 * Lets the player raise a boat's sails by dragging upward, and moves the boat forward while enough
 * flow particles hit this magnet with the sails more than half raised. FingerDown claims a touch
 * that lands inside the bounds box, FingerMove turns vertical drag into sailProgress (0 to 1) and
 * reshapes the melt sails, and FingerUp releases the touch. LateUpdate reads the particle count
 * that FlowController wrote earlier in the same frame. It then drives the boat's progress, the
 * sail ripple and the sail sound, and zeroes the count. Reset, run on enable and whenever the boat
 * effect starts, puts the sails back to lowered and still.
 */
using UnityEngine;

public class BoatFlowSignal : FlowMagnet 
{
	public Bounds bounds;
	public EffectBoatMover boatMover;
	public MegaWave leftSailWave;
	public MegaWave rightSailWave;
	public MegaMelt leftSailMelt;
	public MegaMelt rightSailMelt;
	public int particlesPerFrame = 200; 
	public float speed = 1;
	
	public EffectAudio audioSource;
	
	private int fingerIndex = -1;
	private float animationProgress;
	private float targetProgress;
	private float sailVolume;
	private float sailProgress;
	private float lastSailProgress;
	private float mouseDownSailProgress;
	private Vector3 mouseStartPos;
		
	protected override void Awake() 
	{
		base.Awake();
		
		
		if(leftSailMelt != null)
		{
			// Each sail's MegaModifyObject is prepared once here, before OnEnable's Reset calls
			// MeshChanged on the modifiers.
			MegaModifyObject mod = leftSailMelt.gameObject.GetComponent<MegaModifyObject>();
			mod.ReStart();
		}
		if(rightSailMelt != null)
		{
			MegaModifyObject mod = rightSailMelt.gameObject.GetComponent<MegaModifyObject>();
			mod.MeshUpdated();
		}
		
		if(leftSailWave != null)
		{
			MegaModifyObject mod = leftSailWave.gameObject.GetComponent<MegaModifyObject>();
			mod.MeshUpdated();
		}
		if(rightSailWave != null)
		{
			MegaModifyObject mod = rightSailWave.gameObject.GetComponent<MegaModifyObject>();
			mod.MeshUpdated();
		}
		
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		FingerGestures.OnFingerDown += FingerDown;
		FingerGestures.OnFingerMove += FingerMove;
		FingerGestures.OnFingerUp += FingerUp;		
		
		if(boatMover != null)
		{
			// The sails drop and the drag state clears each time the boat effect starts again.
			boatMover.onEffectStarted += Reset;
		}
		
		Reset(null);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		FingerGestures.OnFingerDown -= FingerDown;
		FingerGestures.OnFingerMove -= FingerMove;
		FingerGestures.OnFingerUp -= FingerUp;		
		
		if(boatMover != null)
		{
			boatMover.onEffectStarted -= Reset;
		}
	}
	
	private void Reset(ZEffect e)
	{
		fingerIndex = -1;
		sailProgress = 0;
		mouseDownSailProgress = 0;
		animationProgress = 0;
		targetProgress = 0;
		
		if(leftSailMelt != null)
		{
			// With sailProgress 0 the melt is full (150 left, 208 right), and with 1 it is 0, so
			// raising the sail undoes the melt.
			leftSailMelt.Amount = 150 * (1 - sailProgress);
			leftSailMelt.MeshChanged();
		}
		if(rightSailMelt != null)
		{
			rightSailMelt.Amount = 208 * (1 - sailProgress);
			rightSailMelt.MeshChanged();
		}
		
		if(leftSailWave != null)
		{
			leftSailWave.amp = 0;
			leftSailWave.amp2 = 0;
			leftSailWave.phase = 0;
			leftSailWave.MeshChanged();
		}
		if(rightSailWave != null)
		{
			rightSailWave.amp = 0;
			rightSailWave.amp2 = 0;
			rightSailWave.phase = 0;
			rightSailWave.MeshChanged();
		}
	}
	
	private void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		Camera camera = CameraManager.GetCamera(CameraManager.CameraType.main);
		
		if(camera == null)
			return;
		
		// The local box is moved to world space by the object's position only, so rotation and
		// scale do not affect it.
		Bounds b = new Bounds(_transform.position + bounds.center , bounds.size);

		// A depth equal to the camera-to-object z distance puts the touch point on the object's z
		// plane, where the box is tested.
		mouseStartPos = camera.ScreenToWorldPoint(
			new Vector3(fingerPos.x, fingerPos.y, Mathf.Abs(_transform.position.z - camera.transform.position.z)));

		if(b.Contains(mouseStartPos))
		{
			// The progress at touch-down is kept so that later drags add to it rather than jumping
			// to the finger position.
			mouseDownSailProgress = sailProgress;
			this.fingerIndex = fingerIndex;
			mouseDownSailProgress = sailProgress;
		}
	}

	private void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		// Only the touch that started inside the box moves the sails; other fingers are ignored.
		if(this.fingerIndex != fingerIndex)
			return;

		Camera camera = CameraManager.GetCamera(CameraManager.CameraType.main);
		
		if(camera == null)
			return;
		
		Vector3 mousePos = camera.ScreenToWorldPoint(
			new Vector3(fingerPos.x, fingerPos.y, Mathf.Abs(_transform.position.z - camera.transform.position.z)));
		
		// Example: down at 0.2 and moved up by 0.4 world units gives 0.2 - (-0.4) = 0.6; dragging
		// down lowers it, and the result is clamped to 0..1.
		sailProgress = Mathf.Clamp01(mouseDownSailProgress - (mouseStartPos.y - mousePos.y));
		
		if(leftSailMelt != null)
		{
			leftSailMelt.Amount = 150 * (1 - sailProgress);
			leftSailMelt.MeshChanged();
		}
		if(rightSailMelt != null)
		{
			rightSailMelt.Amount = 208 * (1 - sailProgress);
			rightSailMelt.MeshChanged();
		}
	}

	private void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeld)
	{

		if(this.fingerIndex != fingerIndex)
			return;

		this.fingerIndex = -1;
	}

	private void LateUpdate()
	{
		if (CameraManager.IsInFrustum(_transform.position + bounds.center , bounds.size) == false)
			return;
		
		if(boatMover == null)
		{
			return;
		}
		
		// Once the boat's progress reaches 1, this method no longer updates sound, boat or sails.
		if(boatMover.progress >= 1)
		{
			return;
		}
		
		// The volume eases toward 40 times the per-frame sail change at rate 5 per second. A
		// change of 0.01 per frame aims at 0.4, then it is rounded to two decimals.
		sailVolume += (Mathf.Abs(sailProgress - lastSailProgress) * 40 - sailVolume) * Time.deltaTime * 5;
		sailVolume = Mathf.Round(sailVolume * 100) * 0.01f;
		lastSailProgress = sailProgress;
		
		if(audioSource != null)
		{
			// Quiet values of 0.03 or less snap to 0 and stop the sound, so it dies out soon after
			// dragging stops.
			if(sailVolume <= 0.03f)
			{
				sailVolume = 0;
				if(audioSource.isPlaying)
				{
					audioSource.Stop();
				}
				
			}
			else
			{
				audioSource.volume = sailVolume;
				if(audioSource.isPlaying == false)
				{
					audioSource.Play();
				}
			}
		}
		
		// Maps sail 0.5 to 0, 0.75 to 0.5 and 1 to 1, so a sail raised half or less gives no push.
		float rotationProgress = Mathf.Clamp01((-1 + (sailProgress * 2f)));
		
		if(particlesInsideMagnet >= particlesPerFrame)
		{
			// With speed 1 and fully raised sails, progress grows by 0.1 per second while the
			// particle threshold is met.
			boatMover.progress += Time.deltaTime * speed * 0.1f * rotationProgress;
			targetProgress =  1 * rotationProgress;
		}
		else
		{
			targetProgress = 0;
		}
		
		// Eases toward the target at rate 1 per second, so ripples build and fade gradually.
		animationProgress += (targetProgress - animationProgress) * Time.deltaTime;

		// Ripples are only written once the eased value passes 0.1. Their size follows
		// sailProgress and their phase speed follows animationProgress.
		if(animationProgress > 0.1f)
		{
			
			if(leftSailWave != null)
			{
				leftSailWave.amp = 0.3f * sailProgress; 
				leftSailWave.amp2 = 0.1f * sailProgress; 
				leftSailWave.phase += Time.deltaTime * animationProgress * 4;
				leftSailWave.MeshChanged();
			}
			if(rightSailWave != null)
			{
				rightSailWave.amp = 0.3f * sailProgress; 
				rightSailWave.amp2 = 0.1f * sailProgress; 
				rightSailWave.phase += Time.deltaTime * animationProgress * 4;
				rightSailWave.MeshChanged();
			}
		}
		// The count is zeroed after use, so a frame in which FlowController does not run leaves no
		// count behind.
		particlesInsideMagnet = 0;
	}
	
	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
