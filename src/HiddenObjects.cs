/*
 * Runs a hidden-objects scene. Awake picks a random subset of the candidate objects, lines up
 * their matching HUD icons under the HUD camera and subscribes to finger gestures. Each tapped
 * object and its icon are swapped for smoke. Finding all of them, the skip button, or escape/pause
 * fades out, stores nextLevel in LvlToLoad and loads LoadScene. One-finger drags pan the
 * orthographic camera with momentum, pinches zoom around the gesture point, and the clamp helpers
 * keep size and position inside borders that shrink as the size grows. Taps are ignored until the
 * fade-in completes.
 */
using UnityEngine;
public class HiddenObjects : MonoBehaviour {
    public enum HIDDEN_OBJECTS { HIDDEN_OBJECTS_01, HIDDEN_OBJECTS_02, HIDDEN_OBJECTS_03, HIDDEN_OBJECTS_04, HIDDEN_OBJECTS_05, HIDDEN_OBJECTS_06, HIDDEN_OBJECTS_07 }
    public HIDDEN_OBJECTS hiddenObjectsScene = HIDDEN_OBJECTS.HIDDEN_OBJECTS_01;

    public string nextLevel;
    public AsyncLevelLoader loader;

    public Camera cam;
    public Camera camHud;
    public Collider skipButton;

    public int objectsToTap;
    public GameObject[] possibleHiddenObjects;
    /// <summary>
    /// Parallel to possibleHiddenObjects: one random index picks both an object and its HUD icon,
    /// so this array needs an entry for every index used.
    /// </summary>
    public GameObject[] possibleHudPrefabs;
    public GameObject smokePrefab;
    public GameObject smokeHudPrefab;

    /// <summary>
    /// Set by the fade-in callback and cleared by StartNextLevel. While false, Raycast returns -1
    /// and taps have no effect.
    /// </summary>
    protected bool touchable;

    GameObject[] hidden;
    GameObject[] hud;
    int hiddenCount;
    bool completed;
    LvlToLoad lvlToLoad;
    bool nextLevelStarted;

	// Velocity members
	public Vector3 remainingVelocity = Vector3.zero;
	/// <summary>
	/// Coasting decays per frame, not per second. Dividing by 1.035 each frame leaves about half
	/// the velocity after 20 frames (1.035^20 ≈ 1.99).
	/// </summary>
	public float decelerationFactor = 0.035f;

	bool dragging = false;
	/// <summary>
	/// World point under finger 0 at touch-down. DoDrag keeps moving the camera so this point stays
	/// under the finger.
	/// </summary>
	Vector3 dragStart;
	Vector3 dragPos;

	// Drag velocity estimation
	protected float lastDragTime;
	
	// Pinch members
	private bool pinching = false;
	private Vector3 zoomDest;
	
	// Zoom and position constraints
	private const float minSize = 1.0f;
	/// <summary>
	/// Orthographic size range. At maxSize every border limit is zero, so clamping pulls the camera
	/// to x = 0, y = 0. At minSize, x may reach ±2.8 times the aspect.
	/// </summary>
	private const float maxSize = 3.8f;
	/// <summary>
	/// Space kept for the HUD bar at the bottom. At minSize, y ranges from -(2.8 - 0.736) = -2.064
	/// up to 2.8, and this offset shrinks to 0 as the size reaches maxSize.
	/// </summary>
	protected float barHeight = 0.736f;
	
	// Configurable parameters
	private const float mouseWheelZoomFactor = 0.1f;
	/// <summary>
	/// Both factors scale the gesture delta into an exponent of 1.1 in OnPinchMove. A delta of 1 on
	/// the equal-positions path multiplies the size by 1.1^0.1 ≈ 1.0096.
	/// </summary>
	private const float twoFingerZoomFactor = 0.05f;

