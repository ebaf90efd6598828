// Stand-in for the AppsFlyer attribution SDK, written from the app's calls: the static AppsFlyer class (global name, as
// AppsFlyerController and UnityWebviewAppCallsGeneric call it) with init, setAppID, trackRichEvent, setCustomerUserID
// and setCurrencyCode. Nothing is sent anywhere: it records the settings and events and logs them. ELAAppCallParser
// imports the SDK's namespace AppsFlyerSDK without using anything from it; it is declared here, empty.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	private static readonly List<KeyValuePair<string, Dictionary<string, string>>> s_events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static string DevKey { get; private set; }

	public static string AppID { get; private set; }

	public static string CustomerUserID { get; private set; }

	public static string CurrencyCode { get; private set; }

	/// <summary>Every event tracked so far with its values, in order (nothing is sent).</summary>
	public static IList<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents
	{
		get { return s_events.AsReadOnly(); }
	}

	public static void init(string devKey)
	{
		DevKey = devKey;
		Debug.Log("AppsFlyer: initialised; nothing is sent from this stand-in.");
	}

	public static void setAppID(string appID)
	{
		AppID = appID;
	}

	public static void setCustomerUserID(string id)
	{
		CustomerUserID = id;
		Debug.Log("AppsFlyer: customer user id " + id + " (recorded only).");
	}

	public static void setCurrencyCode(string currencyCode)
	{
		CurrencyCode = currencyCode;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		s_events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName,
			eventValues != null ? new Dictionary<string, string>(eventValues) : new Dictionary<string, string>()));
		Debug.Log("AppsFlyer: event " + eventName + " (recorded only).");
	}
}

namespace AppsFlyerSDK
{
}
