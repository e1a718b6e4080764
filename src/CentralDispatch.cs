/*
 * Spatial update dispatcher. Receivers are kept in a Grid over the level box; each frame the cells
 * and then the receivers' own bounds are tested against the main camera's frustum. Receivers coming
 * into view get Enable, leaving it Disable, and only visible ones get Update, LateUpdate and
 * FixedUpdate. Add works from any Awake: the first call finds or creates the dispatcher.
 */
using UnityEngine;
using System.Collections.Generic;

public class CentralDispatch : MonoBehaviour {

	public static CentralDispatch Instance;

	public Bounds levelBounds = new Bounds(Vector3.zero, new Vector3(4000f, 4000f, 1000f));
	public int cellsX = 40;
	public int cellsY = 40;
	public int cellsZ = 1;

	/// <summary>
	/// The grid is built on the first Register, from levelBounds and the cell counts as they are at
	/// that moment; changing them later has no effect.
	/// </summary>
	private Grid grid;
	private List<CentralDispatchReceiver> receivers = new List<CentralDispatchReceiver>();
	private List<CentralDispatchReceiver> visible = new List<CentralDispatchReceiver>();

	public static CentralDispatchReceiver Add(CentralDispatchReceiver receiver){
		if(Instance == null){
			// Add can run in another object's Awake before this one's Awake, so it first looks for
			// a dispatcher already in the scene and creates one only when none exists.
			Instance = (CentralDispatch)FindObjectOfType(typeof(CentralDispatch));
			if(Instance == null){
				Instance = new GameObject("CentralDispatch").AddComponent<CentralDispatch>();
			}
		}
		Instance.Register(receiver);
		return receiver;
	}

	void Awake(){
		if(Instance == null){
			Instance = this;
		}
	}

	void OnDestroy(){
		if(Instance == this){
			Instance = null;
		}
		if(grid != null){
			grid.Clear();
		}
	}

	private void Register(CentralDispatchReceiver receiver){
		if(grid == null){
			grid = new Grid(cellsX, cellsY, cellsZ, levelBounds);
		}
		// Setting dispatch lets the receiver's bounds setter move it through Move, and is how a
		// receiver that has been removed is told apart later.
		receiver.dispatch = this;
		grid.Add(receiver, receiver.bounds);
		receivers.Add(receiver);
	}

	internal void Move(CentralDispatchReceiver receiver, Bounds from, Bounds to){
		grid.Move(receiver, from, to);
	}

	internal void Remove(CentralDispatchReceiver receiver){
		grid.Remove(receiver);
		receivers.Remove(receiver);
		visible.Remove(receiver);
	}

	void Update(){
		Plane[] planes = CameraManager.GetFrustumPlanes();
		HashSet<CentralDispatchReceiver> seen = new HashSet<CentralDispatchReceiver>();
		// Candidates come from the cells that pass the frustum test; the HashSet keeps each
		// receiver only once, even when it lies across several cells.
		List<GridNode> nodes = grid != null ? grid.GetVisibleNodes(planes) : null;
		if(nodes != null){
			foreach(GridNode node in nodes){
				if(GeometryUtility.TestPlanesAABB(planes, node.reference.bounds)){
					seen.Add(node.reference);
				}
			}
		}

		// The loops run over copies because Remove changes the lists; a receiver whose owner was
		// destroyed is dropped here, with no Disable raised.
		foreach(CentralDispatchReceiver receiver in receivers.ToArray()){
			if(receiver.owner == null){
				Remove(receiver);
				receiver.dispatch = null;
			}
			else if(receiver.visible && !seen.Contains(receiver)){
				receiver.visible = false;
				visible.Remove(receiver);
				receiver.RaiseDisable();
			}
		}
		// Enables come after every Disable of the frame; the dispatch check skips receivers
		// removed in the pass above.
		foreach(CentralDispatchReceiver receiver in receivers.ToArray()){
			if(!receiver.visible && receiver.dispatch == this && seen.Contains(receiver)){
				receiver.visible = true;
				visible.Add(receiver);
				receiver.RaiseEnable();
			}
		}
		// Handlers may destroy receivers, so visibility and the owner are checked again for each
		// one before it is raised.
		foreach(CentralDispatchReceiver receiver in visible.ToArray()){
			if(receiver.visible && receiver.owner != null){
				receiver.RaiseUpdate();
			}
		}
	}

	void LateUpdate(){
		foreach(CentralDispatchReceiver receiver in visible.ToArray()){
			if(receiver.visible && receiver.owner != null){
				receiver.RaiseLateUpdate();
			}
		}
	}

	void FixedUpdate(){
		foreach(CentralDispatchReceiver receiver in visible.ToArray()){
			if(receiver.visible && receiver.owner != null){
				receiver.RaiseFixedUpdate();
			}
		}
	}

}
