// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk), written from the app's calls: the Adjust
// component that RequiredComponents requires (it starts itself from its own settings unless startManually), and
// Adjust.trackEvent(new AdjustEvent(token)) from AdjustController. Nothing is sent anywhere: the SDK records what
// it was asked to track and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}

	/// <summary>The settings the SDK starts with.</summary>
	public sealed class AdjustConfig
	{
		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public string appToken { get; private set; }

		public AdjustEnvironment environment { get; private set; }
	}

	/// <summary>An event to track, named by its event token.</summary>
	public sealed class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public string eventToken { get; private set; }
	}

	public class Adjust : MonoBehaviour
	{
		private static AdjustConfig s_config;
		private static readonly List<AdjustEvent> s_trackedEvents = new List<AdjustEvent>();

		public string appToken = "{Your App Token}";
		public AdjustEnvironment environment = AdjustEnvironment.Sandbox;
		public bool startManually = false;

		/// <summary>The config the SDK was started with, or null before start.</summary>
		public static AdjustConfig StartedConfig
		{
			get { return s_config; }
		}

		/// <summary>Every event tracked so far, in order (nothing is sent).</summary>
		public static IList<AdjustEvent> TrackedEvents
		{
			get { return s_trackedEvents.AsReadOnly(); }
		}

		void Awake()
		{
			if (!startManually)
			{
				start(new AdjustConfig(appToken, environment));
			}
		}

		public static void start(AdjustConfig adjustConfig)
		{
			if (adjustConfig == null)
			{
				Debug.Log("Adjust: missing config to start.");
				return;
			}
			s_config = adjustConfig;
			Debug.Log("Adjust: started (" + adjustConfig.environment + "); nothing is sent from this stand-in.");
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (adjustEvent == null)
			{
				Debug.Log("Adjust: missing event to track.");
				return;
			}
			if (s_config == null)
			{
				Debug.Log("Adjust: not started, event " + adjustEvent.eventToken + " not tracked.");
				return;
			}
			s_trackedEvents.Add(adjustEvent);
			Debug.Log("Adjust: tracked event " + adjustEvent.eventToken + " (recorded only).");
		}
	}
}
