/*
 * Pairs a receiver with the bounds it was added under; its cell is set by GridCell.Add.
 */
using UnityEngine;

public class GridNode {

	internal GridCell _cell;

	public Bounds bounds;
	public CentralDispatchReceiver reference;

	public GridNode(CentralDispatchReceiver reference,
	                Bounds bounds){
		this.reference = reference;
		this.bounds = bounds;
	}

	public GridCell cell{
		get{
			return this._cell;
		}
	}

}
