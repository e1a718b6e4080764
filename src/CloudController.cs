/*
 * Extends a finger-dragged object with cloud behaviour. While it is held, a rounded rectangle
 * showing its movement limits fades in and the solidity controls are turned off until the finger
 * lifts. Each late update fades that rectangle, reports the distance moved to analytics and passes
 * the update to every non-null solidity control. A glue-blocked cloud shakes when touched and
 * keeps its solidity, and merge and split notifications clear the touch state before their events
 * are raised.
 */
using UnityEngine;

public class CloudController : ObjectFingerMover 
{
	public SolidityControl[] solidControlers;
	public SlucovacMraku slucovac;
	public Material cloudRegionMaterial;
	public Animation shakeAnim;
	public AudioClip splitAudio;

	public ParticleSystem cloudEffect;
	public QualitySettingsManager.Quality effectRequiredQuality = QualitySettingsManager.Quality.HIGH;

	/// <summary>
	/// Set in Awake so that DistpachOnEnable does not switch the effect back on at low quality.
	/// </summary>
	private bool requiredQualityNotMet = false; 

	private FXRectangleRenderer cloudRegionRenderer;
	private Color32 cloudRegionColor = new Color(1.0f, 1.0f, 1.0f, 0.30f);
	private float cloudRegionAlpha = 0;
	private float lastCloudRegionAlpha = -1;

	private Vector3 lastCloudPosition; // Pozice mraku v predesle update
	private Vector3 cloudVelocity; // Vektor velocity mraku v aktualni update
	private float cloudVelocityMagnitude; // Delka veroru velocity

	public event onCloudMergeHandler onCloudMerge;
	public event onCloudSplitHandler onCloudSplit;

	public override void Awake()
	{
		// Only a HIGH requirement is tested, and only against LOW quality.
		if (effectRequiredQuality == QualitySettingsManager.Quality.HIGH && QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.LOW)
		{
			requiredQualityNotMet = true;
			if (cloudEffect != null)
				cloudEffect.gameObject.active = false;
		}
		base.Awake();
	}

