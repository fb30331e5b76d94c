// Stand-in for the Unity engine: Debug, each log call written as one line to standard output.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context object is ignored here, unlike Unity, which uses it to link the message to
		/// that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, Format(format, args));
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, Format(format, args));
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, Format(format, args));
		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, Format(format, args));
		public static void LogException(Exception exception) => Write(LogType.Exception, exception == null ? "null" : exception.GetType().FullName + ": " + exception.Message + " " + FirstFrame(exception));
		public static void LogException(Exception exception, Object context) => LogException(exception);

		private static string Format(string format, object[] args)
		{
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException)
			{
				// A format string that fails gives the raw format here, unlike Unity, whose
				// LogFormat lets the FormatException through.
				return format;
			}
		}

		private static string FirstFrame(Exception e)
		{
			string trace = e.StackTrace;
			if (string.IsNullOrEmpty(trace))
			{
				return "";
			}
			// The first frame outside the runtime's own code says where it went wrong.
			string[] frames = trace.Split('\n');
			string frame = frames[0];
			foreach (string f in frames)
			{
				string t = f.Trim();
				if (!t.StartsWith("at System.") && !t.StartsWith("at Microsoft."))
				{
					frame = f;
					break;
				}
			}
			return "(" + frame.Trim() + ")";
		}

		private static void Write(LogType type, object message)
		{
			string text = (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | ");
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Out.WriteLine(prefix + text);
		}
	}
}
