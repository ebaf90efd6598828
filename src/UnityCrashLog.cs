using UnityEngine;
using UnityEngine.CrashLog;

public class UnityCrashLog : MonoBehaviour
{
	void Awake()
	{
		#if !UNITY_IOS && !UNITY_WEBGL && !UNITY_ANALYTICS
			CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", Application.version, "SampleProject");
		#endif

	}
}