    public void Awake() {
        if (MenuTransition.blackScreen == null) {
            MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();
        }
        MenuTransition.CreateTransition(MenuTransition.TransitionState.IN, camHud,
            new MenuTransition.OnCompleteDelegate(this.HandleTransitionIn));

        GameObject go = GameObject.FindWithTag("PersistentManager");
        // HandleTransitionOut writes the next level into this component, so the scene relies on a
        // PersistentManager-tagged object carrying LvlToLoad.
        if (go != null) lvlToLoad = go.GetComponent<LvlToLoad>();

        // Example: 5 requested from 7 candidates gives k = 5. The first five entries of a shuffled
        // 0..6 decide which objects and icons take part, and the other two are never matched by a
        // tap.
        int k = hiddenCount = Mathf.Min(objectsToTap, possibleHiddenObjects.Length);
        hidden = new GameObject[k];
        hud = new GameObject[k];
        int[] p = RandomPermutation(possibleHiddenObjects.Length);
        for (int i = 0; i < k; i++) {
            hidden[i] = possibleHiddenObjects[p[i]];
            float camHudWidth = camHud.orthographicSize * camHud.aspect;
            // Icons form a row starting 0.8 units inside the HUD camera's left edge, 1.2 units
            // apart. With size 5 and aspect 1.6 the edge is 8 units left, so icons land at -7.2,
            // -6.0, -4.8 from centre.
            Vector3 position = new Vector3(
                camHud.transform.position.x - camHudWidth + 0.8f + i * 1.2f,
                camHud.transform.position.y - 3.3f,
                camHud.transform.position.z + 0.5f);
            hud[i] = (GameObject)Object.Instantiate(possibleHudPrefabs[p[i]], position, new Quaternion());
            hud[i].transform.parent = camHud.gameObject.transform;
            SetLayerRecursively(hud[i], 8);
        }

        FingerGestures.Instance.enabled = true;
        AbstractInput.enableInput = true;

        FingerGestures.OnFingerTap += OnTap;
        FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerMove += OnFingerMove;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnPinchBegin += OnPinchBegin;
		FingerGestures.OnPinchMove += OnPinchMove;
		FingerGestures.OnPinchEnd += OnPinchEnd;
		
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void HandleTransitionIn() {
        touchable = true;
    }

    public void OnDestroy() {
        FingerGestures.OnFingerTap -= OnTap;
        FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerMove -= OnFingerMove;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnPinchBegin -= OnPinchBegin;
		FingerGestures.OnPinchMove -= OnPinchMove;
		FingerGestures.OnPinchEnd -= OnPinchEnd;
    }

    public void Update() {
        if (InputControl.activeController.GetEscButtonDown() ||
            InputControl.activeController.GetPauseButtonDown() ||
            Input.GetKeyDown(KeyCode.Escape)) {
            StartNextLevel();
        } else {
			// Idle frames coast the camera on remainingVelocity and ease it back inside the
			// borders. During a drag, DoDrag runs here each frame with the latest position stored
			// by OnFingerMove.
			if (!dragging && !pinching) {
				// Scroll camera
				Vector3 draha = remainingVelocity * Time.unscaledDeltaTime;
				// remainingVelocity is in world units per second and is subtracted, mirroring
				// DoDrag's camera minus offset. Unscaled time ignores Time.timeScale.
				Vector3 position = cam.transform.position - draha;
				float zoom = cam.orthographicSize;
				
				// Check zoom and position constraints
				ClampZoomAndPositionVelocity(ref position, ref zoom, ref remainingVelocity);
				
				// Log NaN error
				if (float.IsNaN(position.x)) {
					Debug.LogWarning("remainingVelocity: " + remainingVelocity);
					Debug.LogWarning("cam.transform.position: " + cam.transform.position);
					Debug.LogWarning("Time.deltaTime: " + Time.deltaTime);
					Debug.LogWarning("draha: " + draha);
					Debug.LogWarning("remainingVelocity: " + remainingVelocity);
				}
				
				cam.transform.position = position;
				
				// Decrease velocity on idle phase
                if (1.0f + decelerationFactor != 0.0f) {
				    remainingVelocity /= 1.0f + decelerationFactor;
                }
			} else if (dragging) {
				DoDrag(dragPos);
			}
        }
    }

    public void OnCompleted() {
        if (!completed) {
            AchievementsManager.ReportHiddenObjectsCompleted(hiddenObjectsScene);
            completed = true;
            StartNextLevel();
        }
    }

    public void StartNextLevel() {
        if (!nextLevelStarted) {
            nextLevelStarted = true;
            touchable = false;
            MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, camHud,
                new MenuTransition.OnCompleteDelegate(this.HandleTransitionOut));
        }
    }

    void HandleTransitionOut() {
        if (MenuTransition.blackScreen == null) {
            MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();
        }

        Debug.Log("Starting next level.");
        lvlToLoad.levelToLoad = nextLevel;
        lvlToLoad.checkPointToLoadUID = -1;

        Object.Destroy(gameObject);
        Application.LoadLevel("LoadScene");
    }

