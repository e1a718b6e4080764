/*
 * The grid of the hint mini-game: width columns (x) by height rows (y, growing downwards). It tells
 * whether a piece's cells fit, locks a landed piece in and clears the full rows, moving the rows
 * above them down.
 */
public class Board {
	public struct Coords {
		public int x;
		public int y;

		public Coords(int x, int y) {
			this.x = x;
			this.y = y;
		}
	}

	public int width;
	public int height;
	protected bool[,] cells;

	public Board(int width, int height) {
		this.width = width;
		this.height = height;
		cells = new bool[width, height];
	}

	public bool Fits(Coords[] coords) {
		foreach (Coords c in coords) {
			if (c.x < 0 || c.x >= width || c.y < 0 || c.y >= height || cells[c.x, c.y])
				return false;
		}
		return true;
	}

	public void Lock(Coords[] coords) {
		foreach (Coords c in coords)
			cells[c.x, c.y] = true;
	}

	/// <summary>
	/// Removes every full row and returns how many there were.
	/// </summary>
	public int ClearFullRows() {
		int cleared = 0;
		for (int y = height - 1; y >= 0; y--) {
			bool full = true;
			for (int x = 0; x < width && full; x++)
				full = cells[x, y];
			if (!full)
				continue;
			cleared++;
			for (int row = y; row > 0; row--)
				for (int x = 0; x < width; x++)
					cells[x, row] = cells[x, row - 1];
			for (int x = 0; x < width; x++)
				cells[x, 0] = false;
			y++;
		}
		return cleared;
	}
}
