/*
 * Holds the nodes stored in one grid cell at fixed coordinates. Add refuses a node when that
 * instance, or another node with the same receiver, is already present. Each Remove overload takes
 * out only the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridCell {

	public GridCoords coords;
	public List<GridNode> nodes;

	public GridCell(GridCoords coords,
	                List<GridNode> nodes){
		this.coords = coords;
		this.nodes = nodes;
	}

	/// <summary>
	/// Sets the node's cell to this one, then appends the node unless it or its receiver is already
	/// listed; a null list is replaced with a new one.
	/// </summary>
	public void Add(GridNode node){
		node._cell = this;
		if(this.nodes == null){
			this.nodes = new List<GridNode>();
		}
		else{
			int count = this.nodes.Count;
			for (int i = 0; i < count; i++) {
				if(this.nodes[i] == node){
					return;
				}
				else if(this.nodes[i].reference == node.reference){
					return;
				}
			}
		} // ENDIF
		this.nodes.Add(node);
	}

	public void Remove(GridNode node){
		if(this.nodes == null || node == null){
			return;
		}

		int count = this.nodes.Count;
		for (int i = 0; i < count; i++) {
			if(this.nodes[i] == node){
				this.nodes.RemoveAt(i);
				return;
			}
		}
	}

	public void Remove(CentralDispatchReceiver reference){
		if(this.nodes == null || reference == null){
			return;
		}

		int count = this.nodes.Count;
		for (int i = 0; i < count; i++) {
			if(this.nodes[i] == null){
				continue;
			} // ENDIF
			if(this.nodes[i].reference == reference){
				this.nodes.RemoveAt(i);
				return;
			} // ENDIF
		}
	}

	/// <summary>
	/// Leaves nodes null afterwards, which Grid treats like an empty cell.
	/// </summary>
	public void Clear(){
		if(this.nodes == null){
			return;
		}

		this.nodes.Clear();
		this.nodes = null;
	}

}
