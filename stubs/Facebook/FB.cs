// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), written from the app's calls in FacebookManager:
// FB.Init(callback), FB.IsInitialized, FB.ActivateApp(), FB.LogAppEvent(name). Init succeeds (its callback comes on
// the next frame, as the SDK's does); no sign-in is offered, and nothing is sent: launches and app events are recorded
// and logged.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		private static readonly List<string> s_loggedEvents = new List<string>();

		public static bool IsInitialized { get; private set; }

		/// <summary>How many times ActivateApp was called (recorded only).</summary>
		public static int ActivateAppCount { get; private set; }

		/// <summary>Every app event logged so far, in order (nothing is sent).</summary>
		public static IList<string> LoggedEvents
		{
			get { return s_loggedEvents.AsReadOnly(); }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			Player.Post(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		public static void ActivateApp()
		{
			ActivateAppCount++;
			Debug.Log("FB: app activation (recorded only).");
		}

		public static void LogAppEvent(string logEvent)
		{
			s_loggedEvents.Add(logEvent);
			Debug.Log("FB: app event " + logEvent + " (recorded only).");
		}
	}
}
