/*
 * A menu button that is live only while its CullingScreen is shown: the menu camera's prerender
 * event enables or disables it, and the TouchGUI touch callbacks decide when a press becomes an
 * action. A press sets hover, finger moves keep it only while the same finger stays over the
 * collider, and releasing over the collider either shows menuScreen or navigates back. Update
 * eases progress toward 1 while hovered or nav-selected and toward 0 otherwise, driving the outer
 * ring's alpha and scale.
 */
using UnityEngine;

public class ChangeScreenButtonGUI : TouchGUI
{

	public MenuCameraGUI.MenuScreen CullingScreen;
	public MenuCameraGUI.MenuScreen menuScreen;
	public bool behaveAsHistory;

	public MeshFilter outerRing;

	/// <summary>
	/// Hover amount from 0 to 1; sets the ring's alpha and a scale from 0.9 up to 1.1.
	/// </summary>
	float progress;

	const float SPEED = 10.0f;

	bool hover = false;

	float lastProgress = -1;

	protected virtual void OnMenuTransitionPrerender(MenuCameraGUI.MenuScreen renderScreen)
	{
		// activate only when the screen is being invoked
		if (renderScreen == CullingScreen)
		{
			// Clears any press left over from the last visit so the ring starts hidden at scale
			// 0.9.
			ResetGraphics();
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}

	protected virtual void ResetGraphics()
	{
		mouseDown = false;
		fingerDown = -1;
		hover = false;

		progress = 0;

		if (outerRing != null)
		{
			// reset visual feedback
			GeometryUtils.ChangeMeshColor(outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, progress);
			outerRing.transform.localScale = Vector3.one * (0.9f + progress * 0.2f);
		}
	}

	protected virtual void Awake()
	{
		// Removed in OnDestroy, not OnDisable, so a disabled button still hears screen changes and
		// can re-enable itself.
		MenuCameraGUI.OnMenuTransitionPrerenderHandler += OnMenuTransitionPrerender;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		FingerGestures.OnFingerMove += OnFingerMove;

		progress = 0;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		FingerGestures.OnFingerMove -= OnFingerMove;
	}
	
	protected override void onFingerDown(int finger, Vector2 coords)
	{
		base.onFingerDown(finger, coords);

		if (mouseDown)
		{
			// start hovering effect
			if (mouseDown && finger == fingerDown)
			{
				hover = true;
			}
		}
	}
	protected void OnFingerMove(int finger, Vector2 coords)
	{
		// Cleared on every move and set again only while the pressing finger stays over this
		// collider, so dragging off the button fades the ring.
		hover = false;

		if (mouseDown && fingerDown == finger)
		{
			bool result = true;
			if (!_multitouch && FingerGestures.Touches.Count > 1)
			{
				result = false;
			}

			RaycastHit hit;
			if (result && MenuCameraGUI.raycast(coords, out hit) && _collider == hit.collider)
			{
				// keep hovering effect
				hover = true;

				LastScreenTouch = coords;
			}
		}
	}

	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
		bool result = true;

		// check for accidental mouse up (when moving the mouse after being click outside the screen)
		if (mouseDown && finger == fingerDown)
		{
			// The press is cleared, then restored only if the release lands on this collider and,
			// with multitouch off, no other touch is down; if it is not restored, no action fires.
			fingerDown = -1;
			mouseDown = false;

			if (!_multitouch && FingerGestures.Touches.Count > 1)
			{
				result = false;
			}

			RaycastHit hit;
			if (result && MenuCameraGUI.raycast(coords, out hit) && _collider == hit.collider)
			{
				fingerDown = finger;
				mouseDown = true;

				LastScreenTouch = coords;
			}
		}
		if (mouseDown)
		{
			if (OnFingerUpHandler != null)
				OnFingerUpHandler(finger, coords, time);

			DoAction();
		}

		base.onFingerUp(finger, coords, time);

		hover = false;
	}

	protected override void DoAction()
	{
		// simple show screen
		if (!behaveAsHistory)
		{
			MenuCameraGUI.SetScreen(menuScreen);
		}
		// navigate back (act as history)
		else
		{
			MenuCameraGUI.NavigateBack();
		}

		base.DoAction();
	}
	protected override void Update()
	{
		// if the screen that needs to be culled is not active do nothing
		if (MenuCameraGUI.currentScreen != CullingScreen)
		{
			return;
		}

		base.Update();

		// Recorded before easing so the ring mesh is only rewritten on frames where progress
		// moved.
		lastProgress = progress;

		// At SPEED 10 and 60 fps, t is about 0.167, so progress goes from 0 to about 0.167 in one
		// frame; the 0.99 and 0.01 snaps end the otherwise endless approach.
		float t = MenuCameraGUI.deltaTime * SPEED;

		if (hover || menuNavSelected)
		{
			if (progress < 0.99f)
			{
				progress = Mathf.Lerp(progress, 1.0f, t);
			}
			else
			{
				progress = 1.0f;
			}
		}
		else
		{
			if (progress > 0.01f)
			{
				progress = Mathf.Lerp(progress, 0.0f, t);
			}
			else
			{
				progress = 0f;
			}
		}

		if (outerRing != null && lastProgress != progress)
		{
			// visual feedback on hover
			GeometryUtils.ChangeMeshColor(outerRing.mesh, GeometryUtils.ColorChannel.ALPHA, progress);
			outerRing.transform.localScale = Vector3.one * (0.9f + progress * 0.2f);
		}
	}
	protected virtual void OnDestroy()
	{
		MenuCameraGUI.OnMenuTransitionPrerenderHandler -= OnMenuTransitionPrerender;
	}
}
