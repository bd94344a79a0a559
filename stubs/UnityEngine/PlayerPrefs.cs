// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.xml in the working
// folder (read on first use; written by Save, DeleteAll and when the host quits, as Unity does).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Unlike Unity, which keeps prefs in a store that depends on the platform (such as the
		/// registry on Windows), this stub keeps them in this XML file in the working folder.
		/// </summary>
		const string FileName = "PlayerPrefs.xml";
		static Dictionary<string, object> sValues;

		static Dictionary<string, object> Values
		{
			get
			{
				if (sValues != null) return sValues;
				sValues = new Dictionary<string, object>();
				if (File.Exists(FileName))
					foreach (XElement e in XDocument.Load(FileName).Root.Elements())
					{
						string key = (string)e.Attribute("key"), v = e.Value;
						switch (e.Name.LocalName)
						{
							case "int": sValues[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
							case "float": sValues[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
							default: sValues[key] = v; break;
						}
					}
				return sValues;
			}
		}

		public static void Save()
		{
			XElement root = new XElement("PlayerPrefs");
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string kind = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				root.Add(new XElement(kind, new XAttribute("key", kv.Key), text));
			}
			new XDocument(root).Save(FileName);
		}

		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		static void Set(string key, object value) { Values[key] = value; }

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
