/*
 * Each frame asks the swarms in order whether IN_WATER members lie in its collider's bounds,
 * stopping at the first hit. A hit latches gotFood and the position, and the latch clears once
 * detectionResetDelay passes without a new hit. seeFood reports only the raw result.
 */
using UnityEngine;

public class FishFoodDetector : MonoBehaviour {

    public InteractiveMeshSwarmControl[] swarmDetect;

	
	public bool detectedFood = false;
	public float detectionResetDelay = 0.1f;
	
	
	protected float lastFoodDetection = 0f;
	protected Vector3 foodPosition;
	
	private Collider _collider;
	
	private bool _detectedFood;
	private Vector3 _foodPosition;
	
	private Transform _transform;
	
	public bool gotFood() { return detectedFood; }
	public bool seeFood() { return _detectedFood; }
	public Vector3 getFoodPosition() { return foodPosition; }
	
	
	private void Awake()
	{
		_collider = GetComponent<Collider>();
		_transform = transform;
		detectedFood = false;
	}
	
	private void Update()
	{
        for (int i = 0; i < swarmDetect.Length; i++)
        {
            if (swarmDetect[i] == null) continue;

            _detectedFood = swarmDetect[i].DetectSwarm(_collider.bounds, _transform.position, out _foodPosition, InteractiveMeshSwarmControl.SwarmFilter.IN_WATER);
            if (_detectedFood) break;
        }
            if (_detectedFood)
            {
				lastFoodDetection = Time.time;
                detectedFood = _detectedFood;
                foodPosition = _foodPosition;
			}
            
		
		// For example, with delay 0.1 and the last hit at time 5.0, gotFood stays true on frames
		// before 5.1 and clears on the first frame at or after it.
		if (detectedFood && Time.time >= lastFoodDetection + detectionResetDelay)
		{
			detectedFood = false;
		}
		
	}
	
	public void reset()
	{
		lastFoodDetection = 0f;
        _detectedFood = detectedFood = false;
		
	}
}
