/*
 * Defines a four-cell shape with two layouts chosen by turnState, starting in state 1.
 * GetCoordinates places the cells around the (top, left) anchor for the current state, and Turn
 * takes those cells, flips turnState and shifts each cell into the other layout.
 */
using UnityEngine;

class Z : Shape {
	public Z() {
		turnState = 1;
	}

	public override Board.Coords[] Turn(int top, int left) {
		Board.Coords[] coords = GetCoordinates(top, left);
		if (turnState == 2) {
			turnState = 1;
		
			// Going back, the state-2 cells map to the state-1 layout anchored one column to the
			// right.
			coords[0] = new Board.Coords(coords[0].x + 1, coords[0].y);
			coords[1] = new Board.Coords(coords[1].x + 1 + 1, coords[1].y - 1);
			coords[2] = new Board.Coords(coords[2].x - 1 + 1, coords[2].y);
			coords[3] = new Board.Coords(coords[3].x - 2 + 1, coords[3].y - 1);
		} else {
			turnState = 2;

			// From left 5, top 0, the state-1 cells (5,0),(6,0),(5,1),(4,1) become
			// (4,0),(4,1),(5,1),(5,2), the state-2 layout anchored at left 4.
			coords[0] = new Board.Coords(coords[0].x - 1, coords[0].y);
			coords[1] = new Board.Coords(coords[1].x - 1 - 1, coords[1].y + 1);
			coords[2] = new Board.Coords(coords[2].x + 1 - 1, coords[2].y);
			coords[3] = new Board.Coords(coords[3].x + 2 - 1, coords[3].y + 1);
		}

		return coords;
	}

	public override Board.Coords[] GetCoordinates(int top, int left) {
		Board.Coords[] coords = new Board.Coords[4];

		// Any other turnState leaves the array entries unset.
		switch (turnState) {
		case 1:
			coords[0] = new Board.Coords(left, top);
			coords[1] = new Board.Coords(left + 1, top);
			coords[2] = new Board.Coords(left, top + 1);
			coords[3] = new Board.Coords(left - 1, top + 1);
			break;
		case 2:
			coords[0] = new Board.Coords(left, top);
			coords[1] = new Board.Coords(left, top + 1);
			coords[2] = new Board.Coords(left + 1, top + 1);
			coords[3] = new Board.Coords(left + 1, top + 2);
			break;
		}

		return coords;
	}
}
