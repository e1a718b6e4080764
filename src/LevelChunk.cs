/*
 * Loads and unloads one section of the level around the player. Awake builds a child trigger box
 * sized from triggerRadius, and that trigger calls back here. LoadChunk is a coroutine that adds
 * the scene named by sceneName (once at a time) and holds its LevelChunkPrefab root; LoadChunk2
 * instead instantiates the prefab as a child. isLoaded checks only loadedChunk, which LoadChunk2
 * and setLoadedChunk fill and UnloadChunk destroys.
 */
using UnityEngine;
using System.Collections;

public class LevelChunk : MonoBehaviour {
	public LevelChunkPrefab prefab;
	public string sceneName;
	
	protected AsyncOperation loadStatus;
	
	protected LevelChunkTrigger trigger;
	protected GameObject loadedChunk;
	
	public Vector2 triggerRadius = new Vector2(4,3);
	
	void Awake(){
		instantiateTrigger();
	}
	
	public void setLoadedChunk(GameObject lc){
		loadedChunk = lc;
	}
	
	private void instantiateTrigger(){
			GameObject box = new GameObject("chunk_trigger");
			trigger = (LevelChunkTrigger)box.AddComponent("LevelChunkTrigger");
			trigger.chunk = this;
			
			BoxCollider bc = (BoxCollider)box.AddComponent("BoxCollider");
			bc.isTrigger = true;
			// Each side is twice the radius: the default (4,3) gives an 8 by 6 box, 1 deep.
			bc.size = new Vector3(triggerRadius.x*2,triggerRadius.y*2,1);
	
			box.transform.parent = this.gameObject.transform;
			box.transform.position = transform.position;
	}
	
	public void doInsideCheck(){
		if(trigger==null){
			instantiateTrigger();
		}
		trigger.doInsideCheck=true;
	}
	
	public void LoadChunk2(){
		if(!isLoaded()){
			Debug.Log("chunk loading: "+name);
			loadedChunk = (GameObject)Instantiate(prefab.gameObject, transform.position, Quaternion.identity);
			loadedChunk.transform.parent = transform;
			
			Debug.Log("Loading complete: "+name);
		}
	}
	
	
	
	public IEnumerator LoadChunk(){
		if(!isLoaded() && loadStatus==null){
			Debug.Log("chunk loading: "+name);
			Object[] before = FindObjectsOfType(typeof(LevelChunkPrefab));
			loadStatus = Application.LoadLevelAdditiveAsync(sceneName);
			yield return loadStatus;
			loadStatus = null;
			// The loaded scene's root is the chunk prefab it added, the new one nearest to this chunk.
			float nearest = Mathf.Infinity;
			foreach(LevelChunkPrefab root in FindObjectsOfType(typeof(LevelChunkPrefab))){
				float d = (root.transform.position - transform.position).sqrMagnitude;
				if(System.Array.IndexOf(before, root) < 0 && d < nearest){
					nearest = d;
					setLoadedChunk(root.gameObject);
				}
			}
			Debug.Log("Loading complete: "+name);
		}
	}
	
	public void update(){
		if(loadStatus.isDone)
			loadStatus=null;
	}
	
	public void OnGUI(){
	// The label shows only while an additive load is tracked.
	if(loadStatus!=null){
			Rect textArea = new Rect(10,10,100,40);
			
			GUI.Label(textArea, "loading: "+loadStatus.progress);
		}
	}
	
	public bool isLoaded(){
		return loadedChunk!=null;
	}
	
	public void UnloadChunk(){
		if(isLoaded()){
			Debug.Log("chunk destroying: "+name);
			Destroy(loadedChunk);
		}
	}
	
	public void UnloadChunkEditor(){
		// DestroyImmediate is needed because Destroy cannot be used in the editor outside play
		// mode.
		DestroyImmediate(loadedChunk,false);
			
	}
	
	public void makePrefab(){
	

	}
}
