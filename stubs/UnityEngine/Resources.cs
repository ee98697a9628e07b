// Stand-in for the Unity engine's Resources and TextAsset: prefabs registered by the host (built once as assets),
// then text files under Resources.Root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		// UTF-8, a leading byte-order mark dropped.
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_Extensions = { "", ".txt", ".xml", ".json", ".bytes", ".csv" };
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// Host side: the folder holding the text resources.
		public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Host side: Load(path) returns the GameObject that `build` makes, built once through Player.BuildPrefab (a prefab
		// asset: no messages, not in the scene), so Instantiate of it gives live copies. Rebuilt after Player.Reset.
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			path = Normalize(path);
			s_PrefabBuilders[path] = build;
			s_Cache.Remove(path);
		}

		static string Normalize(string path) { return (path ?? string.Empty).Replace('\\', '/').Trim().Trim('/'); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// Null when nothing under that path fits the type.
		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			Type type = systemTypeInstance ?? typeof(Object);
			if (s_PrefabBuilders.TryGetValue(path, out Func<GameObject> build))
			{
				if (!s_Cache.TryGetValue(path, out Object built) || !Object.IsAlive(built))
				{
					built = Player.BuildPrefab(build);
					s_Cache[path] = built;
				}
				if (type.IsInstanceOfType(built))
					return built;
				if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
					return ((GameObject)built).GetComponent(type);
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				if (s_Cache.TryGetValue(path, out Object cached) && cached is TextAsset)
					return cached;
				string file = FindFile(path);
				if (file != null)
				{
					var text = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
					s_Cache[path] = text;
					return text;
				}
			}
			return null;
		}

		// The file for "dir/name" with one of the accepted extensions; exact case first, then any case.
		static string FindFile(string path)
		{
			if (path.Length == 0 || !Directory.Exists(Root))
				return null;
			string[] parts = path.Split('/');
			string dir = Root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string exact = Path.Combine(dir, parts[i]);
				if (Directory.Exists(exact))
				{
					dir = exact;
					continue;
				}
				string found = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
						found = d;
				if (found == null)
					return null;
				dir = found;
			}
			string last = parts[parts.Length - 1];
			foreach (string ext in s_Extensions)
			{
				string f = Path.Combine(dir, last + ext);
				if (File.Exists(f))
					return f;
			}
			foreach (string f in Directory.GetFiles(dir))
			{
				string fileName = Path.GetFileName(f);
				foreach (string ext in s_Extensions)
					if (fileName.Length == last.Length + ext.Length && fileName.StartsWith(last, StringComparison.OrdinalIgnoreCase) && fileName.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
						return f;
			}
			return null;
		}

		internal static void ResetCache() { s_Cache.Clear(); }
	}
}
