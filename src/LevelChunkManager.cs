/*
 * At Awake, flags every listed chunk to load if the player already stands inside its trigger,
 * which covers the start position.
 */
using UnityEngine;

public class LevelChunkManager : MonoBehaviour {
	public LevelChunk[] chunks;
	
	//for triggers
	public float triggerRadius = 3f;
	protected CheckPointManager checkMan;
	
	void Awake(){
		checkMan = GetComponent<CheckPointManager>();
		
		//set that player is inside all triggers at atart
		doInsideCheck();
	}
	
	public void doInsideCheck(){
		for(int i=0; i<chunks.Length; i++){
			chunks[i].doInsideCheck();
		}
	}
	
}
