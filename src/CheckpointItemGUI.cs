/*
 * Draws a checkpoint bubble on the timeline menu: a thumbnail inside a circle, tied by a
 * line-rendered string to a pointer, that grows out of the pointer and floats to the object's own
 * position once the checkpoint is unlocked. Awake subscribes to the menu prerender event, which
 * resets the graphics and enables the component only when the timeline screen is about to render.
 * Each Update advances an unlock timer and derives air resistance from the string length, then
 * either animates the bubble inside the camera frustum or snaps and hides it outside. A short tap
 * on an unlocked bubble disables input and starts a fade-out transition; when it completes, the
 * checkpoint level or the paywall scene loads.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]

public class CheckpointItemGUI : TouchGUI, IObjectUID {

	/// <summary>
	///  Speed units per second
	/// </summary>
	private const float SPEED = 10f;

	/// <summary>
	/// The UID.
	/// JSON related values must be public, but hide it for inspector
	/// </summary>
	[HideInInspector]
	public int UID = -1;
	/// <summary>
	/// The thumbnail's position = checkpoint item's position.
	/// </summary>
	public tk2dSprite thumbnail;
	/// <summary>
	/// The balloon whose position is the thumbnail's position. The space between locator and balloon is the big = currentZoomView circle. Thu thumbnailCircle looks like a balloon as its scale. He is a parent of thumbnail and pointer.
	/// </summary>
	public Transform thumbnailCircle;
	/// <summary>
	/// Distance along the string direction, in thumbnailCircle's local space, at which the string
	/// leaves the balloon.
	/// </summary>
	public float bigCircleRadius = 145f;
	/// <summary>
	/// The pointer (locator).
	/// </summary>
	public Transform pointer;
	/// <summary>
	/// Distance back along the string direction, in pointer's local space, at which the string
	/// ends.
	/// </summary>
	public float smallCircleRadius = 1;
	/// <summary>
	/// This offset helps to see the string as a sketch.
	/// </summary>
	protected Vector3 lineRendererOffset = new Vector3(0, 0, 0.01f);
	private Color stringColor = Color.white;
	public MeshFilter outerRing;
	/// <summary>
	/// When true, Awake and ResetGraphics keep the inspector value of unlocked instead of reading
	/// save data.
	/// </summary>
	public bool overrideUnlock;
	/// <summary>
	/// This prevents item from unlocking without awakening;
	/// </summary>
	private bool _unlocked = true;
	/// <summary>
	/// Awake and ResetGraphics set _unlocked to the opposite of this, so the next Update sees a
	/// mismatch and restarts the unlock phase.
	/// </summary>
	public bool unlocked = false;
	/// <summary>
	/// Seconds of the appear phase, during which touches are refused and deltaSpeed is halved.
	/// </summary>
	private float unlockDuration = 1;
	public AudioClip bubbleShowAudioClip;
	public AudioClip[] bubbleMoveAudioClip;
	public AudioClip bubbleTapAudioClip;
	/// <summary>
	/// This means to pay out currency and upgrade checkpoint.
	/// </summary>
	public bool loadPayWall = false;
	/// <summary>
	/// When you scroll away camera, we cant simply hide thumbnail and string. We should place him to appear in camera frustume. Look at boundings.
	/// </summary>
	protected Bounds bounds = new Bounds(Vector3.zero, Vector3.one * 20);
	/// <summary>
	/// Fetched or created lazily by UpdateLineRenderer with two vertices.
	/// </summary>
	protected LineRenderer lineRenderer;
	/// <summary>
	/// Awake replaces this with 1% of the screen diagonal in pixels, e.g. 1920x1080 gives about
	/// 2203 * 0.01 = 22; a finger that travels further is treated as a drag, not a tap.
	/// </summary>
	private float fingerMaxTravelDistance = 20;
	private float fingerTravelDistance = 0;
	private Vector2 lastFingerPos;
	/// <summary>
	/// Animated world position of thumbnailCircle; the last-frame copy is compared with it to
	/// detect movement for the move sound.
	/// </summary>
	private Vector3 balloonWorldPosition;
	private Vector3 balloonWorldLastPosition;
	private bool hover = false;
	/// <summary>
	/// White with zero alpha, so fading to it changes only transparency instead of darkening the
	/// colour.
	/// </summary>
	private static Color ClearColor = new Color(1, 1, 1, 0);
	protected Color thumbnailColor = ClearColor;
	/// <summary>
	/// The distance between tumbnail and bigCircle. Used for airResistence.
	/// </summary>
	private float stringLength;
	private Vector3 lineDirection;
	/// <summary>
	/// Animated balloon scale, from zero when hidden to one when fully shown.
	/// </summary>
	protected Vector3 thumbnailCircleLocalScale = Vector3.zero;
	/// <summary>
	/// Set only by Update after the unlock phase, and only while unlocked; every finger handler
	/// returns early while it is false.
	/// </summary>
	private bool _canTouch = false;
	// This distance limmited by baloon max distance.
	private float originDistance;
	private float unlockElapsed;
	/// <summary>
	/// Outer-ring highlight from 0 to 1; lastHoverProgress is set to -1 on reset or enable so the
	/// next comparison always differs and the ring is rewritten.
	/// </summary>
	private float hoverProgress = 0;
	private float lastHoverProgress = 0;
	/// <summary>
	/// After Awake, the index of this UID in the checkpoint list, or the list length if no entry
	/// matches.
	/// </summary>
	private int positionIndex;
	protected Transform _trasform;
	private float airResistance = 1;
	/// <summary>
	/// We cant control all the 3d objects at the same time, lets show baloons only on appear.
	/// </summary>
	private bool isInFrustum;
	/// <summary>
	/// True only during the Update in which the frustum test flips.
	/// </summary>
	private bool isInFrustumHasChanged;
	private float deltaTime;
	private float deltaSpeed;
	/// <summary>
	/// Only HIGH quality enables the lerped animations; otherwise the bubble is shown or hidden at
	/// once.
	/// </summary>
	private bool showAnimations = true;

	public int GetUID() {
		return UID;
	}

	public void SetUID(int value) {
		UID = value;
	}

	/// <summary>
	/// Runs on every menu transition; disabling on other screens also runs OnDisable, which removes
	/// the finger-move listener.
	/// </summary>
	protected void OnMenuTransitionPrerender (MenuCameraGUI.MenuScreen renderScreen) {
		if (renderScreen == MenuCameraGUI.MenuScreen.TIMELINE) {
			ResetGraphics();
			enabled = true;
		} else {
			enabled = false;
		}
	}

	protected virtual void Awake() {
		if (thumbnail != null) {
		    // Update sprite by script
			thumbnail.autoUpdate = false;
		}
		showAnimations = QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.HIGH;
		_trasform = this.transform;
		if (!overrideUnlock){
			// The opposite value guarantees that the first Update restarts unlockElapsed.
			_unlocked = !unlocked;
		}
		unlockElapsed = 0;
		fingerMaxTravelDistance = Mathf.Sqrt((float) (Screen.width * Screen.width + Screen.height * Screen.height)) * 0.01f;
		balloonWorldLastPosition = balloonWorldPosition = _trasform.position;
		// Largest distance the balloon may drift from the pointer; UpdateInFrustum clamps to it.
		originDistance = Vector3.Distance (_trasform.position, pointer.position);

		// Removed only in OnDestroy, so it keeps listening while disabled, which is how the
		// timeline screen re-enables the component.
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerender;

		CheckPointData[] items = GameData.data.checkPointManager.GetItems();
		// Leaves positionIndex at the first match, or at items.Length when none matches.
		for (positionIndex = 0; positionIndex < items.Length; positionIndex++) {
			if (UID == items[positionIndex].UID) {
				break;
			}
		}
	}

	protected override void OnEnable () {
		base.OnEnable();
		FingerGestures.OnFingerMove += OnFingerMove;

		hoverProgress = 0;
		// Forces the outer ring to be rewritten on the next in-frustum update.
		lastHoverProgress = -1;
	}

	protected override void OnDisable() {
		base.OnDisable();
		FingerGestures.OnFingerMove -= OnFingerMove;
	}

	protected override void onFingerDown (int finger, Vector2 coords) {
		// Cleared before the touch check, so a refused touch leaves no highlight.
		hover = false;
		if (!_canTouch) {
			return;
		}
		fingerTravelDistance = 0;
		base.onFingerDown (finger, coords);
		if (mouseDown && fingerDown == finger) {
			lastFingerPos = coords;
			hover = true;
		}
	}

	protected virtual void OnFingerMove (int finger, Vector2 coords) {
		if (!_canTouch) {
			return;
		}
		if (fingerDown == finger) {
			// Sums the path length, not the straight-line displacement, so a drag that returns to
			// its start still counts as a drag.
			fingerTravelDistance += (coords - lastFingerPos).magnitude;
			lastFingerPos = coords;
		}
	}

	/// <summary>
	/// The action fires only for the same finger, within the travel limit and while unlocked;
	/// base.onFingerUp runs afterwards in every touchable case.
	/// </summary>
	protected override void onFingerUp (int finger, Vector2 coords, float time) {
		if (!_canTouch) {
			return;
		}
		bool _fingerUp = false;
		if (mouseDown && finger == fingerDown) {
			if (fingerTravelDistance <= fingerMaxTravelDistance && unlocked) {
				_fingerUp = true;
			}
		}
		if (_fingerUp) {
			LastScreenTouch = coords;
			if (OnFingerUpHandler != null) {
				OnFingerUpHandler(finger, coords, time);
			}
			DoAction();
		}
		base.onFingerUp(finger, coords, time);
		hover = false;
		fingerTravelDistance = 0;
	} 

	protected override void DoAction () {
		PlaySound(bubbleTapAudioClip);
		if (FingerGestures.Instance != null) {
			// Input stays off until OnTransitionComplete turns it back on, so a second tap cannot
			// start another transition.
			FingerGestures.Instance.enabled = false;
			AbstractInput.enableInput = false;
		}
		MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), OnTransitionComplete);
	}

	/// <summary>
	/// Reloads the unlock state and restarts the appear phase. With animations the bubble collapses
	/// invisibly onto the pointer so it can grow out again; without them it is placed in its final
	/// state and hidden until the frustum logic shows it.
	/// </summary>
	protected void ResetGraphics () {
		if (!overrideUnlock){
			unlocked = SaveManager.HasCheckpoint (UID);
			_unlocked = !unlocked;
		}
		menuNavCanSelect = false;
		mouseDown = false;
		fingerDown = -1;
		hover = false;
		hoverProgress = 0;
		lastHoverProgress = -1;
		_canTouch = false;
		unlockElapsed = 0;
		if (showAnimations) {
			thumbnailCircle.localScale = thumbnailCircleLocalScale = Vector3.zero;
			balloonWorldLastPosition = balloonWorldPosition = pointer.position;
			thumbnailCircle.position = balloonWorldPosition;
			stringColor = ClearColor;
			thumbnail.color = thumbnailColor = ClearColor;
			UpdateLineRenderer();
			if (outerRing != null) {
				// hoverProgress is zero here, so the ring gets alpha 0 and scale 0.9.
				GeometryUtils.ChangeMeshColor(outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, hoverProgress);
				outerRing.transform.localScale = Vector3.one*(0.9f+hoverProgress*0.2f);
			}
		} else {
			thumbnailCircle.localScale = thumbnailCircleLocalScale = Vector3.one;
			thumbnailCircle.position = transform.position;
			stringColor = Color.white;
			thumbnail.color = thumbnailColor = Color.white;
			UpdateLineRenderer();
			if (outerRing != null) {
				GeometryUtils.ChangeMeshColor(outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, hoverProgress);
				outerRing.transform.localScale = Vector3.one*(0.9f+hoverProgress*0.2f);
			}
			ShowMe(false);
		}
	}

	private void OnTransitionComplete () {
		MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen ();
		if (FingerGestures.Instance != null) {
			FingerGestures.Instance.enabled = true;
		}
		AbstractInput.enableInput = true;
		// Input is restored before the scene load begins.
		MenuCameraGUI.ClearHistory();
		// Load to this checkpoint
		if (!loadPayWall){
			LvlToLoad.LoadLevelOnCheckpoint(UID);
		}else{
			// Load paywall
			LvlToLoad script = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
			script.levelToLoad = "payWall";
			script.checkPointToLoadUID = -1;
			script.initMenu = false;
			Application.LoadLevel("LoadScene");
		}

	}

	protected override void Update () {
		base.Update();
		// Order: frustum test, unlock timer, optional snap on a frustum flip, per-frame in or out
		// update, string redraw on a flip, then the last position is saved for next frame's
		// move-sound check.
		isInFrustumHasChanged = false;
		
		bool _isInFrustum = MenuCameraGUI.IsInFrustum(_trasform, bounds);
		if (isInFrustum != _isInFrustum){
			isInFrustumHasChanged = true;
		}
		isInFrustum = _isInFrustum;
		deltaTime = MenuCameraGUI.deltaTime;
		deltaSpeed = deltaTime*SPEED;
		airResistance = 1;
		// Any change of unlocked, including the one Awake or ResetGraphics arranges, restarts the
		// appear phase.
		if (_unlocked != unlocked) {
			unlockElapsed = 0;
			_unlocked = unlocked;
		}
		if (unlockElapsed >= unlockDuration) {

			if (unlocked) {
				_canTouch = true;
				menuNavCanSelect = true;

				// Air resistence
				float _temp = Mathf.Clamp(stringLength * 0.02f, 1, SPEED);

				airResistance = 1.5f - Mathf.Log10(_temp);	// From 0.5 to 1.5

			} else {
				_canTouch = false;
				menuNavCanSelect = false;
			}
		} else {
			unlockElapsed += deltaTime;
			_canTouch = false;
			menuNavCanSelect = false;
			// Halved so the appear animation runs at half speed.
			deltaSpeed *= 0.5f;
			if (unlocked && isInFrustum) {
				// Called every frame of the phase, but PlaySound starts a clip only when none is
				// playing.
				PlaySound(bubbleShowAudioClip);
			}
		}

		// 1.
		if (isInFrustumHasChanged) {
			// On a flip, the animated values snap to their targets, so a bubble that comes into
			// view is already settled; if it is now in view, UpdateInFrustum reactivates it below
			// in the same frame.
			UpdateOutsideFrustum();
		}

		// 2.
		if (isInFrustum) {
			UpdateInFrustum();
		} else {
			UpdateOutsideFrustum();
		}

		if (isInFrustumHasChanged) {
			// UpdateOutsideFrustum does not redraw the string, so it is redrawn once here on a
			// flip.
			UpdateLineRenderer();
		}

		balloonWorldLastPosition = balloonWorldPosition;
	}

	protected void UpdateInFrustum () {
		if (showAnimations) {
			if (unlocked) {
				// Frame-rate-scaled lerp with deltaSpeed = deltaTime * 10, e.g. about 0.17 at 60
				// fps, or half that during the appear phase.
				thumbnailCircleLocalScale = Vector3.Lerp(thumbnailCircleLocalScale, Vector3.one, deltaSpeed);
				balloonWorldPosition = Vector3.Lerp(balloonWorldPosition, _trasform.position, deltaSpeed*airResistance);

				stringColor = Color.Lerp(stringColor, Color.white, deltaSpeed);
				if (hover || menuNavSelected) {
					thumbnailColor = Color.Lerp(thumbnailColor, Color.white, deltaSpeed);
				} else {
					thumbnailColor = Color.Lerp(thumbnailColor, Color.black, deltaSpeed);
				}
				// 3. Playing sound
				if ((balloonWorldLastPosition - balloonWorldPosition).sqrMagnitude > 0.1f) {
					// Rounding Random.value * (n - 1) gives the first and last clips half the
					// chance of each middle one.
					int _index = Mathf.RoundToInt(Random.value*(bubbleMoveAudioClip.Length-1));
					PlaySound(bubbleMoveAudioClip[_index]);
				}
			} else {
				thumbnailCircleLocalScale = Vector3.Lerp(thumbnailCircleLocalScale, Vector3.zero, deltaSpeed);
				balloonWorldPosition = Vector3.Lerp(balloonWorldPosition, pointer.position, deltaSpeed);

				stringColor = Color.Lerp(stringColor, ClearColor, deltaSpeed);
				thumbnailColor = Color.Lerp(thumbnailColor, ClearColor, deltaSpeed);
			}


			Vector3 _distanceOfOrigin = balloonWorldPosition - pointer.position;
			// Keeps the balloon within originDistance of the pointer, e.g. a limit of 3 shortens
			// an offset of length 4 to 3 along the same direction.
			if (_distanceOfOrigin.sqrMagnitude >= originDistance * originDistance) {
				balloonWorldPosition = pointer.position + Vector3.ClampMagnitude(_distanceOfOrigin, originDistance);
			}
			UpdateLineRenderer();
			thumbnail.color = thumbnailColor;
			thumbnailCircle.localScale = thumbnailCircleLocalScale;
			thumbnailCircle.position = balloonWorldPosition;
			// Activation flags are written only when they differ.
			if (!thumbnailCircle.gameObject.active) {
				thumbnailCircle.gameObject.active = true;
			}
			if (lineRenderer!=null && !lineRenderer.enabled) {
				lineRenderer.enabled = true;
			}
			if (!thumbnail.gameObject.active) {
				thumbnail.gameObject.active = true;
			}
		} else {
			// Without animations the colour is set directly and visibility is toggled.
			if (unlocked) {
				if (hover || menuNavSelected) {
					thumbnail.color = Color.white;
				} else {
					thumbnail.color = Color.black;
				}
				ShowMe(true);
			} else {
				ShowMe(false);
			}
		}

		lastHoverProgress = hoverProgress;
		if ((hover || menuNavSelected) && unlocked) {
			// Stepping stops within 0.01 of the target and snaps to it, so progress reaches
			// exactly 0 or 1 and the ring updates stop.
			if (hoverProgress < 1-0.01f) {
				hoverProgress = Mathf.Lerp(hoverProgress, 1, deltaTime*SPEED);
			} else {
				hoverProgress = 1;
			}
		} else {
			if (hoverProgress > 0+0.01f) {
				hoverProgress = Mathf.Lerp(hoverProgress, 0, deltaTime*SPEED);
			} else {
				hoverProgress = 0;
			}
		}
		if (outerRing != null && lastHoverProgress != hoverProgress) {
			GeometryUtils.ChangeMeshColor(outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, hoverProgress);
			// Ring alpha follows progress, and its scale grows from 0.9 to 1.1.
			outerRing.transform.localScale = Vector3.one*(0.9f+hoverProgress*0.2f);
		}
	}

	/// <summary>
	/// Puts the animated values at their end state for the current unlock state, then hides the
	/// balloon, string and thumbnail.
	/// </summary>
	protected void UpdateOutsideFrustum () {
		if (showAnimations) {
			if (unlocked) {
				thumbnailCircleLocalScale = Vector3.one;
				balloonWorldPosition = _trasform.position;
				stringColor = Color.white;
				if (hover || menuNavSelected) {
					thumbnailColor = Color.white;
				} else {
					thumbnailColor = Color.black;
				}
			} else {
				thumbnailCircleLocalScale = Vector3.zero;
				balloonWorldPosition = pointer.position;
				stringColor = ClearColor;
				thumbnailColor = ClearColor;
			}
			if (thumbnailCircle.gameObject.active) {
				thumbnailCircle.gameObject.active = false;
			}
			if (lineRenderer!=null && lineRenderer.enabled) {
				lineRenderer.enabled = false;
			}
			if (thumbnail.gameObject.active) {
				thumbnail.gameObject.active = false;
			}
		} else {
			ShowMe(false);
		}
	}

	/// <summary>
	/// Both endpoints lie on one direction, taken from the local positions of thumbnailCircle and
	/// pointer and pushed out by each radius so the string runs between their edges. They are then
	/// offset and converted into this object's local space.
	/// </summary>
	private void UpdateLineRenderer () {
		if (lineRenderer == null) {
			lineRenderer = GetComponent<LineRenderer>();
			if (lineRenderer == null) {
				lineRenderer = gameObject.AddComponent<LineRenderer>();
			}
			lineRenderer.SetVertexCount(2);
		}

		Vector3 _from = thumbnailCircle.localPosition;
		Vector3 _to = pointer.localPosition;
		lineDirection.x = _to.x - _from.x;
		lineDirection.y = _to.y - _from.y;
		lineDirection.z = _to.z - _from.z;
		// direction normalized for both
		lineDirection.Normalize();

		Vector3 fromStringWorld = thumbnailCircle.TransformPoint(lineDirection * bigCircleRadius) + lineRendererOffset;
		Vector3 toStringWorld = pointer.TransformPoint(-lineDirection * smallCircleRadius) + lineRendererOffset;
		
		lineRenderer.SetPosition (0, _trasform.InverseTransformPoint(fromStringWorld));
		lineRenderer.SetPosition (1, _trasform.InverseTransformPoint(toStringWorld));
		lineRenderer.SetColors(stringColor, stringColor);

		// World-space length that sets airResistance in the next Update.
		stringLength = Vector3.Distance(fromStringWorld, toStringWorld);

		
		SphereCollider sphereCollider = (SphereCollider) _collider;
		// Moves the transform that holds _collider to the balloon's local position.
		sphereCollider.transform.localPosition = _from;
	}

	/// <summary>
	/// This must be called once when outside frustum.
	/// </summary>
	protected void ShowMe (bool value) {
		if (lineRenderer != null) {
			lineRenderer.enabled = value;
		}
		if (thumbnailCircle != null) {
			thumbnailCircle.gameObject.active = value;
		}
		if (thumbnail != null) {
			thumbnail.gameObject.active = value;
		}
	}

	private void PlaySound (AudioClip clip) {
		// Skipped when master volume is zero, or when the camera is 5 units or more from the
		// balloon.
		if (SaveManager.masterSoundVolume == 0) {
			return;
		}
		if ((MenuCameraGUI.GetCamera().transform.position - balloonWorldPosition).sqrMagnitude < Mathf.Pow(5, 2)) {
			if (audioSource == null) {
				audioSource = gameObject.AddComponent<AudioSource>();
				audioSource.loop = false;
				audioSource.playOnAwake = false;
				audioSource.minDistance = 4;
				audioSource.maxDistance = 10;
			}
			// A playing clip is never interrupted.
			if (!audioSource.isPlaying) {
				audioSource.clip = clip;
				audioSource.Play();
			}
		}
	}
	private AudioSource audioSource;

	private void OnDrawGizmos () {
		// Draws the string in the editor while not playing; _trasform is set here because Awake
		// has not run.
		if (pointer != null && !Application.isPlaying) {
			this._trasform = this.transform;
			this.UpdateLineRenderer();
		}
	}

	private void OnDrawGizmosSelected () {
		// Draws the frustum-test box at its offset from this position.
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}

	private void OnDestroy() {
		// Pairs with the subscription made in Awake.
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerender;
	}
}
