/*
 * Unloads unused assets when warned of low memory, with a flag that stops cleanups from
 * overlapping. On Android, Start gets the current activity and a native plugin object, and only
 * CRITICAL or MODERATE warnings start a cleanup. On other platforms every warning does.
 */
using System.Collections;
using CYDAVIK.Analytics.V1;
using UnityEngine;

public class LowMemoryWarningHandler : MonoBehaviour 
{
	[SerializeField]
	private bool m_cleaningMemory;
	private AndroidJavaObject m_currentActivity;
	private AndroidJavaObject m_pluginObject;

	void Awake()
	{
		m_cleaningMemory = false;
	}

	void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			m_currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			m_pluginObject = new AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");
		}
	}

	private CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent("@mobileApp:lowMemory");

	IEnumerator  CleanMemory()
	{
		m_cleaningMemory = true;
		// The flag is cleared one frame after the unload completes, so warnings arriving during
		// that time are ignored.
		yield return Resources.UnloadUnusedAssets();
		yield return null;
		m_cleaningMemory = false;
	}

	public void OnMemoryWarning(string memorylowmsg)
	{
		Debug.LogError("Low Memory Warning Received");
		if (m_cleaningMemory == false &&
		    (Application.platform != RuntimePlatform.Android || memorylowmsg == "CRITICAL" ||
		     memorylowmsg == "MODERATE"))
		{
			Debug.LogError("Low Memory Warning Received: Cleaning Memory");
			StartCoroutine(CleanMemory());
		}
	}

	/// <summary>
	/// Calls to this method are removed unless DEBUG is defined. It uses the Android objects from
	/// Start, which are set only on Android.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	void SendLowMemoryAnalytics()
	{
		Debug.LogError("Low Memory Warning Received: Sending analytics");
		string returnStr = string.Empty;
		returnStr = m_pluginObject.Call<string>("getMemoryUsage", m_currentActivity);
		customAnalyticsEvent.kvp = UtilClasses.KVPFromString(returnStr);
		AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);
	}

}