    protected virtual void OnTap(int finger, Vector2 coords) {
        Debug.Log("HO-tap: " + coords);

        if (!completed) {
            int i = Raycast(coords);

            if (i < 0 || i >= hidden.Length)
                return;

            // The tap sound plays at the master volume and is skipped when that volume is zero.
            if (camHud != null && camHud.audio != null && SaveManager.masterSoundVolume != 0.0f) {
                camHud.audio.volume = SaveManager.masterSoundVolume;
                camHud.audio.Play();
            }

            // Object.Destroy takes effect at the end of the frame, so hidden[i] and hud[i] can
            // still be read for the smoke positions. Afterwards they compare equal to null, which
            // GetHiddenObject relies on.
            Object.Destroy(hidden[i]);
            GameObject ob = (GameObject)Object.Instantiate(smokePrefab, hidden[i].transform.position, Quaternion.identity);
            ob.transform.parent = transform;

            Object.Destroy(hud[i]);
            GameObject ob1 = (GameObject)Object.Instantiate(smokeHudPrefab, hud[i].transform.position, Quaternion.identity);
            SetLayerRecursively(ob1, 8);
            ob1.transform.parent = transform;

            if (--hiddenCount == 0)
                OnCompleted();
        }
    }

    protected void OnFingerDown(int fingerId, Vector2 coords) {
		remainingVelocity = Vector3.zero;
		
		// Finger 0 starts a drag. Any other finger cancels it so a pinch can take over.
		if (fingerId == 0) {
			dragPos = coords;
			dragging = true;

			remainingVelocity = Vector3.zero;
			
			dragStart = cam.ScreenToWorldPoint(coords);
			
			lastDragTime = Time.time;

			pinching = false;
		} else if (fingerId > 0) {
			dragging = false;
        }
    }
	
