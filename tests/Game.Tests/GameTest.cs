/*
 * Gives each test a clean engine and game state. The constructor and Dispose both reset Player and
 * the game's static fields and turn off console logging. Each instance points persistentDataPath
 * at its own temporary folder, which Dispose deletes with its contents. On first use, GameStatics
 * records every static field of each non-generic type in the game assembly, after running that
 * type's static constructor. List and dictionary contents are kept separately so that later resets
 * refill the same collection objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// Base of every test: a fresh engine, the game's statics as a new run has them, and a fresh preferences folder.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new GUID per instance gives each test its own preferences folder.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Fresh();
		Application.persistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		Fresh();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	static void Fresh()
	{
		Player.Reset();
		GameStatics.Reset();
		Debug.logToConsole = false;
	}

	protected static GameObject Make(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}
}

// The game's static fields as the type initialisers leave them (collections emptied back to their first content).
static class GameStatics
{
	/// <summary>
	/// Holds a field and its first value; items or entries hold a copy of the list or dictionary
	/// contents it started with.
	/// </summary>
	class Saved { public FieldInfo field; public object value; public object[] items; public DictionaryEntry[] entries; }
	static List<Saved> saved;

	public static void Reset()
	{
		if (saved == null) Take();
		foreach (Saved s in saved)
		{
			// Collections are refilled in place, so readonly fields, which keep their object,
			// still get their first contents back.
			if (s.items != null) { IList l = (IList)s.value; l.Clear(); foreach (object i in s.items) l.Add(i); }
			if (s.entries != null) { IDictionary d = (IDictionary)s.value; d.Clear(); foreach (DictionaryEntry e in s.entries) d.Add(e.Key, e.Value); }
			if (!s.field.IsInitOnly) s.field.SetValue(null, s.value);
		}
	}

	static void Take()
	{
		saved = new List<Saved>();
		foreach (Type t in typeof(SaveManager).Assembly.GetTypes())
		{
			// Open generic types have no static constructor to run and no static fields to read.
			if (t.ContainsGenericParameters) continue;
			// The type initialiser runs first, so the recorded values are the ones it sets.
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Constants have no storage to restore.
				if (f.IsLiteral) continue;
				Saved s = new Saved { field = f, value = f.GetValue(null) };
				// Arrays are IList but have a fixed size, so they are restored only by reference.
				if (s.value is IList && !(s.value is Array)) { s.items = new object[((IList)s.value).Count]; ((IList)s.value).CopyTo(s.items, 0); }
				if (s.value is IDictionary) { s.entries = new DictionaryEntry[((IDictionary)s.value).Count]; ((IDictionary)s.value).CopyTo(s.entries, 0); }
				saved.Add(s);
			}
		}
	}
}
