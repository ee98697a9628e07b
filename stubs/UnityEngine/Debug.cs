// Stand-in for the Unity engine's Debug: log lines to standard output (warnings too) and standard error (errors,
// exceptions), kept in Debug.Logged for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		// Host side: every line logged since the last Player.Reset, as printed ("Warning: ", "Error: " prefixes).
		public static readonly List<string> Logged = new List<string>();

		// Host side: false keeps the lines off the console (they still go to Logged).
		public static bool Echo = true;

		static readonly object s_Lock = new object();

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(bool error, string line)
		{
			lock (s_Lock)
			{
				Logged.Add(line);
				if (!Echo)
					return;
				if (error)
					Console.Error.WriteLine(line);
				else
					Console.Out.WriteLine(line);
			}
		}

		public static void Log(object message) { Write(false, Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(false, "Warning: " + Text(message)); }
		public static void LogError(object message) { Write(true, "Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }

		// The first line as Unity shows it ("Type: message"); the stack trace follows on the console only.
		public static void LogException(Exception exception)
		{
			if (exception == null)
				return;
			string line = exception.GetType().Name + ": " + exception.Message;
			lock (s_Lock)
			{
				Logged.Add(line);
				if (Echo)
					Console.Error.WriteLine(line + Environment.NewLine + exception.StackTrace);
			}
		}
	}
}
