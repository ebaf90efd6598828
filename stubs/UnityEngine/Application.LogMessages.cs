// Stand-in for Unity's engine: UnityEngine.Application's log message event (Debug raises it).
using System;

namespace UnityEngine
{
	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised for every Debug.Log* message, on the thread that logged it.</summary>
		public static event LogCallback logMessageReceived;

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers != null)
			{
				handlers(condition, stackTrace, type);
			}
		}
	}
}
