// Stand-in for the Unity engine: MonoBehaviour with Invoke and coroutines, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		public bool isDone { get { return done; } }
		public float progress { get { return progressValue; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal bool finished;

		// Runs the coroutine until its next yield; false when it has ended.
		internal bool Step()
		{
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Player.ReportException(ex, owner); more = false; stack.Clear(); break; }
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				waitingFor = y;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return true;
			}
			finished = true;
			return false;
		}

		internal bool Ready(bool endOfFrame)
		{
			object w = waitingFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= resumeAt;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).finished;
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time)
		{
			Player.invokes.Add(new Player.PendingInvoke { target = this, method = methodName, at = Time.time + time });
		}

		public void CancelInvoke(string methodName) { Player.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Messages.Call(this, methodName, value == null ? new object[0] : new object[] { value });
			return StartCoroutine(r as IEnumerator, methodName);
		}
		/// <summary>
		/// Unity refuses to start a coroutine on an inactive game object and logs an error; this
		/// stub starts it regardless.
		/// </summary>
		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = this, methodName = name };
			if (routine == null) { c.finished = true; return c; }
			c.stack.Push(routine);
			if (c.Step()) Player.coroutines.Add(c);
			return c;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Player.coroutines) if (c.owner == this && c.methodName == methodName) c.finished = true;
		}
		internal override void StopAll()
		{
			foreach (Coroutine c in Player.coroutines) if (c.owner == this) c.finished = true;
		}
	}
}
