/*
 * Makes a puzzle piece that follows a finger and snaps back to its starting local position when
 * dropped close enough. It keeps the grab offset so the piece does not jump under the finger, and
 * shows a child shadow only while the piece is off its spot. onPressed and onReleased let the
 * owning puzzle reorder depth.
 */
using UnityEngine;

public class ImagePuzzlePiece : TouchButton
{
	public delegate void PuzzlePieceEvent(ImagePuzzlePiece piece);

	private static float SNAP_DISTANCE = 0.15f;

	public PuzzlePieceEvent onPressed;
	public PuzzlePieceEvent onReleased;
	public bool movable = true;
	public Camera raycastCamera;
	private Vector3 origin;
	private Vector2 offset;
	private GameObject shadow;
	
	public bool aligned;

	public override void Awake()
	{
		if (raycastCamera == null) { raycastCamera = Camera.main; }  // If a camera is not assigned, use the tagged main camera

		base.Awake();
		// The static event is unsubscribed in OnDestroy so it stops calling destroyed pieces.
		FingerGestures.OnFingerMove += onFingerMove;
		// Unity runs Awake during AddComponent, so this captures the solved spot before
		// ImagePuzzle.initPieces moves the piece.
		origin = transform.localPosition;
		offset = new Vector2();
		createShadow ();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		FingerGestures.OnFingerMove -= onFingerMove;
	}

	void setShadowVisible(bool visible)
	{
		shadow.renderer.enabled = visible;
	}

	protected override void onFingerDown(int finger, Vector2 coords)
	{
		base.onFingerDown(finger, coords);
		if (fingerDown==finger && movable)
		{
			Vector3 clickPos = raycastCamera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, 0));
			// The offset is the piece position minus the touch point, and onFingerMove adds it
			// back.
			offset.x=-(clickPos.x-gameObject.transform.position.x);
			offset.y=-(clickPos.y-gameObject.transform.position.y);
			if (onPressed != null)
			{
				onPressed(this);
			}
		}
	}
	
	protected virtual void onFingerMove(int finger, Vector2 coords)
	{
		if (fingerDown == finger && movable)
		{
			Vector3 clickPos = raycastCamera.ScreenToWorldPoint(new Vector3(coords.x, coords.y, 0));
			clickPos.z = transform.position.z;
			transform.position = new Vector3(clickPos.x+offset.x,clickPos.y+offset.y,transform.position.z);
			aligned = false;
			// Distance is measured in local space; ChangeZ keeps origin.z equal to the piece's z,
			// so only x and y count, e.g. 0.1 units away snaps.
			var dist = Vector3.Distance(transform.localPosition, origin);
			if (dist<SNAP_DISTANCE)
			{
				transform.localPosition = origin;
				aligned = true;
			}
			setShadowVisible(!aligned);
		}
	}
	
	protected override void onFingerUp(int finger, Vector2 coords, float time)
	{
		if (finger!=fingerDown)
			return;
		// The finger is saved before the base call, and a release is reported only if the base
		// class cleared fingerDown.
		var lastFinger = fingerDown;
		base.onFingerUp(finger, coords, time);
		if (lastFinger != -1 && fingerDown != lastFinger)
		{
			if (onReleased != null)
			{
				onReleased(this);
			}
		}
	}

	public void ChangeZ(float z)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
		// Keeping origin.z in step means a depth change alone never counts as misalignment.
		origin.z = z;
	}

	void createShadow()
	{
		var spread = -0.02f;
		shadow = new GameObject("shadow");
		shadow.AddComponent<MeshRenderer>();
		MeshFilter meshFilter = shadow.AddComponent<MeshFilter>();
		meshFilter.mesh = gameObject.GetComponent<MeshFilter>().mesh;
		shadow.renderer.material = (Resources.Load("PuzzlePieceShadow") as Material);
		shadow.transform.parent = transform;
		// The shadow sits 0.02 units down and to the left of the piece and slightly behind it.
		shadow.transform.localPosition = new Vector3(spread,spread,spread/10);
		shadow.transform.rotation = new Quaternion(0,0,0,0);
		shadow.transform.localScale = new Vector3(1,1,1);
	}
}
