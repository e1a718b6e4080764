// Stand-in for the Unity engine: message dispatch by reflection (the most-derived method of a name, public or private, called once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (cache.TryGetValue((type, name, argCount), out found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract) { found = m; break; }
			return cache[(type, name, argCount)] = found;
		}

		// Sends a message: the form with the arguments, else the parameterless one. Exceptions are logged, as Unity does.
		internal static void Send(Component target, string name, object[] args)
		{
			if (!(target is MonoBehaviour)) return;
			MethodInfo m = Find(target.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(target.GetType(), name, 0) : null);
			if (m == null) return;
			object r = Invoke(target, m, m.GetParameters().Length == 0 ? null : args);
			if (r is IEnumerator) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
		}

		internal static object Call(Component target, string name, object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) { Debug.LogError("Method " + name + " not found on " + target.GetType().Name); return null; }
			return Invoke(target, m, args);
		}

		static object Invoke(Component target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Player.ReportException(e.InnerException, target); return null; }
		}
	}
}
