// Stand-in for the Unity engine (UnityEngine): Resources.Load from the Resources folder - text
// assets from <path>.xml, prefabs from <path>.prefab (see PrefabLoader) - and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string mText;
		internal TextAsset(string name, string text) { this.name = name; mText = text; }
		public string text { get { return mText; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> sTexts = new Dictionary<string, TextAsset>();

		/// <summary>Folder that Resources.Load reads: &lt;AppContext.BaseDirectory&gt;/Resources,
		/// or ./Resources when that does not exist.</summary>
		internal static string Root
		{
			get
			{
				string p = Path.Combine(AppContext.BaseDirectory, "Resources");
				return Directory.Exists(p) ? p : Path.GetFullPath("Resources");
			}
		}

		/// <summary>A GameObject / Transform / component of a prefab template (not live: copy it with
		/// Instantiate), or a TextAsset; null when there is no such file.</summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				TextAsset text = LoadText(path);
				if (text != null || type == typeof(TextAsset)) return text;
			}
			GameObject template = PrefabLoader.Load(path);
			if (template == null) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return template;
			return template.GetComponent(type);
		}

		static TextAsset LoadText(string path)
		{
			if (sTexts.TryGetValue(path, out TextAsset text)) return text;
			string file = Path.Combine(Root, path + ".xml");
			if (File.Exists(file)) text = new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
			return sTexts[path] = text;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
