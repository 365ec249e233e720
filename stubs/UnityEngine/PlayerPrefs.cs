// Stand-in for the Unity engine's PlayerPrefs: int, float and string values kept in a file, written on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string path_;
		internal static Dictionary<string, object> values;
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

		// One line per key: type letter, key and value, tab-separated and escaped.
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				dirty = false;
				if (!File.Exists(path))
					return values;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3)
						continue;
					string key = Uri.UnescapeDataString(f[1]);
					string value = Uri.UnescapeDataString(f[2]);
					if (f[0] == "i")
						values[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (f[0] == "f")
						values[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else
						values[key] = value;
				}
				return values;
			}
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			}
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

		public static void DeleteAll()
		{
			Values.Clear();
			dirty = true;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			dirty = true;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
			dirty = true;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			dirty = true;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}
	}
}
