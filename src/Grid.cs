/*
 * Divides an axis-aligned box into a uniform 3D array of cells and files each receiver, with its
 * bounds, into every cell those bounds overlap. GetMinMax turns world bounds into an inclusive
 * range of cell indices. Add, the bounds-based Remove overloads and GetNodes walk that range,
 * while the other Remove overloads and Clear scan the whole array. Cells are created on first Add
 * and set back to null once their list empties, so a null cell means an empty one. Each overlapped
 * cell holds its own GridNode for the receiver, so a query spanning several cells can return that
 * receiver more than once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid {

	public delegate void GridCoordsDelegate(GridCoords coords);

	/// <summary>
	/// Prefix for this class's log messages.
	/// </summary>
	private const string GRID = "Grid / ";

	/// <summary>
	/// Cell counts per axis; the constructor clamps each to at least 1.
	/// </summary>
	private int cellsX;
	private int cellsY;
	private int cellsZ;
	/// <summary>
	/// World-space box the cells divide; positions outside it map to the edge cells.
	/// </summary>
	private Bounds gridBounds;
	private Vector3 cellSize;
	/// <summary>
	/// Half of cellSize, added to a cell's min corner to get its center in GetVisibleNodes.
	/// </summary>
	private Vector3 cellHalfSize;

	/// <summary>
	/// Set only by GetVisibleNodes, which resets this and totalOccupiedCells to zero on each call;
	/// counts the occupied cells whose box meets the frustum.
	/// </summary>
	private int _totalVisibleCells;
	public int totalVisibleCells{
		get{
			return this._totalVisibleCells;
		}
	}

	private int _totalOccupiedCells;
	public int totalOccupiedCells{
		get{
			return this._totalOccupiedCells;
		}
	}

	/// <summary>
	/// 3d array of grid cells
	/// </summary>
	private GridCell[,,] cells;

	/// <summary>
	/// Clamping each count to at least 1 keeps the cell-size divisions and the array dimensions
	/// valid for zero or negative input. For example, a bounds size of 10 on x with 5 cells gives a
	/// cell width of 2 and a half width of 1.
	/// </summary>
	public Grid(int cellsX,
	            int cellsY,
	            int cellsZ,
	            Bounds gridBounds){
		this.cellsX = Mathf.Clamp(cellsX, 1, int.MaxValue);
		this.cellsY = Mathf.Clamp(cellsY, 1, int.MaxValue);
		this.cellsZ = Mathf.Clamp(cellsZ, 1, int.MaxValue);
		
		this.gridBounds = gridBounds;

		this.cellSize = new Vector3(gridBounds.size.x / this.cellsX,
		                            gridBounds.size.y / this.cellsY,
		                            gridBounds.size.z / this.cellsZ);
		this.cellHalfSize = this.cellSize * 0.5f;
		this.cells = new GridCell[this.cellsX, this.cellsY, this.cellsZ];
	}

	/// <summary>
	/// Bounds that miss the grid box only log a warning and are still stored, because GetMinMax
	/// clamps them to the nearest edge cells. Each covered cell gets a new GridNode, and
	/// GridCell.Add skips it if that cell already holds the same receiver, so adding twice does not
	/// duplicate entries. Returns the receiver, or null when it is null.
	/// </summary>
	public CentralDispatchReceiver Add(CentralDispatchReceiver reference,
	                     			   Bounds bounds){
		if(reference == null){
			return null;
		}
		
		if(!this.gridBounds.Intersects(bounds)){
			Debug.LogWarning(GRID + "node is out of bounds!");
		}
		
		GridMinMax gridMinMax = this.GetMinMax(bounds);
		for (int x = gridMinMax.minX; x <= gridMinMax.maxX; x++) {
			for (int y = gridMinMax.minY; y <= gridMinMax.maxY; y++) {
				for (int z = gridMinMax.minZ; z <= gridMinMax.maxZ; z++) {
					if(this.cells[x, y, z] == null){
						this.cells[x, y, z] = new GridCell(new GridCoords(x, y, z),
						                                   new List<GridNode>());
					} // ENDIF
					this.cells[x, y, z].Add(new GridNode(reference,
					                                     bounds));
				}
			}
		}

		return reference;
	}

	/// <summary>
	/// When fromBounds and toBounds map to cell ranges that compare equal, nothing changes.
	/// Otherwise the receiver is removed from the old range and added over the new one. fromBounds
	/// is expected to cover the cells the receiver was added to, since only that range is cleared.
	/// </summary>
	public CentralDispatchReceiver Move(CentralDispatchReceiver reference,
	                                    Bounds fromBounds,
	                                    Bounds toBounds){
		if(reference == null){
			return null;
		}

		GridMinMax fromGridMinMax = this.GetMinMax(fromBounds);
		GridMinMax toGridMinMax = this.GetMinMax(toBounds);
		if(fromGridMinMax == toGridMinMax){
			return reference;
		}

		this.Remove(reference, fromBounds);
		this.Add(reference, toBounds);

		return reference;
	}

	/// <summary>
	/// Scans every cell, removing the receiver's node and nulling any cell left empty. Use it when
	/// the receiver's previous bounds are not known.
	/// </summary>
	public CentralDispatchReceiver Remove(CentralDispatchReceiver reference){
		for (int x = 0; x < this.cellsX; x++) {
			for (int y = 0; y < this.cellsY; y++) {
				for (int z = 0; z < this.cellsZ; z++) {
					if(this.cells[x, y, z] == null){
						continue;
					} // ENDIF
					this.cells[x, y, z].Remove(reference);

					// Emptied or list-less cells are nulled so that later scans skip them and the
					// queries treat them as vacant.
					if(this.cells[x, y, z].nodes == null){
						this.cells[x, y, z] = null;
					}
					else if(this.cells[x, y, z].nodes.Count == 0){
						this.cells[x, y, z].nodes = null;
						this.cells[x, y, z] = null;
					} // ENDIF
				}
			}
		}

		return reference;
	}

	/// <summary>
	/// Applies the same cleanup as the full scan, limited to the cell range of bounds.
	/// </summary>
	public CentralDispatchReceiver Remove(CentralDispatchReceiver reference,
	                                      Bounds bounds){
		GridMinMax gridMinMax = this.GetMinMax(bounds);
		
		for (int x = gridMinMax.minX; x <= gridMinMax.maxX; x++) {
			for (int y = gridMinMax.minY; y <= gridMinMax.maxY; y++) {
				for (int z = gridMinMax.minZ; z <= gridMinMax.maxZ; z++) {
					if(this.cells[x, y, z] == null){
						continue;
					} // ENDIF
					this.cells[x, y, z].Remove(reference);

					if(this.cells[x, y, z].nodes == null){
						this.cells[x, y, z] = null;
					}
					else if(this.cells[x, y, z].nodes.Count == 0){
						this.cells[x, y, z].nodes = null;
						this.cells[x, y, z] = null;
					} // ENDIF
				}
			}
		}
		
		return reference;
	}

	public GridNode Remove(GridNode node){
		return this.Remove(node, false);
	}

	/// <summary>
	/// With all false, only the cells under node.bounds are searched; with all true, every cell is.
	/// Matching is by node instance, not by receiver.
	/// </summary>
	public GridNode Remove(GridNode node, bool all){
		if(node == null){
			return null;
		}

		if(!all){
			GridMinMax gridMinMax = GetMinMax(node.bounds);
			for (int x = gridMinMax.minX; x <= gridMinMax.maxX; x++) {
				for (int y = gridMinMax.minY; y <= gridMinMax.maxY; y++) {
					for (int z = gridMinMax.minZ; z <= gridMinMax.maxZ; z++) {
						if(this.cells[x, y, z] == null){
							continue;
						} // ENDIF
						this.cells[x, y, z].Remove(node);
						
						if(this.cells[x, y, z].nodes == null){
							this.cells[x, y, z] = null;
						}
						else if(this.cells[x, y, z].nodes.Count == 0){
							this.cells[x, y, z].nodes = null;
							this.cells[x, y, z] = null;
						} // ENDIF
					}
				}
			}
		}
		else{
			for (int x = 0; x < this.cellsX; x++) {
				for (int y = 0; y < this.cellsY; y++) {
					for (int z = 0; z < this.cellsZ; z++) {
						if(this.cells[x, y, z] == null){
							continue;
						} // ENDIF
						
						this.cells[x, y, z].Remove(node);
						
						if(this.cells[x, y, z].nodes == null){
							this.cells[x, y, z] = null;
						}
						else if(this.cells[x, y, z].nodes.Count == 0){
							this.cells[x, y, z].nodes = null;
							this.cells[x, y, z] = null;
						} // ENDIF
					}
				}
			}
		} // ENDIF

		return node;
	}

	/// <summary>
	/// Empties and drops every cell; the cell counts and bounds stay unchanged.
	/// </summary>
	public void Clear(){
		for (int x = 0; x < this.cellsX; x++) {
			for (int y = 0; y < this.cellsY; y++) {
				for (int z = 0; z < this.cellsZ; z++) {
					if(this.cells[x, y, z] == null){
						continue;
					} // ENDIF
					this.cells[x, y, z].Clear();
					this.cells[x, y, z] = null;
				}
			}
		}
	}

	/// <summary>
	/// Collects the nodes of every non-null cell in the range covered by bounds. Returns null, not
	/// an empty list, when no such cell exists, so callers must check for null.
	/// </summary>
	public List<GridNode> GetNodes(Bounds bounds){
		List<GridNode> nodes = new List<GridNode>();
		
		GridMinMax gridMinMax = this.GetMinMax(bounds);
		
		int x, y, z;
		bool foundNodes = false;
		for (x = gridMinMax.minX; x <= gridMinMax.maxX; x++) {
			for (y = gridMinMax.minY; y <= gridMinMax.maxY; y++) {
				for (z = gridMinMax.minZ; z <= gridMinMax.maxZ; z++) {
					if(this.cells[x, y, z] != null){
						foundNodes = true;
						nodes.AddRange(this.cells[x, y, z].nodes);
					} // ENDIF
				}
			}
		}
		
		if(!foundNodes){
			return null;
		} // ENDIF
		
		return nodes;
	}

	/// <summary>
	/// Indexes directly, so coords must lie within the cell counts. Returns null for an unoccupied
	/// cell.
	/// </summary>
	protected GridCell GetCell(GridCoords coords){
		return this.cells[coords.x, coords.y, coords.z];
	}

	/// <summary>
	/// Tests each occupied cell's box against the frustum planes with
	/// GeometryUtility.TestPlanesAABB and gathers the nodes of those that pass. Returns null when
	/// the planes are null or no occupied cell is visible.
	/// </summary>
	public List<GridNode> GetVisibleNodes(Plane[] frustumPlanes){

		this._totalVisibleCells = this._totalOccupiedCells = 0;
		
		if(frustumPlanes == null){
			return null;
		} // ENDIF
		
		List<GridNode> nodes = new List<GridNode>();
		
		bool foundNodes = false;
		
		Vector3 cellFloor;
		int x, y, z;
		float fX = Mathf.Clamp(this.cellsX, 1, int.MaxValue);
		float fY = Mathf.Clamp(this.cellsY, 1, int.MaxValue);
		float fZ = Mathf.Clamp(this.cellsZ, 1, int.MaxValue);
		// Get the cell bounds and bounds for our cell test
		Bounds cellBounds = new Bounds(Vector3.zero, cellSize);
		
		// What is the true location of the first cell?		
		Vector3 firstCell = this.gridBounds.min;
		// What is the true location of the last cell
		Vector3 lastCell = this.gridBounds.max;
		
		// Each cell's min corner is lerped across the grid box by index over count. With min 0,
		// max 10 and 5 cells, x = 2 gives 0.4 and a corner at 4; adding the half size of 1 centres
		// the test box at 5.
		for (x = 0; x < fX; x++) {
			cellFloor.x = Mathf.Lerp(firstCell.x, lastCell.x,  x/fX);
			for (y = 0; y < fY; y++) {
				cellFloor.y = Mathf.Lerp(firstCell.y, lastCell.y, y/fY);
				for (z = 0; z < fZ; z++) {
					cellFloor.z = Mathf.Lerp(firstCell.z, lastCell.z, z/fZ);

					cellBounds.center = cellFloor + this.cellHalfSize;	
					if(this.cells[x, y, z] == null){
						continue;
					}
					else if(this.cells[x, y, z].nodes == null){
						continue;
					}
					else if(this.cells[x, y, z].nodes.Count == 0){
						continue;
					} // ENDIF
					// Counted before the frustum test, so totalOccupiedCells includes every
					// non-empty cell, visible or not.
					this._totalOccupiedCells ++;
				
					if (GeometryUtility.TestPlanesAABB(frustumPlanes, cellBounds)){
						this._totalVisibleCells ++;
						foundNodes = true;
						nodes.AddRange(this.cells[x, y, z].nodes);
					}
				}
			}
		}

		if(!foundNodes){
			return null;
		} // ENDIF
		
		return nodes;
	}

	/// <summary>
	/// Returns the min corner of the cell, using the same lerp as GetVisibleNodes; coords equal to
	/// the counts give gridBounds.max.
	/// </summary>
	public Vector3 CoordsToWorld(GridCoords coords){
		return new Vector3(Mathf.Lerp(this.gridBounds.min.x, this.gridBounds.max.x, (float)coords.x/(float)this.cellsX),
		                   Mathf.Lerp(this.gridBounds.min.y, this.gridBounds.max.y, (float)coords.y/(float)this.cellsY),
		                   Mathf.Lerp(this.gridBounds.min.z, this.gridBounds.max.z, (float)coords.z/(float)this.cellsZ));
	}

	/// <summary>
	/// InverseLerp clamps to 0..1, so each bound becomes a fraction of the grid box, which is
	/// scaled by the count, floored and clamped to a valid index. With grid x from 0 to 10 and 5
	/// cells, bounds x from 3 to 10 give 1.5, floored to 1, and 5, clamped to 4, so the range is
	/// cells 1 through 4.
	/// </summary>
	public GridMinMax GetMinMax(Bounds bounds){
		return new GridMinMax(Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.x, this.gridBounds.max.x, bounds.min.x) * this.cellsX), 0, this.cellsX - 1), 
		                      Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.x, this.gridBounds.max.x, bounds.max.x) * this.cellsX), 0, this.cellsX - 1),
		                      Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.y, this.gridBounds.max.y, bounds.min.y) * this.cellsY), 0, this.cellsY - 1), 
		                      Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.y, this.gridBounds.max.y, bounds.max.y) * this.cellsY), 0, this.cellsY - 1),
		                      Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.z, this.gridBounds.max.z, bounds.min.z) * this.cellsZ), 0, this.cellsZ - 1), 
		                      Mathf.Clamp(Mathf.FloorToInt(Mathf.InverseLerp(this.gridBounds.min.z, this.gridBounds.max.z, bounds.max.z) * this.cellsZ), 0, this.cellsZ - 1));
	}

}
