/*
 * A swarm of flies drawn as one mesh (a quad each). Living flies buzz between random points within
 * radius of the swarm, or of the hero while he is within flockDistance (isFlocking). A tap near a
 * fly kills it: it drops to the water level (waterLevel below the swarm) and floats there.
 * KillSwarm eats the flies of a filter inside a bounds, DetectSwarm finds the nearest one.
 */
using UnityEngine;

public class InteractiveMeshSwarmControl : MonoBehaviour
{
	public enum SwarmFilter { ALIVE, DEAD, IN_WATER }

	public int count = 20;
	public float radius = 1f;
	public float speed = 1f;
	public float flockDistance = 2f;
	public float tapRadius = 40f;
	public float fallSpeed = 2f;
	public float waterLevel = 2f;
	public float flySize = 0.03f;
	public bool isFlocking;

	/// <summary>
	/// A tap moves a fly from alive to dead, and reaching the water moves it to inWater. KillSwarm
	/// with eat can set eaten from whatever state the filter matched, and eaten flies are left out
	/// of the mesh.
	/// </summary>
	private enum State { alive, dead, inWater, eaten }

	private Vector3[] positions;
	private Vector3[] targets;
	private State[] states;
	private MeshFilter meshFilter;

	void Awake()
	{
		positions = new Vector3[count];
		targets = new Vector3[count];
		states = new State[count];
		for (int i = 0; i < count; i++) {
			positions[i] = targets[i] = randomPoint(transform.position);
		}
		meshFilter = GetComponent<MeshFilter>();
		// The handler is on a static event, so it is removed again in OnDestroy.
		FingerGestures.OnFingerDown += onFingerDown;
	}

	void OnDestroy()
	{
		FingerGestures.OnFingerDown -= onFingerDown;
	}

	Vector3 randomPoint(Vector3 center)
	{
		Vector2 r = Random.insideUnitCircle * radius;
		// z comes from the swarm's own position, so flies stay in its plane even while circling
		// the hero.
		return new Vector3(center.x + r.x, center.y + r.y, transform.position.z);
	}

	bool matches(int i, SwarmFilter filter)
	{
		switch (filter) {
			case SwarmFilter.ALIVE: return states[i] == State.alive;
			// DEAD also covers flies already floating; IN_WATER covers only those.
			case SwarmFilter.DEAD: return states[i] == State.dead || states[i] == State.inWater;
			default: return states[i] == State.inWater;
		}
	}

	bool inside(Bounds bounds, Vector3 p)
	{
		// z is moved to the centre of the bounds, so only x and y decide containment.
		p.z = bounds.center.z;
		return bounds.Contains(p);
	}

	public int KillSwarm(Bounds bounds, bool eat, SwarmFilter filter)
	{
		// The count includes matching flies even when eat is false, so the call can be used only
		// to count.
		int killed = 0;
		for (int i = 0; i < count; i++) {
			if (!matches(i, filter) || !inside(bounds, positions[i])) continue;
			killed++;
			if (eat) {
				states[i] = State.eaten;
			}
		}
		return killed;
	}

	public bool DetectSwarm(Bounds bounds, Vector3 from, out Vector3 foundPosition, SwarmFilter filter)
	{
		foundPosition = Vector3.zero;
		// Squared distances keep the order without a square root. When nothing matches, the result
		// is false and foundPosition stays zero.
		float best = float.MaxValue;
		for (int i = 0; i < count; i++) {
			if (!matches(i, filter) || !inside(bounds, positions[i])) continue;
			float d = (positions[i] - from).sqrMagnitude;
			if (d < best) {
				best = d;
				foundPosition = positions[i];
			}
		}
		return best < float.MaxValue;
	}

	void onFingerDown(int finger, Vector2 coords)
	{
		Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
		if (cam == null) return;
		for (int i = 0; i < count; i++) {
			if (states[i] != State.alive) continue;
			Vector3 s = cam.WorldToScreenPoint(positions[i]);
			// tapRadius is in pixels because the test is in screen space. A single tap kills every
			// living fly within it.
			if ((new Vector2(s.x, s.y) - coords).magnitude <= tapRadius) {
				states[i] = State.dead;
				AnalyticsManager.AddFliesKilled();
			}
		}
	}

	void Update()
	{
		GameObject hero = CheckPointManager.player;
		bool anyAlive = false;
		for (int i = 0; i < count; i++) {
			anyAlive |= states[i] == State.alive;
		}
		// With no living fly left, the swarm stops following the hero.
		isFlocking = anyAlive && hero != null && Vector3.Distance(hero.transform.position, transform.position) <= flockDistance;
		Vector3 center = isFlocking ? hero.transform.position : transform.position;
		// With the swarm at y 5 and waterLevel 2, falling flies stop at y 3.
		float waterY = transform.position.y - waterLevel;

		for (int i = 0; i < count; i++) {
			if (states[i] == State.alive) {
				positions[i] = Vector3.MoveTowards(positions[i], targets[i], speed * Time.deltaTime);
				// Exact equality works because MoveTowards returns the target itself once it is
				// within one step.
				if (positions[i] == targets[i]) {
					targets[i] = randomPoint(center);
				}
			} else if (states[i] == State.dead) {
				positions[i].y -= fallSpeed * Time.deltaTime;
				if (positions[i].y <= waterY) {
					positions[i].y = waterY;
					states[i] = State.inWater;
				}
			}
		}
		if (meshFilter != null) {
			updateMesh();
		}
	}

	void updateMesh()
	{
		// Sized for every fly, then trimmed to the n drawn. With count 20 and 3 eaten, that leaves
		// 68 vertices and 102 indices.
		Vector3[] v = new Vector3[count * 4];
		int[] t = new int[count * 6];
		int n = 0;
		for (int i = 0; i < count; i++) {
			if (states[i] == State.eaten) continue;
			// The mesh is in object space, so world positions are turned into local ones.
			Vector3 p = transform.InverseTransformPoint(positions[i]);
			v[n * 4] = p + new Vector3(-flySize, -flySize, 0);
			v[n * 4 + 1] = p + new Vector3(-flySize, flySize, 0);
			v[n * 4 + 2] = p + new Vector3(flySize, flySize, 0);
			v[n * 4 + 3] = p + new Vector3(flySize, -flySize, 0);
			int[] quad = { 0, 1, 2, 0, 2, 3 };
			for (int k = 0; k < 6; k++) {
				t[n * 6 + k] = n * 4 + quad[k];
			}
			n++;
		}
		System.Array.Resize(ref v, n * 4);
		System.Array.Resize(ref t, n * 6);
		Mesh mesh = meshFilter.mesh;
		mesh.Clear();
		mesh.vertices = v;
		mesh.triangles = t;
	}
}