	private void OnFingerMove(int fingerIndex, Vector2 fingerPos) {
		dragPos = fingerPos;
	}

	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
		if (fingerIndex == 0) {
			dragPos = fingerPos;
			dragging = false;
			pinching = false;
			
            // Releasing past a border drops the fling, so the idle phase only eases the camera
            // back. Released inside, the last drag velocity keeps it coasting.
            if (testBorders()) {
			    remainingVelocity = Vector3.zero;
            }
		}
	}
	
	private void DoDrag(Vector2 fingerPos) {
		// Calculate elapsed time
		float elapsedTime = Time.time - lastDragTime;
		lastDragTime = Time.time;
		
		// Calculate dragged offset
		Vector3 pos = cam.ScreenToWorldPoint(fingerPos);
		// Moving the camera by -offset puts dragStart back under the finger. A finger now over a
		// point 0.5 units right of dragStart moves the camera 0.5 units left.
		Vector3 offset = pos - dragStart;
		
		// Drag and drop camera
		Vector3 position = cam.transform.position - offset;
		float zoom = cam.orthographicSize;
		
		// Check zoom and position constraints
		ClampZoomAndPositionSoft(ref position, ref zoom);
		
		cam.transform.position = position;
		
		// Calculate velocity
		if (elapsedTime == 0) {
			// A step in the same frame as touch-down has zero elapsed time, so no velocity is
			// taken from it.
			remainingVelocity = Vector2.zero;
		} else {
			remainingVelocity = offset / elapsedTime;
		}

	}

	private void OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2) {		
		pinching = true;
		dragging = false;
	}
	
	private void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
		if (pinching) {
			// Current zoom
			float zoom = cam.orthographicSize;
			
			// Two finger or wheel zoom?
			float zoomReference;
			Vector3 referencePoint;
			// Equal positions zoom around that single point using mouseWheelZoomFactor. Otherwise
			// two fingers zoom around their midpoint with the delta's sign reversed.
			if (fingerPos1 == fingerPos2) {
				zoomReference = delta * mouseWheelZoomFactor;
				referencePoint = fingerPos1;
			} else {
				// Example: a delta of -20 gives an exponent of 1, so a size of 2.0 becomes 2.2
				// before clamping.
				zoomReference = -delta * twoFingerZoomFactor;
				referencePoint = (fingerPos1 + fingerPos2) * 0.5f;
			}
			
			// Point which disposition with camera should be maintained during zoom
			zoomDest = cam.ScreenToWorldPoint(referencePoint);
			
			// Estimate zoom
			float newZoom = zoom * Mathf.Pow(1.1f, zoomReference);
			
			// Estimate new position
			Vector3 position = cam.transform.position;
			
			// Check zoom and position constraints
			ClampZoomAndPositionSoft(ref position, ref newZoom);
			
			// Apply zoom
			cam.orthographicSize = newZoom;
			cam.transform.position = position;

			// Maintain disposition with zoom center
			Vector3 d = zoomDest - cam.ScreenToWorldPoint(referencePoint);
			// The shift is how far zoomDest drifted from under the reference point once the new
			// size was applied to the camera. Adding it puts zoomDest back there, and the result
			// is clamped again.
			position += d;
			
			// Check zoom and position constraints
			ClampZoomAndPositionSoft(ref position, ref newZoom);
			cam.transform.position = position;
		}
	}
	
	private void OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2) {
		pinching = false;
		dragging = false;
	}

    public static void SetLayerRecursively(GameObject go, int layerNumber) {
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
            trans.gameObject.layer = layerNumber;
        }
    }

    int Raycast(Vector2 coords) {
        if (!touchable)
            return -1;

        RaycastHit hit;
        if (Physics.Raycast(camHud.ScreenPointToRay(coords), out hit) && hit.collider == skipButton)
            StartNextLevel();

        if (Physics.Raycast(cam.ScreenPointToRay(coords), out hit)) {
            // A match is the hidden object's own collider or one on a direct child. Deeper
            // descendants are not matched.
            for (int i = 0; i < hidden.Length; ++i)
                if (hit.collider.gameObject == hidden[i] || hit.collider.transform.parent && hit.collider.transform.parent.gameObject == hidden[i])
                    return i;
        }

        return -1;
    }

    int[] RandomPermutation(int n) {
        int[] p = new int[n];

        for (int i = 0; i < n; ++i)
            p[i] = i;

        // Fisher–Yates shuffle. The int overload of Random.Range excludes n, so j runs from i to
        // n-1. An n of 0 or 1 returns the identity.
        for (int i = 0; i < n - 1; ++i) {
            int j = Random.Range(i, n);
            int tmp = p[i];
            p[i] = p[j];
            p[j] = tmp;
        }

        return p;
    }
    
    private void ClampZoomAndPosition(ref Vector3 pos, ref float zoom) {
			// Zoom constraint
			zoom = Mathf.Clamp(zoom, minSize, maxSize);
			
			// Horizontal constraint
			// How much to keep camera inside map borders
			float delta = (zoom - minSize) / (maxSize - minSize);
			
			// Horizontal limit
			float hLimit = Mathf.Lerp(maxSize - minSize, 0, delta);
			
			float hLimitAfterAspectCorrection = hLimit * cam.aspect;
		
			// Vertical constraint
			// Camera vertical offset when not zoomed (response to hud lower border)
			var vLimitStartOffset = Mathf.Lerp(barHeight, 0, delta);
			
			// Vertical limit
			float vLimit = hLimit - vLimitStartOffset;
			
			// Camera position constraint
    		pos.x = Mathf.Clamp(pos.x, -hLimitAfterAspectCorrection, hLimitAfterAspectCorrection);
    		pos.y = Mathf.Clamp(pos.y, -vLimit, hLimit);
	}
	
	/// <summary>
	/// Used while dragging and pinching. Overshoot past a border is halved instead of removed, so
	/// the camera can be pulled out a little, and the coasting phase later pulls it back.
	/// </summary>
	private void ClampZoomAndPositionSoft(ref Vector3 pos, ref float zoom) {
			// Zoom constraint
			zoom = Mathf.Clamp(zoom, minSize, maxSize);
			
			// Horizontal constraint
			// How much zoomed
			float delta = (zoom-minSize)/(maxSize-minSize);
			
			// Horizontal limit
			float hLimit = Mathf.Lerp(maxSize - minSize, 0, delta);
			
			// Example: size 2.4 gives delta 0.5, so hLimit is 1.4 and the bar offset 0.368. That
			// keeps y within -1.032..1.4 and x within ±1.4 times the aspect.
			float hLimitAfterAspectCorrection = hLimit * cam.aspect;
		
			// Vertical constraint
			// Camera vertical offset when not zoomed (response to hud lower border)
			var vLimitStartOffset = Mathf.Lerp(barHeight, 0, delta);
			
			// Vertical limit
			float vLimit = hLimit - vLimitStartOffset;
			
        		// Camera position constraint
        		if (pos.x > hLimitAfterAspectCorrection) {
            		pos.x = hLimitAfterAspectCorrection + (pos.x - hLimitAfterAspectCorrection) * 0.5f;
        		} else if (pos.x < -hLimitAfterAspectCorrection) {
            		pos.x = -hLimitAfterAspectCorrection + (pos.x + hLimitAfterAspectCorrection) * 0.5f;
        		}
				
    			if (pos.y > hLimit) {
            		pos.y = hLimit + (pos.y - hLimit) * 0.5f;
        		} else if (pos.y < -vLimit) {
            		pos.y = -vLimit + (pos.y + vLimit) * 0.5f;
        		}
	}
	
	private void ClampZoomAndPositionVelocity(ref Vector3 pos, ref float zoom, ref Vector3 velocity) {
			// Zoom constraint
			zoom = Mathf.Clamp(zoom, minSize, maxSize);
			
			// Horizontal constraint
			// How much zoomed
			float delta = (zoom-minSize)/(maxSize-minSize);
			
			// Horizontal limit
			float hLimit = Mathf.Lerp(maxSize - minSize, 0, delta);
			
			float hLimitAfterAspectCorrection = hLimit * cam.aspect;
		
			// Vertical constraint
			// Camera vertical offset when not zoomed (response to hud lower border)
			var vLimitStartOffset = Mathf.Lerp(barHeight, 0, delta);
			
			// Vertical limit
			float vLimit = hLimit - vLimitStartOffset;

            bool vResp = false;

            // Each out-of-bounds axis moves back this share of its overshoot per frame. At 60 fps
            // the share is about 0.167, so 0.6 over becomes 0.5; velocity is also cut by 10% in
            // such frames.
            float velocityFactor = Time.unscaledDeltaTime * 10;
			
        		// Camera position constraint
        		if (pos.x > hLimitAfterAspectCorrection) {
            		pos.x += (hLimitAfterAspectCorrection - pos.x) * velocityFactor;
					vResp = true;
        		} else if (pos.x < -hLimitAfterAspectCorrection) {
            		pos.x += (-hLimitAfterAspectCorrection - pos.x) * velocityFactor;
					vResp = true;
        		}
				
    			if (pos.y > hLimit) {
            		pos.y += (hLimit - pos.y) * velocityFactor;
					vResp = true;
        		} else if (pos.y < -vLimit) {
            		pos.y += (-vLimit - pos.y) * velocityFactor;
					vResp = true;
        		}

            if (vResp) {
                velocity = velocity * 0.9f;
            }
	}
	
	private bool testBorders() {
		float zoom = Mathf.Clamp(cam.orthographicSize, minSize, maxSize);
    	float delta = (zoom-minSize)/(maxSize-minSize);
		float hLimit = Mathf.Lerp(maxSize - minSize, 0, delta);
		float hLimitAfterAspectCorrection = hLimit * cam.aspect;
		var vLimitStartOffset = Mathf.Lerp(barHeight, 0, delta);
		float vLimit = hLimit - vLimitStartOffset;
		Vector3 pos = cam.transform.position;
		if (Mathf.Abs(pos.x) > hLimitAfterAspectCorrection || 
					pos.y > hLimit || 
				pos.y < -vLimit) {
					return true;
		}
		return false;
	}
    /// <summary>
    /// Gives the first pair whose object and icon both still exist, since found pairs are
    /// destroyed. Both outputs are null when every pair is found or before Awake fills the arrays.
    /// </summary>
    public void GetHiddenObject(out GameObject HO, out GameObject hudHO) {
        if (hidden == null || hud == null) {
            HO = null;
            hudHO = null;
            return;
        }
        int n = Mathf.Min(hidden.Length, hud.Length);
        for (int i = 0; i < n; i++) {
            // Continue if there is no hidden object or hud object.
            if (hidden[i] == null || hud[i] == null) {
                continue;
            }

            // Send back indentified objects
            HO = hidden[i];
            hudHO = hud[i];
            return;
        }
        HO = null;
        hudHO = null;
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(zoomDest, 0.3f);
    }
}
