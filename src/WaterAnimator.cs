/*
 * Simulates and renders a water surface as a row of hSegments + 1 node heights that relax toward
 * calm. The top vertices of the mesh follow those heights, plus two sine ripples. UpdateVelocity,
 * called by WaterTrigger with the player, raises or lowers the nodes beneath an object. Only nodes
 * inside the camera view, plus a margin, are simulated, and the simulation pauses during menu or
 * screen transitions. Nothing updates while the water is out of the frustum, and on LOW quality
 * the component disables itself at Awake.
 */
using UnityEngine;

/// <summary>
/// WATER ANIMATION ENGINE. This is main class for water deformation. 
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class WaterAnimator : WaterGenerator
{
	[HideInInspector]
	public BoxCollider _boxCollider;
	/// <summary>
	/// Heights are scaled by 0.0027777, about 1/360, so a node at calm lifts its vertex to half the
	/// water height.
	/// </summary>
	private float calm = 360; // in what level water is calm     
	protected bool isInFrustum = false;

	// States of nodes
	float[] currentNodeState;
	/// <summary>
	/// Holds the per-node vertical speed that is integrated into currentNodeState each frame.
	/// </summary>
	float[] velocityNodeState;
	/// <summary>
	/// Holds the strongest recent push on each axis from UpdateVelocity; Update decays it toward
	/// zero.
	/// </summary>
	Vector2 colliderDelta;
	Camera mainCamera;
	Transform _transform;

	//Intensity of the water
	private float intensity = 100;
	/// <summary>
	/// Widens the simulated node range by this many local units beyond each side of the view.
	/// </summary>
	private float camOffsetX = 0.25f;

	private Vector3[] sharedVertices;


	void Awake() {
		_transform = transform;

		if(QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.LOW) {
			enabled = false;
			return ;
		}

		Init();
	}


	// Initialazie variables
	/// <summary>
	/// Inits this instance.
	/// </summary>
	public override void Init()
	{
		_transform = transform;
		base.Init ();

		if (_boxCollider == null)
		{
			_boxCollider = gameObject.GetComponent<BoxCollider>();
		}
		if (_boxCollider == null)
		{
			_boxCollider = gameObject.AddComponent<BoxCollider>();
		}
		
		// Sizes the collider to the water's width and height, with its bottom at the object's
		// origin.
		_boxCollider.size = new Vector3(width, height, _boxCollider.size.z);
		_boxCollider.center = new Vector3(0, height*0.5f, 0);
		_boxCollider.isTrigger = true;

		int lenght = hSegments + 1;
		currentNodeState = new float[lenght];
		velocityNodeState = new float[lenght];
		for (int i = 0; i < lenght; i++)
		{
			currentNodeState[i] = calm;
			velocityNodeState[i] = 0;
		}
			
		// The untouched shared vertices decide which vertices are on the top edge, because the y
		// values of the instance mesh are overwritten every frame.
		if (_meshFilter.sharedMesh != null) 
		{
			sharedVertices = _meshFilter.sharedMesh.vertices;
		}

		mainCamera = CameraManager.GetCamera (CameraManager.CameraType.main);
	}

	/// <summary>
	/// Updates the water
	/// </summary>
	protected void Update() {
		isInFrustum = CameraManager.IsInFrustum (_boxCollider.bounds);
		if (! isInFrustum) return;

		if (_transform == null) _transform = transform;
		if (mainCamera == null) 
		{
			mainCamera = CameraManager.GetCamera (CameraManager.CameraType.main);
		}

		int lenght = hSegments + 1;
		float deltaTime = Time.deltaTime;
		if (deltaTime > 0.0f && Time.timeScale > 0.0f)
		{
			float time = Time.time;
			
			float clampedDeltaTime = Mathf.Clamp01(deltaTime);
			float distCamPlusNear = Vector3.Distance(mainCamera.transform.position, _transform.position);
			
			// These are the top-left and bottom-right corners of the view, projected at the
			// water's distance and converted into local space.
			Vector3 vec1 = _transform.InverseTransformPoint(mainCamera.ViewportToWorldPoint( new Vector3(0.0f, 1.0f, distCamPlusNear)));
			Vector3 vec2 = _transform.InverseTransformPoint(mainCamera.ViewportToWorldPoint( new Vector3(1.0f, 0.0f, distCamPlusNear)));
			
			float hWidth = width * 0.5f;
			
			int start = 0;
			int end = lenght;
			// For example, with width 10 and hSegments 9 (10 nodes), vec1.x = -2.05 gives
			// InverseLerp(-5, 5, -2.3) = 0.27, so start = 3.
			if(vec1.x > -hWidth) start = Mathf.RoundToInt(Mathf.InverseLerp(-hWidth, hWidth, vec1.x - camOffsetX) * lenght) ;
			if(vec2.x < hWidth) end = Mathf.RoundToInt(Mathf.InverseLerp(-hWidth, hWidth, vec2.x + camOffsetX) * lenght) ;
			
			if(!MenuTransition.isPlaying && !ScreenTransitionControl.isPlaying) {
				for (int i = start; i < end; i++)
				{
					// Each node accelerates toward the average of its two neighbours and calm; the
					// modulo wraps the ends, so node 0 reads the last node as its left neighbour.
					velocityNodeState[i] += ((currentNodeState[(i - 1 + lenght) % lenght] + currentNodeState[(i + 1 + lenght) % lenght] + calm) / 3 - currentNodeState[i]);
					// Because deltaTime is clamped to at most 1, this damping factor stays between
					// 0 and 1.
					velocityNodeState[i] *= 1 - clampedDeltaTime;
					currentNodeState[i] += velocityNodeState[i] * clampedDeltaTime * 2;
					currentNodeState[i] = Mathf.Clamp(currentNodeState[i], -800, 800);
				}
			}
			
			Vector3[] vertices = (Vector3[])this._meshFilter.mesh.vertices;
			lenght = vertices.Length;
			
			int nodeIndex = 0;
			for (int i = 0; i < lenght; i++)
			{
				// Vertices whose shared y is above zero are taken in array order as nodes 0, 1, 2
				// and so on, so there must be no more than hSegments + 1 of them.
				if (sharedVertices[i].y > 0)
				{
					// For example, a node at calm with height 2 gives 360 × 0.0027777 × 2 × 0.5 ≈
					// 1.0, plus ripples of up to about 0.04.
					vertices[i].y = (currentNodeState[nodeIndex] * 0.0027777f) * height * 0.5f + Mathf.Sin(time * 10 + nodeIndex * 1) * 0.01f + Mathf.Sin(time * 5 - nodeIndex * 0.5f) * 0.03f;
					nodeIndex++;
				}
			}
			this._meshFilter.mesh.vertices = vertices;
			
			colliderDelta.x *= 1 - clampedDeltaTime;
			colliderDelta.y *= 1 - clampedDeltaTime;
		}
	}
	
	/// <summary>
	/// Updates the velocity of water nodes
	/// </summary>
	public void UpdateVelocity(Transform other, float colliderRadius, Vector3 magnitude)
	{
		if (other == null)
		{
			return;
		}
		
		float delta = Time.deltaTime;
		
		// Both values scale the push by frame time and intensity; x is clamped to 0..20, so
		// leftward motion adds nothing, while y is left unclamped.
		float x = magnitude.x * delta * intensity * 500;
		float y = magnitude.y * delta * intensity * 900;
		float sign = Mathf.Sign(magnitude.y);
		
		x = Mathf.Clamp(x, 0, 20);
		
		// Only a stronger push raises colliderDelta, so repeated calls within a frame do not
		// stack.
		if (x > colliderDelta.x) colliderDelta.x = x;
		if (y > colliderDelta.y) colliderDelta.y = y;
		
		// This local width shadows the field and is the x component of the collider's length along
		// transform.right; with no rotation it equals the collider's size.x.
		Vector3 col_x = transform.right * _boxCollider.size.x;
		// This point lies half the collider's length along transform.right from its centre, so t
		// becomes 0 at the opposite edge and 0.5 at the centre.
		Vector3 left = transform.position + _boxCollider.center + col_x * 0.5f;
		float width = col_x.x;
		
		// Converts the radius into a fraction of the width; for example, 0.5 on a width of 10
		// gives 0.05.
		if (colliderRadius > 0) colliderRadius /= width;
		
		Vector3 ballPosition = other.position;
		
		Vector3 p = transform.position + Vector3.Project(ballPosition - transform.position, transform.right);
		
		// Get the distance
		float dist = Vector3.Distance(left, p);
		float t = 0;
		if (dist != 0)
		{
			// t is now a value between 0 and 1 denoting the pos of p on the plane
			t = Mathf.Clamp01(1.0f - dist / width);
		}
		
		float min = Mathf.Clamp01(t - colliderRadius);
		float max = Mathf.Clamp01(t + colliderRadius);
		
		float v = 0;
		float t2 = 0;
		float diff = max - min;
		// Node i sits at v = i / hSegments, and nodes inside [min, max] get the push scaled by a
		// ramp from 0 at min to 1 at max. For example, with t = 0.5, a radius of 0.05 and
		// hSegments 20, nodes 9, 10 and 11 get factors of about 0, 0.5 and 1.
		for (int i = 0; i < hSegments; i++)
		{
			if (i > 0)
			{
				v = (float)i / (float)hSegments;
			}
			if (v >= min && v <= max)
			{
				t2 = Mathf.Clamp01((v - min)/diff);
				// The sign of the vertical motion applies to both parts, so moving upward raises
				// the nodes and moving downward lowers them.
				currentNodeState[i] += (colliderDelta.x * sign + colliderDelta.y * sign) * t2;
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
		if (mainCamera == null) 
		{
			mainCamera = CameraManager.GetCamera (CameraManager.CameraType.main);
		}
		if (_transform == null) _transform = transform;

		if (!Application.isPlaying) return;

		// Unlike Update, this uses only the z distance to the camera, so the gizmo markers can
		// differ slightly from the range Update simulates.
		float distCamPlusNear = Mathf.Abs(mainCamera.transform.position.z - _transform.position.z);

		Vector3 vec1 = _transform.InverseTransformPoint(mainCamera.ViewportToWorldPoint( new Vector3(0.0f, 1.0f, distCamPlusNear)));
		Vector3 vec2 = _transform.InverseTransformPoint(mainCamera.ViewportToWorldPoint( new Vector3(1.0f, 0.0f, distCamPlusNear)));
		
		float hWidth = width * 0.5f;
		
		int lenght = hSegments+1;
		int start = 0;
		int end = lenght;
		if(vec1.x > -hWidth) start = Mathf.RoundToInt(Mathf.InverseLerp(-hWidth, hWidth, vec1.x - camOffsetX) * lenght) ;
		if(vec2.x < hWidth) end = Mathf.RoundToInt(Mathf.InverseLerp(-hWidth, hWidth, vec2.x + camOffsetX) * lenght) ;
		
		// Draws the start and end of the simulated range as spheres spaced width / (hSegments + 1)
		// apart along local x.
		float distance = width / lenght;
		Gizmos.DrawWireSphere(_transform.position+new Vector3(start * distance-hWidth, 0, 0), 0.1f);
		Gizmos.DrawWireSphere(_transform.position+new Vector3(end * distance-hWidth, 0, 0), 0.1f);
	}
}
