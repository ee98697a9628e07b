// Stand-in for the Unity engine's PlayerPrefs: typed key/values in a text file under Application.persistentDataPath
// (PlayerPrefs.txt), read on first use and again after the folder changes, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_LoadedFrom;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static void Ensure()
		{
			string file = FilePath;
			if (s_LoadedFrom == file)
				return;
			s_Values.Clear();
			s_LoadedFrom = file;
			if (!File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i":
						if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
							s_Values[key] = i;
						break;
					case "f":
						if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
							s_Values[key] = f;
						break;
					case "s":
						s_Values[key] = value;
						break;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var kv in s_Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static void Set(string key, object value)
		{
			lock (s_Lock)
			{
				Ensure();
				s_Values[key] = value;
				Write();
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock)
			{
				Ensure();
				return s_Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, string.Empty); }

		public static bool HasKey(string key)
		{
			lock (s_Lock)
			{
				Ensure();
				return s_Values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				Ensure();
				if (s_Values.Remove(key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Ensure();
				s_Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				Ensure();
				Write();
			}
		}
	}
}
