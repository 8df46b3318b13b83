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

		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }

		public static void Break() { Write("Log", "Debug.Break"); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		private static void Write(string pKind, object pMessage)
		{
			string tLine = pKind + ": " + (pMessage == null ? "Null" : pMessage.ToString());
			lock (History) History.Add(tLine);
			Console.WriteLine(tLine);
		}
	}
}
