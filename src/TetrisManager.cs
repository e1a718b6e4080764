/*
 * The falling-piece mini-game of the MINI_GAME menu screen, played to earn bulbs for hints. While
 * that screen is shown a piece falls one row every fallTime seconds (menu time); a swipe left or
 * right moves it, a tap turns it and a swipe down drops it. A landed piece is locked into the board
 * and full rows are cleared. Clearing playRows rows wins: OnWinHandler is called and the game waits
 * until the screen is left. A board that cannot take a new piece starts over.
 */
using UnityEngine;

public class TetrisManager : MonoBehaviour {
	public delegate void OnWinDelegate();

	public static OnWinDelegate OnWinHandler;
	public static int playRows = 1;

	public int width = 10;
	public int height = 16;
	public float fallTime = 0.5f;
	public SwipeGestureRecognizer swipeRecognizer;

	[HideInInspector]
	public Board board;
	[HideInInspector]
	public int clearedRows;

	protected Shape shape;
	protected int top;
	protected int left;
	protected float fallTimer;
	protected bool playing = false;
	protected bool won = false;

	void OnEnable() {
		FingerGestures.OnFingerTap += OnTap;
		if(swipeRecognizer != null)
			swipeRecognizer.OnSwipe += OnSwipe;
	}

	void OnDisable() {
		FingerGestures.OnFingerTap -= OnTap;
		if(swipeRecognizer != null)
			swipeRecognizer.OnSwipe -= OnSwipe;
	}

	void Update() {
		if(MenuCameraGUI.currentScreen != MenuCameraGUI.MenuScreen.MINI_GAME) {
			playing = false;
			won = false;
			return;
		}
		if(won)
			return;
		if(!playing)
			NewGame();

		fallTimer += MenuCameraGUI.deltaTime;
		while(playing && fallTimer >= fallTime) {
			fallTimer -= fallTime;
			Step();
		}
	}

	void OnTap(int finger, Vector2 coords) {
		if(playing)
			Rotate();
	}

	void OnSwipe(SwipeGestureRecognizer recognizer) {
		if(!playing)
			return;
		if(recognizer.Direction == FingerGestures.SwipeDirection.Left)
			Move(-1);
		else if(recognizer.Direction == FingerGestures.SwipeDirection.Right)
			Move(1);
		else if(recognizer.Direction == FingerGestures.SwipeDirection.Down)
			Drop();
	}

	public void NewGame() {
		board = new Board(width, height);
		clearedRows = 0;
		fallTimer = 0;
		playing = true;
		won = false;
		NewShape();
	}

	protected void NewShape() {
		shape = new Z();
		top = 0;
		left = width / 2;
		if(!board.Fits(shape.GetCoordinates(top, left))) {
			Debug.Log("mini game lost");
			NewGame();
		}
	}

	public void Move(int dx) {
		if(board.Fits(shape.GetCoordinates(top, left + dx)))
			left += dx;
	}

	public void Rotate() {
		Board.Coords[] before = shape.GetCoordinates(top, left);
		Board.Coords[] turned = shape.Turn(top, left);
		// a blocked turn is turned on round to where it was
		for(int i = 0; i < 3 && !board.Fits(turned) && !Same(turned, before); i++)
			turned = shape.Turn(turned[0].y, turned[0].x);
		top = turned[0].y;
		left = turned[0].x;
	}

	public void Drop() {
		while(board.Fits(shape.GetCoordinates(top + 1, left)))
			top++;
		Step();
	}

	/// <summary>
	/// Moves the piece one row down, or lands it when it cannot go lower.
	/// </summary>
	public void Step() {
		if(board.Fits(shape.GetCoordinates(top + 1, left))) {
			top++;
			return;
		}
		board.Lock(shape.GetCoordinates(top, left));
		clearedRows += board.ClearFullRows();
		if(clearedRows >= playRows) {
			playing = false;
			won = true;
			if(OnWinHandler != null)
				OnWinHandler();
			return;
		}
		NewShape();
	}

	static bool Same(Board.Coords[] a, Board.Coords[] b) {
		for(int i = 0; i < a.Length; i++) {
			if(a[i].x != b[i].x || a[i].y != b[i].y)
				return false;
		}
		return true;
	}
}
