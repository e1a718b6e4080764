using System;
using System.IO;
using UnityEngine;

// Base of every test: a fresh engine and a fresh preferences folder; Dispose clears what the test left.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Player.Reset();
		Debug.logToConsole = false;
		Application.persistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		Player.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected static GameObject Make(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}
}
