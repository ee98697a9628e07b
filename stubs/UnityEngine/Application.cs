// Stand-in for the Unity engine's Application and SystemInfo: level loading through Player, the data path the
// host sets, an Android platform, Quit recorded.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer, Android }

	public static class Application
	{
		static string s_PersistentDataPath;
		internal static string s_LoadedLevelName = string.Empty;

		// Default: a folder under the system temp folder; the host sets its own with SetPersistentDataPath.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "persistent");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		// Host side. PlayerPrefs and SystemInfo.deviceUniqueIdentifier follow the new folder.
		public static void SetPersistentDataPath(string path)
		{
			s_PersistentDataPath = Path.GetFullPath(path);
			Directory.CreateDirectory(s_PersistentDataPath);
		}

		// The stand-in device is an Android one.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// Sets Player.Quit; the host decides when to stop.
		public static void Quit() { Player.Quit = true; }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Loads the scene registered with Player.RegisterScene at the end of the current frame.
		public static void LoadLevel(string name)
		{
			if (Player.SceneIndex(name) < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Player.RequestLoad(name);
		}

		internal static void Reset()
		{
			s_LoadedLevelName = string.Empty;
		}
	}

	public static class SystemInfo
	{
		// A made-up id, stable per persistentDataPath (kept in a file there).
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier.txt");
				try
				{
					if (File.Exists(file))
					{
						string id = File.ReadAllText(file).Trim();
						if (id.Length > 0)
							return id;
					}
					string made = Guid.NewGuid().ToString("N");
					File.WriteAllText(file, made);
					return made;
				}
				catch (IOException)
				{
					return "0000000000000000000000000000000";
				}
			}
		}
	}
}