	protected void Start()
	{
		cloudRegionAlpha = 0;
		lastCloudRegionAlpha = -1;
		
		// A cloud with an infinite limit on either axis gets no region rectangle and no distance
		// tracking.
		if (IsFinite())
		{
			GameObject cloudRegionGO = new GameObject("CloudRegion");
			if (transform.parent != null)
			{
				cloudRegionGO.transform.parent = transform.parent;
			}

			float regionWidth = max.x - min.x;
			float regionHeight = max.y - min.y;
			// These are sums that are halved below. For example, min.x -1 and max.x 3 give a width
			// of 4 and a centre 1 unit right of anchorMinMax.x.
			float centerX = max.x + min.x;
			float centerY = max.y + min.y;
			
			cloudRegionGO.transform.position = new Vector3(anchorMinMax.x + centerX * 0.5f, anchorMinMax.y + centerY * 0.5f, anchorMinMax.z);
			
			cloudRegionRenderer = cloudRegionGO.AddComponent<FXRectangleRenderer>();

			cloudRegionRenderer.width = regionWidth;
			cloudRegionRenderer.height = regionHeight;
			cloudRegionRenderer.cornerRadius = 0.1f;
			cloudRegionRenderer.thickness = 0.01f;
			Renderer rend = cloudRegionRenderer.GetComponent<Renderer>();
			if (rend != null)
			{
				rend.material = cloudRegionMaterial;
			}
			cloudRegionRenderer.ManualUpdate();
			cloudRegionRenderer.UpdateColor(cloudRegionColor, cloudRegionAlpha);

			lastCloudPosition = transform.position;
			cloudVelocity = Vector3.zero;
			cloudVelocityMagnitude = 0;
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (cloudRegionRenderer != null)
		{
			Destroy(cloudRegionRenderer.gameObject);
		}
	}

	public override void DistpachOnEnable()
	{
		base.DistpachOnEnable();		
		if (gameObject.active && !requiredQualityNotMet && cloudEffect != null)
			cloudEffect.gameObject.active = true;
	}
	
	public override void DistpachOnDisable()
	{
		base.DistpachOnDisable();
		if (cloudEffect != null)
			cloudEffect.gameObject.active = false;
	}

	public void refreshBounds()
	{
		bounds = new Bounds();
		Vector3 v1 = anchorMinMax + new Vector3(min.x, min.y, -0.5f);
		Vector3 v2 = anchorMinMax + new Vector3(max.x, max.y, 0.5f);

		bounds.SetMinMax(v1, v2);
		// Expand grows the size by 0.5, so each face of the box sits 0.25 beyond the limits.
		bounds.Expand(0.5f);

		// The receiver gets the new box, and the enable handler runs again so the effect check is
		// repeated.
		receiver.bounds = bounds;

		DistpachOnEnable();
	}

	public override void DispatchOnLateUpdate ()
	{
		base.DispatchOnLateUpdate();



		if (IsFinite()) 
		{
			if (isMouseDown && !glueBlocked)
			{
				// The alpha fades at 5 per second, so a full fade takes 0.2 s. The last step can
				// overshoot, for example 0.9 + 0.16 = 1.06, and is clamped on the following frame.
				if (cloudRegionAlpha < 1)
				{
					cloudRegionAlpha += Time.deltaTime * 5;
			
				}
				else
				{
					cloudRegionAlpha = 1;
				}
			}
			else
			{
				if (cloudRegionAlpha > 0)
				{
					cloudRegionAlpha -= Time.deltaTime * 5;
				}
				else
				{
					cloudRegionAlpha = 0;
				}
			}
			
			// The color is pushed to the renderer only on frames where the alpha changed.
			if (lastCloudRegionAlpha != cloudRegionAlpha)
			{
				cloudRegionRenderer.UpdateColor(cloudRegionColor, cloudRegionAlpha);
				lastCloudRegionAlpha = cloudRegionAlpha;
			}

			if (Time.timeScale != 0)
			{
				// This is the displacement per frame, not scaled by time. While timeScale is 0
				// nothing is reported, but lastCloudPosition is still updated below, so moves made
				// while paused are never counted.
				cloudVelocity = transform.position - lastCloudPosition;
				cloudVelocityMagnitude = cloudVelocity.magnitude;
				if (cloudVelocityMagnitude > 0)
				{
					AnalyticsManager.AddCloudTraveledMeters(cloudVelocityMagnitude);
				}
			}
			lastCloudPosition = transform.position;
		}

		foreach(SolidityControl solidControl in solidControlers)
		{
			if (solidControl == null)
				continue;
			solidControl.DispatchOnLateUpdate();
		}
	}

	public void playShakeAnimation()
	{
		if (shakeAnim != null)
		{
			shakeAnim.Play();
		}
	}
	
	public void setSolidity(bool solid)
	{
		foreach(SolidityControl solidControl in solidControlers)
		{
			if (solidControl == null)
				continue;
			solidControl.aplySolid(solid);
		}
	}

	protected override void onFingerDown(int finger, Vector2 coords)
	{
		RaycastHit hit;
		if (CameraManager.raycast(coords, out hit) && colider == hit.collider.gameObject) 
		{
			fingerDown = finger;
			objectTouched = hit.point - movableObject.transform.position;
			Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
			Vector3 vec = cam.WorldToScreenPoint(movableObject.transform.position);
			scrCenterDif = (Vector2)vec - coords;
			isMouseDown = true;
			
			// A glue-blocked cloud only shakes and its solidity stays on, although the finger is
			// still recorded and isMouseDown is set.
			if (glueBlocked)
			{
				playShakeAnimation();
			}
			else
			{
				setSolidity(false);
			}
		}
	}
	
	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
		// Only the finger that started the drag can end it and restore solidity.
		if (finger == fingerDown)
		{
			fingerDown = -1;
			setSolidity(true);
			isMouseDown = false;
		}
	}

	public void callOnCloudMerge(CloudController b, CloudController merged)
	{
		// The touch state is cleared before notifying, so this cloud no longer counts as held.
		fingerDown = -1;
		isMouseDown = false;
		if (onCloudMerge != null)
			onCloudMerge(this, b, merged);
	}
	
	public void callOnCloudSplit(CloudController split1, CloudController split2)
	{
		fingerDown = -1;
		isMouseDown = false;
		if (onCloudSplit != null)
			onCloudSplit(this, split1, split2);
	}
	
	protected bool IsFinite()
	{
		return !(float.IsInfinity(min.x) || float.IsInfinity(min.y) || float.IsInfinity(max.x) || float.IsInfinity(max.y));
	}

	public void unglueCharacter()
	{
		// Detaches each glue's playerObject through that glue's unparent call.
		foreach (PlatformGlue glue in detriggerGlue)
		{
			glue.unparent(glue.playerObject);
		}
	}

	protected void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Draws the inherited destination field even when the object is not selected.
		Gizmos.DrawSphere(destination, 0.1f);
	}
	
	protected override void OnDrawGizmosSelected() 
	{
		base.OnDrawGizmosSelected();
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}
}
