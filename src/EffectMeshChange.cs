/*
 * Swaps the MeshFilter's mesh through the meshes array, one step per start with wrap-around. Awake
 * applies the configured index and records it for setTo0. Reset only raises events and keeps the
 * current mesh.
 */
using UnityEngine;

public class EffectMeshChange : EffectBase {
	
	public Mesh[] meshes;
	public int curIndex;
	protected int curIndexStart;
	
	public MeshFilter filter;
	
	
	public int getCurrentIndex(){
		return curIndex;
	}//getCurrentIndex ()
	
	void  Awake (){
		if(filter == null){
			filter = GetComponent<MeshFilter>();
		}
		
		switchEffect();
		curIndexStart = curIndex;
		
	}//Awake ()
	
	
	
	public override void  effectStart (){
		callOnEffectStarted();
		Debug.Log("switchuji mesh");
		cycleIndex();
		callOnEffectFinished();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		Debug.Log("resetuji mesh");
		callOnEffectRestarted();
	}
	
	public void  setTo0 (){
		curIndex = curIndexStart;
		
		switchEffect();
	}//setTo0 ()
	
	public void  cycleIndex (){
		curIndex ++;
		if(curIndex >= meshes.Length){
			curIndex = 0;
		}//if
		
		switchEffect();
	}//cycleIndex ()
	
	/// <summary>
	/// Out-of-range values are clamped rather than wrapped. E.g. with three meshes, -1 gives 0 and
	/// 7 gives 2.
	/// </summary>
	public void  switchIndex (int value){
		curIndex = Mathf.Clamp(value, 0, meshes.Length - 1);
		
		switchEffect();
	}//switchIndex ();
	
	protected void  switchEffect (){
		filter.mesh = meshes[curIndex];
	}

}//class
