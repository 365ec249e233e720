// Stand-in for the Unity engine's PlayerPrefs: string values kept in a file, written on Save.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path_;
		internal static Dictionary<string, string> values;
		static bool dirty;

		// Like the engine, values not yet saved are written when the program ends.
		static PlayerPrefs()
		{
			AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
			{
				if (dirty && values != null)
					Save();
			};
		}

		internal static string path
		{
			get { return path_ ?? (path_ = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")); }
			set { path_ = value; }
		}

		// One line per key: key and value, tab-separated and escaped.
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, string>();
				dirty = false;
				if (!File.Exists(path))
					return values;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] f = line.Split('\t');
					if (f.Length == 2)
						values[Uri.UnescapeDataString(f[0])] = Uri.UnescapeDataString(f[1]);
				}
				return values;
			}
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values)
				lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, lines);
			dirty = false;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			dirty = true;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			dirty = true;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string s) ? s : defaultValue;
		}
	}
}
