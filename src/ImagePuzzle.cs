/*
 * Scatters puzzle pieces around their solved spots, stacks them by list order and waits until all
 * of them are aligned. Awake scatters the pieces, sets their depth and hides the continue button.
 * Update counts down one second before starting the async load of nextLevel, then polls the pieces
 * until every one is aligned and locks them. The button appears once loading has finished.
 * Releasing the button activates the level and destroys rootObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImagePuzzle : MonoBehaviour
{
	public List<GameObject> pieces;
	public string nextLevel;
	public TouchButton button;
	public GameObject rootObject;
	public AsyncLevelLoader loader;
	protected LvlToLoad lvlToLoad;

	private bool completed;
	private bool levelStarted;
	/// <summary>
	/// This is the delay in seconds before loading starts; StartLoad runs once, on the frame the
	/// timer first drops below zero.
	/// </summary>
	private float startTimer = 1;


	void Awake()
	{
		var persistentObject = GameObject.FindWithTag("PersistentManager");
		if (persistentObject!=null)
		{
			lvlToLoad = persistentObject.GetComponent<LvlToLoad>();
		}
		initPieces();
		alignPieces();
		initButton();
	}

	void Start ()
	{
	}
	

	void Update ()
	{
		if (startTimer>=0)
		{
			startTimer-=Time.deltaTime;
			if (startTimer<0)
			{
				loader.StartLoad(nextLevel);
			}		
		}
		// Once every piece is aligned, the flag stays set and the scan stops.
		if (!completed) {
			completed=true;
			ImagePuzzlePiece ipp;
			foreach (var piece in pieces) {
				ipp=piece.GetComponent<ImagePuzzlePiece>();
				if (ipp==null)
					continue;
				if (!ipp.aligned)
					completed=false;
			}
			if (completed)
				onCompleted ();
		}
		if (completed && loader.state == AsyncLevelLoader.LoadingState.LOADED)
			button.gameObject.SetActive (true);
	}

	void initButton()
	{
		button.onRelease += onNextLevel;
		button.gameObject.SetActive (false);
	}

	void initPieces()
	{
		GameObject obj;
		ImagePuzzlePiece ipp;
		var f = 0.4f;
		var dist = 0f;
		var angle = 0f;
		for (int i = 0; i < pieces.Count; i++)
		{
			obj = pieces[i];
			// Only objects that lack the piece component are scattered; any that already have one
			// keep their place.
			if (obj.GetComponent<ImagePuzzlePiece>()==null)
			{
				ipp = obj.AddComponent<ImagePuzzlePiece>();
				// Each piece moves 0.24 to 0.4 world units in a random direction; an angle of 0
				// shifts it straight down by dist.
				dist = Random.Range(0.6f, 1f)*f;
				angle = Random.value*Mathf.PI*2;
				var rndShift = new Vector3(obj.transform.position.x+Mathf.Sin(angle)*dist,obj.transform.position.y-Mathf.Cos(angle)*dist,obj.transform.position.z);
				ipp.onPressed+=onPiecePressed;
				ipp.onReleased+=onPieceReleased;
				Vector3 sPos = Camera.mainCamera.WorldToScreenPoint(rndShift);
				// Clamping in screen space keeps scattered pieces on screen and reachable by
				// touch.
				sPos.x = Mathf.Max (0, Mathf.Min (Screen.width, sPos.x));
				sPos.y = Mathf.Max (0, Mathf.Min (Screen.height, sPos.y));
				rndShift = Camera.mainCamera.ScreenToWorldPoint(sPos);
				rndShift.z = obj.transform.position.z;
				obj.transform.position = rndShift;
			}
		}
	}

	void onCompleted()
	{
		ImagePuzzlePiece ipp;
		foreach (var piece in pieces) {
			ipp = piece.GetComponent<ImagePuzzlePiece>();
			ipp.movable=false;
		}
	}

	void onNextLevel()
	{
		// This guard ignores repeated releases after the level has started.
		if (levelStarted)
			return;
		if (lvlToLoad != null)
			lvlToLoad.activateLevel();
		levelStarted=true;
		loader.StartLevel();
		gameObject.SetActive (false);

		Destroy (rootObject);
	}

	void onPiecePressed(ImagePuzzlePiece piece)
	{
		changePieceLayer(piece.gameObject, true);
	}

	void onPieceReleased(ImagePuzzlePiece piece)
	{
		if (piece.aligned)
		{
			changePieceLayer(piece.gameObject, false);
		}
	}

	void changePieceLayer(GameObject piece, bool sendForward)
	{
		// Moving to the list end gives the piece the most negative z in alignPieces, because z =
		// -i * 0.1; an aligned piece goes to index 0, at z 0.
		pieces.Remove(piece);
		pieces.Insert(sendForward?pieces.Count:0,piece);
		alignPieces();
	}

	void alignPieces()
	{
		for (int i = 0; i < pieces.Count; i++)
		{
			pieces[i].GetComponent<ImagePuzzlePiece>().ChangeZ(-i*0.1f);
		}
	}
}
