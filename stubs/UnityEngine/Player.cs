// Not Unity API: the host-side driver standing in for the Unity player loop (frames, scene loading, reset),
// used by the start program and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Player
	{
		// Seconds of real time per frame (Time.deltaTime = FrameStep * Time.timeScale). Not changed by Reset.
		public static float FrameStep = 1f / 30f;

		// Set by Application.Quit().
		public static bool Quit;

		// When true (default), each frame first waits for the WWW requests already made to end, so a request made
		// in one frame is done in the next (deterministic, like a network without latency). False: frames never wait.
		public static bool WaitForWWW = true;

		static readonly List<string> s_SceneNames = new List<string>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static string s_PendingLevel;

		// Application.LoadLevel(name) builds the scene by calling `build`, which creates its GameObjects.
		// Registering a name again replaces its build action (its level index stays).
		public static void RegisterScene(string name, Action build)
		{
			if (!s_Scenes.ContainsKey(name))
				s_SceneNames.Add(name);
			s_Scenes[name] = build;
		}

		internal static int SceneIndex(string name) { return s_SceneNames.IndexOf(name); }
		internal static void RequestLoad(string name) { s_PendingLevel = name; }

		// Back to a blank player: every object destroyed (scripts get OnDisable/OnDestroy, their errors are only
		// logged), coroutines/invokes/pending loads dropped, Time/Input/Application state to defaults,
		// Random seeded with 0, Debug.Logged and AndroidJavaObject.Calls cleared, prefab assets
		// built from Resources registrations dropped (rebuilt on the next Load). Registered scenes and prefabs stay.
		public static void Reset()
		{
			s_PendingLevel = null;
			Runtime.DestroyAll();
			Coroutines.Clear();
			Invokes.Clear();
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			Application.Reset();
			Resources.ResetCache();
			AndroidJavaObject.Reset();
			Debug.Logged.Clear();
			Quit = false;
		}

		// Builds a prefab asset: GameObjects created by `build` are not part of the scene (no messages, not found by
		// GameObject.Find/FindObjectOfType/Physics); Instantiate of the result gives live copies.
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			Runtime.AssetDepth++;
			try
			{
				return build();
			}
			finally
			{
				Runtime.AssetDepth--;
			}
		}

		// One frame: time, input, Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines,
		// Destroy, then a pending Application.LoadLevel.
		public static void Frame()
		{
			if (WaitForWWW)
				WWW.WaitForAll();
			Runtime.Compact();
			Time.Advance(FrameStep);
			Input.BeginFrame();

			MonoBehaviour[] pass = Runtime.Behaviours.ToArray();
			foreach (MonoBehaviour mb in pass)
				if (!mb.m_Destroyed && mb.m_Live && !mb.m_Started)
				{
					mb.m_Started = true;
					Runtime.Send(mb, "Start");
				}

			pass = Runtime.Behaviours.ToArray();
			foreach (MonoBehaviour mb in pass)
			{
				if (mb.m_Destroyed || !mb.m_Live)
					continue;
				if (!mb.m_Started)
				{
					mb.m_Started = true;
					Runtime.Send(mb, "Start");
					if (mb.m_Destroyed || !mb.m_Live)
						continue;
				}
				Runtime.Send(mb, "Update");
			}

			Coroutines.ResumeAll();
			Invokes.RunDue();

			pass = Runtime.Behaviours.ToArray();
			foreach (MonoBehaviour mb in pass)
				if (!mb.m_Destroyed && mb.m_Live && mb.m_Started)
					Runtime.Send(mb, "LateUpdate");

			Coroutines.ResumeEndOfFrame();
			Runtime.ProcessDestroys();
			if (s_PendingLevel != null)
				LoadLevelNow(s_PendingLevel);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		// As many frames as cover `seconds` of real time (at least one).
		public static void RunSeconds(float seconds)
		{
			Run(Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4)));
		}

		// Runs frames until `condition` holds (checked before each frame and after the last); false if it never did.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		// Loads a registered scene at once (what the end of a frame does after Application.LoadLevel): every root
		// GameObject not marked DontDestroyOnLoad is destroyed, timeSinceLevelLoad restarts, the build runs, then the new
		// objects get Awake/OnEnable and every script OnLevelWasLoaded(index); Start comes with the next frame.
		public static void LoadLevelNow(string name)
		{
			s_PendingLevel = null;
			if (!s_Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in Runtime.Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_DontDestroyOnLoad)
					Runtime.DestroyNow(go);
			Runtime.Compact();
			Time.timeSinceLevelLoad = 0f;
			int index = SceneIndex(name);
			Application.s_LoadedLevelName = name;
			Runtime.LoadingDepth++;
			try
			{
				build?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Runtime.LoadingDepth--;
			}
			Runtime.FlushLoading();
			Runtime.SendToAll("OnLevelWasLoaded", true, index);
		}

		// Host-side application events, sent to every script of an active GameObject.
		public static void SendApplicationPause(bool paused) { Runtime.SendToAll("OnApplicationPause", true, paused); }
		// The game closes (after Application.Quit, or when the host stops).
		public static void SendApplicationQuit() { Runtime.SendToAll("OnApplicationQuit", false, null); }
	}
}
