// Stand-in for the Unity engine's Application and SystemInfo: level loading through Player, paths and platform
// settings the host can set, Quit/OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian,
	}

	public static class Application
	{
		static string s_PersistentDataPath;
		internal static string s_LoadedLevelName = string.Empty;
		internal static int s_LoadedLevel = -1;
		internal static bool s_IsLoadingLevel;

		// Host side: every URL given to OpenURL since the last Player.Reset.
		public static readonly List<string> OpenedURLs = new List<string>();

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

		public static string temporaryCachePath
		{
			get
			{
				string p = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		// Settable by the host (read-only in Unity).
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string unityVersion { get { return "4.6.9f1"; } }

		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		// Sets Player.Quit; the host decides when to stop (and may send Player.SendApplicationQuit()).
		public static void Quit() { Player.Quit = true; }

		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static int levelCount { get { return Player.SceneCount; } }
		public static bool isLoadingLevel { get { return s_IsLoadingLevel; } }

		// Loads the scene registered with Player.RegisterScene at the end of the current frame.
		public static void LoadLevel(string name)
		{
			if (Player.SceneIndex(name) < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_IsLoadingLevel = true;
			Player.RequestLoad(name);
		}

		// Index = order of registration.
		public static void LoadLevel(int index)
		{
			string name = Player.SceneName(index);
			if (name == null)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(name);
		}

		internal static void Reset()
		{
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
			runInBackground = false;
			OpenedURLs.Clear();
			s_LoadedLevelName = string.Empty;
			s_LoadedLevel = -1;
			s_IsLoadingLevel = false;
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

		public static string deviceModel { get; set; } = "Stand-in Android Device";
		public static string deviceName { get; set; } = "Stand-in Device";
		public static string operatingSystem { get; set; } = "Android OS 4.4.2 / API-19";
		public static int systemMemorySize { get { return 2048; } }
	}
}
