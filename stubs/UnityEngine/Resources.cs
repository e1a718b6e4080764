// Stand-in for the Unity engine: Resources (objects the host registered by path, else files shipped under src/Resources/) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// Not Unity API: the host registers the assets its scenes' code loads (a GameObject becomes a prefab).
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject) ((GameObject)asset).asset = true;
			registered[path] = asset;
		}

		public static Object Load(string path)
		{
			Object found;
			if (registered.TryGetValue(path, out found) || loaded.TryGetValue(path, out found)) return found;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			found = (Object)Texture2D.FromImage(bytes) ?? new TextAsset { text = System.Text.Encoding.UTF8.GetString(bytes) };
			found.name = Path.GetFileName(path);
			return loaded[path] = found;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Player.AllObjects(type).ToArray(); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }

		internal static void Reset() { registered.Clear(); loaded.Clear(); }
	}
}
