// Stand-in for UnityEngine.Debug and LogType (Unity engine console log): every message goes to standard output and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static partial class Debug
	{
		private static readonly object s_lock = new object();

		/// <summary>True: the stand-in runs as a development build.</summary>
		public static bool isDebugBuild
		{
			get { return true; }
		}

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_lock)
			{
				Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
				Console.Out.Flush();
			}
			Application.RaiseLogMessage(text, type == LogType.Exception && message is Exception ? ((Exception)message).StackTrace ?? "" : "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
	}
}
