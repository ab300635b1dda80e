// Stand-in for the Unity engine (UnityEngine.Debug): logs to the console. Set the environment
// variable GAME_LOG=0 to keep the game's logs out of the output.
using System;

namespace UnityEngine
{
	public class Debug
	{
		/// <summary>
		/// Fixed at true here; Unity gives false in a player built without the development option.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static bool Enabled
		{
			get { return Environment.GetEnvironmentVariable("GAME_LOG") != "0"; }
		}

		static void Write(string prefix, object message)
		{
			if (Enabled)
			{
				Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
			}
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			EngineLoop.Errors.Add(exception);
			Write("Exception: ", exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				LogError("Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				LogError(message);
			}
		}

		/// <summary>
		/// Does nothing here; in the Unity editor it pauses play.
		/// </summary>
		public static void Break()
		{
		}

		/// <summary>
		/// These draw nothing here; Unity draws the lines in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException()
		{
		}

		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
