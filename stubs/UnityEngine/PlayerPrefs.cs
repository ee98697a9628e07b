// Stand-in for the Unity engine's PlayerPrefs: integer key/values in a text file under Application.persistentDataPath
// (PlayerPrefs.txt, a "key<TAB>value" line each), read on first use and again after the folder changes, written on
// every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> s_Values = new Dictionary<string, int>();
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
				if (parts.Length == 2 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
					s_Values[parts[0]] = value;
			}
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var kv in s_Values)
				sb.Append(kv.Key).Append('\t').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		public static void SetInt(string key, int value)
		{
			lock (s_Lock)
			{
				Ensure();
				s_Values[key] = value;
				// Writes the file on every change, unlike Unity, which keeps changes in memory
				// until PlayerPrefs.Save or the application quits.
				Write();
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock)
			{
				Ensure();
				return s_Values.TryGetValue(key, out int value) ? value : defaultValue;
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
