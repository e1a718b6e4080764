/*
 * Looks up the Player-tagged object at Start and keeps its MimpiMotor in motor; Update does
 * nothing.
 */
using UnityEngine;

public class DebugSettings : MonoBehaviour {
	public MimpiMotor motor = null;
	

	// Use this for initialization
	void Start () 
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		motor = player.GetComponent<MimpiMotor>();
		
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
