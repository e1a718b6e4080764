/*
 * Runs one level. At start it spawns random traffic across the lanes, and each frame it keeps the
 * camera 50 units ahead of the player. Arrow keys, the on-screen button colliders and vertical
 * swipes that begin near the player all go through switchLanes, which clamps the lane index and
 * hands the lane to the player. Once the player passes the finish point's x, input is ignored and
 * the player is sent to lane 2.
 */
using UnityEngine;

public class RoadLevel : MonoBehaviour {
	
	public RoadVehiclePlayer player;
	
	public Camera cam;
	
	public RoadLane[] lanes;
	
	public Collider buttonUP, buttonDOWN;
	
	public GameObject finishPoint;
	protected Vector2 fingerDownStart;
	
	protected int currentLane;
	protected bool crashed;
	
	/// <summary>
	/// Holds the id of the finger tracked for a swipe, or -1 when none; only one finger is followed
	/// at a time.
	/// </summary>
	protected int fingerDown = -1;
	protected bool finished;
	
	public static float CAR_STEP = 100;
	
	void Awake() {
		FingerGestures.OnFingerDown += this.onFingerDown;
		FingerGestures.OnFingerUp += this.onFingerUp;
		FingerGestures.OnFingerMove += this.onFingerMove;
	}
	
	void OnDestroy() {
		FingerGestures.OnFingerDown -= this.onFingerDown;
		FingerGestures.OnFingerUp -= this.onFingerUp;
		FingerGestures.OnFingerMove -= this.onFingerMove;
	}
	
	// Use this for initialization
	void Start () {
		spawnCars();
		
		player.setLane(lanes[currentLane]);
	}
	
	// Update is called once per frame
	void Update () {
		if (player != null) {
			cam.transform.position = new Vector3(player.transform.position.x+50, cam.transform.position.y, cam.transform.position.z);
			
			if (!finished) {
				if (finishPoint.transform.position.x < player.transform.position.x) {
					finished = true;
					// Requires at least three lanes.
					player.setLane(lanes[2]);
				}
			}
		}
		
		if (!finished) {
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				switchLanes(-1);
			} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
				switchLanes(1);
			}
		}
	}
	
	protected void spawnCars() {
		// shortest lane
		float shortest = Mathf.Infinity;
		foreach (RoadLane lane in lanes) {
			if (lane.getPathLength() < shortest) shortest = lane.getPathLength();
		}
		
		// simple statis for spawning road cars
		float dist = 100; // distance to start from
		float distToEnd = 1700; // distance to not spawn cars beyond this
		
		int lastCarType = -1;
		int lastLaneIndex = -1;
		int lastLaneHits = -1;
		
		// Stops 1700 units short of the shortest lane, so that no car is placed near the end of
		// any lane.
		while (dist < shortest-distToEnd) {
			// random car type from templates
			int carType = Random.Range(1,8);
			
			// no same type twice in a row
			if (carType == lastCarType) {
				// A shift of 1 to 6 within the range 1..7 always lands on another type. For
				// example, type 3 with a roll of 5 becomes (3+5-1)%7+1 = 1.
				carType = (carType + Random.Range(1,7) - 1)%7 + 1;
			}
			
			// random lane
			int laneIndex = Random.Range(0,lanes.Length);
			if (laneIndex == lastLaneIndex) {
				lastLaneHits++;
			} else {
				lastLaneHits = 0;
			}
			
			// A third consecutive pick of the same lane is moved to a different lane, so no lane
			// gets more than two cars in a row.
			if (lastLaneHits > 1) {
				laneIndex = (laneIndex + Random.Range(1,lanes.Length))%lanes.Length;
				lastLaneHits = 0;
			}
			
				RoadLane lane = lanes[laneIndex];
				
				// One running distance is shared by all lanes. For example, dist 100 becomes 200,
				// a car of scale 40 is placed there, and the next car starts from 240.
				dist += CAR_STEP;
				dist += lane.spawnCarAt(dist, carType);
			
				lastCarType = carType;
				lastLaneIndex = laneIndex;
		}
	}
	
	protected void onFingerDown(int finger, Vector2 coords) {
		if (fingerDown!=-1 || player==null || finished) return; // dont' grab more fingers
		
		float radius = 90;
		
		Vector3 playerPos = Camera.main.WorldToScreenPoint(player.transform.position);
		// Touches within 90 pixels of the player's screen position start a swipe; other touches
		// are tested against the lane buttons.
		if ( Mathf.Sqrt(Mathf.Pow(coords.x-playerPos.x,2)+Mathf.Pow(coords.y-playerPos.y,2)) < radius) {
			fingerDown = finger;
			fingerDownStart = coords;
			
			Debug.Log("finger DOWN at "+coords.y);
		} else {
			// someone just press the button on the screen
			RaycastHit hit;
			if (raycast(coords, out hit)) {
				if (hit.collider == buttonUP) {
					switchLanes(-1);
				} else if (hit.collider == buttonDOWN) {
					switchLanes(1);
				}
			}
		}
	}
	
	protected void onFingerUp(int finger, Vector2 coords, float time) {
		if (finger != fingerDown) return; // don't care about this finger
		
		fingerDown = -1;
		Debug.Log("finger UP at "+coords.y);
	}
	
	void OnGUI() {
		if (GUI.Button(new Rect(Screen.width - 100, 20, 80, 40), "RESTART")) {
			restart();
		}
	}
	
	private void restart() {
		Application.LoadLevel("sanitka");
	}
	
	protected void onFingerMove(int finger, Vector2 coords) {
		if (finger != fingerDown) return; // don't care about this finger
		
		Debug.Log("finger MOVED to "+coords.y);
		
		// detect lane shift
		
		float tresh = 30;
		
		// Screen y grows upward, so dragging down more than 30 pixels moves one lane down (+1).
		// Releasing the finger afterwards means one swipe changes only one lane.
		if (Mathf.Abs(coords.y-fingerDownStart.y)>tresh) {
			switchLanes(coords.y<fingerDownStart.y ? 1 : -1);
			
			fingerDown = -1;
		}
	}
	
	protected void switchLanes(int direction) {
		Debug.Log("switch lane by "+direction);
		currentLane += direction;
		// The clamp keeps repeated presses at the outermost lane inside the array.
		currentLane = Mathf.Clamp(currentLane, 0, lanes.Length-1);
		Debug.Log("switched to lane "+currentLane);
		
		player.setLane(lanes[currentLane]);
	}
	
	protected bool raycast(Vector2 coords, out RaycastHit hit) {
		Ray ray = Camera.mainCamera.ScreenPointToRay(coords);
		return Physics.Raycast(ray, out hit, Mathf.Infinity, -4101);
	}
	
	protected void killOffscreenCars(Camera cam) {
		foreach (RoadLane lane in lanes) {
			lane.killOffscreenCars(cam);
		}
	}
}
