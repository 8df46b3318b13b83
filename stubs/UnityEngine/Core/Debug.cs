// Stand-in for the Unity engine's Debug (UnityEngine): logging to the console. Stand-in only: History keeps
// each line logged (with its kind) so a test can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Debug
	{
		// Stand-in only: every logged line, "Log: ...", "Warning: ...", "Error: ..." or "Exception: ...".
		public static readonly List<string> History = new List<string>();

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }

		public static void Break() { Write("Log", "Debug.Break"); }

		private static void Write(string pKind, object pMessage)
		{
			string tLine = pKind + ": " + (pMessage == null ? "Null" : pMessage.ToString());
			lock (History) History.Add(tLine);
			Console.WriteLine(tLine);
		}
	}
}
