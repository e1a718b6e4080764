/*
 * A falling piece of the hint mini-game. GetCoordinates gives the board cells the piece covers with
 * its first cell at (left, top); Turn rotates it to the next turn state and gives the cells it
 * covers then (the first cell is the piece's new origin).
 */
public abstract class Shape {
	protected int turnState;

	public abstract Board.Coords[] Turn(int top, int left);

	public abstract Board.Coords[] GetCoordinates(int top, int left);
}
