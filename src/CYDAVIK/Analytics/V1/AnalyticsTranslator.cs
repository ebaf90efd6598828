/*
 * Builds analytics payloads from the app's current page state and hands them to AnalyticsReporter.
 * The page state is kept in fields: the page-detail string is split on "::" into wall, category
 * and section, and the page area is stored with any leading wall prefix removed. A webview flag
 * and its URL decide whether a payload carries the webview URL or the native page detail. HandleSC
 * stores the tracking cookie and a server/client clock offset that GetTimeStamp applies to every
 * payload. The AddEvent overloads queue single events, while AddActivitiesAnalytics writes an
 * activity payload into a caller-supplied list and returns that list as JSON instead of queuing
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.DalneTia.UserData;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
	/// <summary>
	/// The class is in charge of translating all application input to the analytics server.
	/// </summary>
	public class AnalyticsTranslator : MonoBehaviourSingleton<AnalyticsTranslator>,  
		ISynapseListener<ResourceEnumerateSC>
	{
		public const string LINK_NAME_KEY_NAME =        "linkName";

		private const string CID_KEY_NAME = "cid";
		private const string PAGE_DETAIL_NAME = "pageDetail";
		private const string PAGE_DETAIL_NAME2 = "page_detail";
		public const string USER_AGENT = "UNITY";

		public const string LESSONID_KEY_NAME =         "lessonid";
		public const string PATHID_KEY_NAME =           "pathid";
		public const string PLAYID_KEY_NAME =           "playid";
		public const string SITE_KEY_NAME = "site";

		public const string APP_NAME_FORMATTER = "<an>";
		public const string PAGE_CATEGORY_FORMATTER = "<pc>";
		public const string PAGE_SECTION_FORMATTER = "<ps>";

		/// <summary>
		/// When set in the inspector, view events are passed through their Format method before
		/// AddEvent reads their fields.
		/// </summary>
		[SerializeField]
		private bool m_formatViewAnalytics = false;

		/// <summary>
		/// Milliseconds to add to the client clock to match the server clock; it stays 0 until
		/// HandleSC runs, so earlier timestamps use the raw client clock.
		/// </summary>
		private long TRACKER_TIMESTAMP_DELTA;
		private string m_trackCookie;
		private string m_userAgent;
		private string m_defaultUserAgent;
		private string m_appName;
		/// <summary>
		/// The area that was in effect before the latest view event changed it; GetRecentPageArea
		/// returns it.
		/// </summary>
		private string m_recentPageArea = string.Empty;
		private string m_contentGradeLevel;

		private string m_pageDetail;
		protected string m_pageArea;
		private bool m_WebviewHidden = true;
		private string m_WebviewURL = string.Empty;

		/// <summary>
		/// SplitPageDetail fills these from the last page-detail string; m_pageWall is also the
		/// prefix that RemovePageWall strips from areas.
		/// </summary>
		protected string m_pageSection = string.Empty;
		protected string m_pageCategory = string.Empty;
		protected string m_pageWall = string.Empty;

		private event Action<string> onNativePageAreaUpdated;
		/// <summary>
		/// Removing before adding keeps the same delegate from being subscribed twice; different
		/// delegates still accumulate.
		/// </summary>
		public event Action<string> OnNativePageAreaUpdated//Except for initialization, one listener only!
		{
			add
			{
				onNativePageAreaUpdated -= value;//Make sure we only have one listener
				onNativePageAreaUpdated += value;
			}
			remove
			{
				onNativePageAreaUpdated -= value;
			}
		}

		/// <summary>
		/// The getter calls the native or the webview hook depending on m_WebviewHidden; both hooks
		/// return the same stored area unless a subclass overrides them. The setter stores the
		/// value with its wall prefix removed.
		/// </summary>
		public string pageArea
		{
			get
			{
				if (m_WebviewHidden)
				{
					return GetNativePageArea();
				}
				return GetWebviewPageArea();
			}

			set
			{
				m_pageArea = RemovePageWall(value);
			}
		}
		protected virtual string GetNativePageArea()
		{
			return m_pageArea;
		}
		protected virtual string GetWebviewPageArea()
		{
			return m_pageArea;
		}


		public string GetPageDetail()
		{
			return m_pageDetail;
		}

		/// <summary>
		/// Uses m_pageWall as it was last split, so SplitPageDetail must run before an area is
		/// assigned. Example: with wall "home", "home::games" gives "games", while "homegames" or
		/// an empty wall leave the input unchanged.
		/// </summary>
		private string RemovePageWall(string inStr)
		{
			// we're removing the page wall because it's sent every time a new web page is loaded
			if (string.IsNullOrEmpty(m_pageWall) == false && string.IsNullOrEmpty(inStr) == false)
			{
				string wallWithSeparator = m_pageWall + "::";
				if (inStr.StartsWith(wallWithSeparator))
				{
					return inStr.Remove(0, wallWithSeparator.Length);
				}
			}
			return inStr;
		}
		/// <summary>
		/// The setter passes null through unchanged, so the stored area becomes null.
		/// </summary>
		public void ResetPageArea()
		{
			pageArea = null;
		}

		public void SetWebviewHidden(bool bHidden)
		{
			m_WebviewHidden = bHidden;
		}

		/// <summary>
		/// A null area is stored as empty. From the URL, a single leading slash is dropped, each
		/// "/" becomes a backslash followed by "/", and then every backslash is removed; the
		/// slashes come back and only backslashes from the input are lost, so "/a/b" becomes "a/b".
		/// </summary>
		public void SetWebviewCookieAreaAndURL(string szArea, string szURL)
		{
			pageArea = szArea ?? string.Empty;

			Debug.LogErrorFormat("<color=#00ffffff>Setting pageArea from webview to {0}</color>", szArea);
			if (!string.IsNullOrEmpty(szURL))
			{
				if (szURL.StartsWith("/"))
				{
					szURL = szURL.Substring(1);
				}

				szURL = szURL.Replace("/", "\\/");
				szURL = szURL.Replace("\\", string.Empty);
			}
			m_WebviewURL = szURL;
		}

		/// <summary>
		/// The server time arrives in seconds and the client clock is in milliseconds, so the
		/// server value is scaled by 1000 before subtracting. Example: a server time of 1000 s and
		/// a client time of 999500 ms give a delta of 500 ms.
		/// </summary>
		public void HandleSC(ResourceEnumerateSC command)
		{
			m_trackCookie = command.resourceData.m_trackerCookie.m_value;
			long serverTime = command.resourceData.m_serverTimeStamp;//Sending seconds
			long clientTime = CurrentTimeMillis();				//Comparing milliseconds
			TRACKER_TIMESTAMP_DELTA = 1000 * serverTime - clientTime;
		}

		private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// Milliseconds since the Unix epoch in UTC, truncated to a whole number.
		/// </summary>
		public static long CurrentTimeMillis()
		{
			return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}

		/// <summary>
		/// This function is used for method activities only
		/// </summary>
		/// <param name="analyticsIndex"> The index this analytics event applies to </param>
		/// <param name="list"> The list of objects the event payload is written into </param>
		/// <returns> The list as a json string </returns>
		public string AddActivitiesAnalytics(int analyticsIndex, List<object> list, string cid = null, long? playid = null, string pathid = null, string lessonId = null, Dictionary<string, string> parameters = null)
		{
			// Pads the list with empty strings so that analyticsIndex either exists or is the next
			// free slot. Example: with 1 item and index 3, entries 1 and 2 are added and the
			// payload is appended at 3.
			for (int i = list.Count; i < analyticsIndex; ++i)
			{
				list.Add(string.Empty);
			}
			BaseEventLogPayload eventLog = GetBaseEventLogPayloadForActivities(parameters);
			// An explicit argument fills a key only when parameters did not already supply it; a
			// lessonId of "0" is also skipped.
			if (eventLog.m_kvp.ContainsKey(CID_KEY_NAME) == false && string.IsNullOrEmpty(cid) == false)
			{
				eventLog.m_kvp[CID_KEY_NAME] = cid;
			}
			if (eventLog.m_kvp.ContainsKey(LESSONID_KEY_NAME) == false && string.IsNullOrEmpty(lessonId) == false && lessonId != "0")
			{
				eventLog.m_kvp[LESSONID_KEY_NAME] = lessonId;
			}
			if (eventLog.m_kvp.ContainsKey(PATHID_KEY_NAME) == false && string.IsNullOrEmpty(pathid) == false)
			{
				eventLog.m_kvp[PATHID_KEY_NAME] = pathid;
			}
			if (eventLog.m_kvp.ContainsKey(PLAYID_KEY_NAME) == false && playid != null)
			{
				eventLog.m_kvp[PLAYID_KEY_NAME] = playid.Value.ToString();
			}
			// Appends when the list ends exactly at the index; otherwise it overwrites whatever is
			// there.
			if (list.Count == analyticsIndex)
			{
				list.Add(eventLog);
			}
			else
			{
				list[analyticsIndex] = eventLog;
			}
			// Runs after the payload is in the list but before serialising, and it changes the
			// same dictionary, so the returned JSON has no empty or "0" values.
			IgnoreEmptyKvps(eventLog);
			return JsonConvert.SerializeObject(list);
		}

		public BaseEventLogPayload GetBaseEventLogPayloadForActivities(Dictionary<string, string> parameters)
		{
			// Only cid, lessonid, pathid and playid are copied from parameters, and other keys are
			// dropped; site is always set to "html5".
			Dictionary<string, string> finalkvps = new Dictionary<string, string>();
			BaseEventLogPayload eventLogObject = new BaseEventLogPayload
			{
				m_kvp = finalkvps,
				m_trackCookie = GetTrackerCookie(),
				m_codeBase = GetCodeBase(),
				m_userAgent = GetUserAgent(),
				m_defaultUserAgent = GetDefaultUserAgent(),
				m_appName = GetAppName(),
				m_connectionStatus = ConnectivityManager.Instance.HasConnection == false ? "offline" : "online",
				m_time = GetTimeStamp(),
			};
			if (parameters != null)
			{
				eventLogObject.m_pageDetail = GetStringFromDictionary(parameters, PAGE_DETAIL_NAME, PAGE_DETAIL_NAME2);
				string cid = null;
				if (parameters.ContainsKey(CID_KEY_NAME))
				{
					cid = parameters[CID_KEY_NAME];
					// Keeps only the part before the first comma: "12,34" becomes "12".
					if (cid.Contains(","))
					{
						cid = cid.Substring(0, cid.IndexOf(","));
					}
					finalkvps[CID_KEY_NAME] = cid;
				}
				if (parameters.ContainsKey(LESSONID_KEY_NAME))
				{
					finalkvps[LESSONID_KEY_NAME] = parameters[LESSONID_KEY_NAME];
				}
				if (parameters.ContainsKey(PATHID_KEY_NAME))
				{
					finalkvps[PATHID_KEY_NAME] = parameters[PATHID_KEY_NAME];
				}
				if (parameters.ContainsKey(PLAYID_KEY_NAME))
				{
					finalkvps[PLAYID_KEY_NAME] = parameters[PLAYID_KEY_NAME];
				}
			}
			finalkvps[SITE_KEY_NAME] = "html5";
			// A page detail found in parameters becomes the translator's current detail and is
			// split again; without one, the last known detail is used.
			if (string.IsNullOrEmpty(eventLogObject.m_pageDetail) == false)
			{
				m_pageDetail = eventLogObject.m_pageDetail;
				SplitPageDetail();
			}
			else
			{
				eventLogObject.m_pageDetail = m_pageDetail;
			}

			// m_area is still null on this new payload, so the current area is always filled in
			// here.
			SetAreaAndPageInfoForPayload(eventLogObject);

			return eventLogObject;
		}

		/// <summary>
		/// Holds the fields both AddEvent paths share, with the grade level left by the last view
		/// event; area and page info are left to the caller.
		/// </summary>
		private EventLogPayload GetEventLogPayload()
		{
			EventLogPayload eventLog = new EventLogPayload
			{
				m_codeBase = GetCodeBase(),
				m_userAgent = GetUserAgent(),
				m_defaultUserAgent = GetDefaultUserAgent(), 
				m_appName = GetAppName(),
				m_connectionStatus = ConnectivityManager.Instance.HasConnection == false ? "offline" : "online",
				m_trackCookie = GetTrackerCookie(),
				m_time = GetTimeStamp(),
				m_contentGradeLevel = m_contentGradeLevel,
				m_masterAccountMemberId = UserDataManager.MasterAccountMemberId,
				m_memberId = UserDataManager.MemberId
			};
			return eventLog;
		}

		/// <summary>
		/// A view event changes the translator's page state before the payload is built. Grade
		/// level and page detail are replaced, with null when the event's value is empty. If the
		/// event has an area, the previous area is saved and the listener receives the new one.
		/// </summary>
		internal void AddEvent(ViewAnalyticsEvent analyticsEvent)
		{
			//Give one last chance to format the event before sending
			if(m_formatViewAnalytics)
			{
				analyticsEvent = analyticsEvent.Format();
			}

			m_contentGradeLevel = string.IsNullOrEmpty(analyticsEvent.contentGradeLevel) == false ? analyticsEvent.contentGradeLevel : null;

			m_pageDetail = string.IsNullOrEmpty(analyticsEvent.pageDetail) == false ? analyticsEvent.pageDetail : null;
			// Must run before pageArea is set, because the setter strips the wall taken from this
			// detail.
			SplitPageDetail();

			if (string.IsNullOrEmpty(analyticsEvent.area) == false)
			{
				m_recentPageArea = pageArea;
				pageArea = analyticsEvent.area;
				if (onNativePageAreaUpdated != null)
				{
					onNativePageAreaUpdated(pageArea ?? string.Empty);
				}
			}
			EventLogPayload eventLog = GetEventLogPayload();
			analyticsEvent.UpdateEvent(eventLog);
			// Set after UpdateEvent, so the current area replaces any area the event wrote; this
			// path does not call SetAreaAndPageInfoForPayload.
			eventLog.m_area = pageArea;

			ReportPayload(eventLog, analyticsEvent.forceSend);
		}

		/// <summary>
		/// Needs exactly four "::"-separated parts, and the fourth is not stored: "w::c::s::x"
		/// gives wall w, category c and section s. Any other count clears all three, and an empty
		/// detail leaves them as they were.
		/// </summary>
		private void SplitPageDetail()
		{
			if (string.IsNullOrEmpty(m_pageDetail) == false)
			{
				string[] pageDetailParts = m_pageDetail.Split(new string[] { "::" }, StringSplitOptions.None);
				if (pageDetailParts.Length != 4)
				{
					m_pageSection = string.Empty;
					m_pageCategory = string.Empty;
					m_pageWall = string.Empty;
					UnityEngine.Debug.LogError("m_pageDetail, wrong format:\n" + m_pageDetail);
				}
				else
				{
					m_pageSection = pageDetailParts[2];
					m_pageCategory = pageDetailParts[1];
					m_pageWall = pageDetailParts[0];
				}
			}
			else
			{
				UnityEngine.Debug.LogError("m_pageDetail is empty");
			}
		}

		/// <summary>
		/// Unlike the view overload, this leaves the page state unchanged; an area or page detail
		/// the event wrote is kept, and only null fields are filled.
		/// </summary>
		internal void AddEvent(AnalyticEvents analyticsEvent)
		{
			EventLogPayload eventLog = GetEventLogPayload();
			analyticsEvent.UpdateEvent(eventLog);

			SetAreaAndPageInfoForPayload(eventLog);
			ReportPayload(eventLog, analyticsEvent.forceSend);
		}

		/// <summary>
		/// Empty and "0" kvp values are removed before the payload is queued.
		/// </summary>
		private void ReportPayload(EventLogPayload eventLogPayload, bool forceSend)
		{
			IgnoreEmptyKvps(eventLogPayload);
			AnalyticsReporter.instance.Report(eventLogPayload, forceSend);
		}

		/// <summary>
		/// While the webview is shown with a known URL, the URL goes under page_info_key and
		/// page_info_value is cleared. Otherwise the native detail fills page_info_value if it is
		/// null, and page_info_key is cleared. Values already set on the payload are kept.
		/// </summary>
		protected virtual void SetAreaAndPageInfoForPayload(BaseEventLogPayload eventLogObject)
		{
			if (eventLogObject.m_area == null)
			{
				eventLogObject.m_area = pageArea;
			}

			if (m_WebviewHidden == false && string.IsNullOrEmpty(m_WebviewURL) == false)
			{
				eventLogObject.m_pageDetail = null;
				if (eventLogObject.m_pageDetailWebview == null)
				{
					eventLogObject.m_pageDetailWebview = m_WebviewURL;
				}
			}
			else
			{
				if (eventLogObject.m_pageDetail == null)
				{
					eventLogObject.m_pageDetail = m_pageDetail;
				}

				eventLogObject.m_pageDetailWebview = null;
			}
		}

		/// <summary>
		/// Client time shifted by the server offset, in seconds with a fraction: with a delta of
		/// 500 and a client time of 1000500 ms it returns 1001.0.
		/// </summary>
		public double GetTimeStamp()
		{
			return (CurrentTimeMillis() + TRACKER_TIMESTAMP_DELTA) / 1000.0D;
		}

		public string GetTrackerCookie()
		{
			return m_trackCookie;
		}

		/// <summary>
		/// Tries the keys in order and returns the first value found; a key that maps to null
		/// counts as absent.
		/// </summary>
		private string GetStringFromDictionary(Dictionary<string, string> parameters, params string[] key)
		{
			string output;
			for (int i = 0; i < key.Length; ++i)
			{
				output = GetStringFromDictionarySingle(parameters, key[i]);
				if (output != null)
				{
					return output;
				}
			}
			return null;
		}

		private string GetStringFromDictionarySingle(Dictionary<string, string> parameters, string key)
		{
			if (parameters.ContainsKey(key) == true)
			{
				return parameters[key];
			}
			return null;
		}

		public void SetUserAgent(string userAgent)
		{
			m_userAgent = userAgent;
		}

		public string GetRecentPageArea()
		{
			return m_recentPageArea;
		}

		public string GetUserAgent()
		{
			if (string.IsNullOrEmpty(m_userAgent))
			{
				UnityEngine.Debug.LogWarning("User agent is blank, this shouldn't happen.");
				return string.Empty;
			}
			return m_userAgent;
		}

		public void SetDefaultUserAgent(string inUserAgent)
		{
			m_defaultUserAgent = inUserAgent;
		}

		private string GetDefaultUserAgent()
		{
			if (string.IsNullOrEmpty(m_defaultUserAgent))
			{
				UnityEngine.Debug.LogWarning("AnalyticsReporter: Original user agent is blank. This should not happen.");
				return string.Empty;
			}
			return m_defaultUserAgent;
		}

		public void SetAppName(string inAppName)
		{
			m_appName = inAppName;
		}

		public string GetAppName()
		{
			if (string.IsNullOrEmpty(m_appName))
			{
				UnityEngine.Debug.LogWarning("AnalyticsReporter: App name is blank. This should not happen.");
				return string.Empty;
			}
			return m_appName;
		}

		/// <summary>
		/// Later checks override earlier ones; any platform not listed reports "unity editor".
		/// </summary>
		public string GetCodeBase()
		{
			string codeBase = "unity editor";
			if (Application.platform == RuntimePlatform.Android)
				codeBase = "android unity";
			if (Application.platform == RuntimePlatform.WindowsEditor)
				codeBase = "unity editor windows";
			if (Application.platform == RuntimePlatform.OSXEditor)
				codeBase = "unity editor osx";
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				codeBase = "unity";
			return codeBase;
		}

		/// <summary>
		/// Accepts three or more parts, unlike SplitPageDetail, which needs exactly four, and reads
		/// without changing any stored state.
		/// </summary>
		public string GetPageSectionOnly()
		{
			if (string.IsNullOrEmpty(m_pageDetail) == false)
			{
				string delim = "::";
				string[] pageDetailParts = m_pageDetail.Split(new string[] { delim }, StringSplitOptions.None);
				if (pageDetailParts.Length < 3)
				{
					UnityEngine.Debug.LogError("m_pageDetail, wrong format:\n" + m_pageDetail);
					return null;
				}
				else
				{
					return pageDetailParts[2];
				}
			}
			else
			{
				UnityEngine.Debug.LogError("m_pageDetail is empty");
				return null;
			}
		}

		/// <summary>
		/// This function removes dictionary (key/value pair) which value is null or 0. Server yells if it sees value null or 0 :)
		/// </summary>
		/// <param name="payload"></param>
		private void IgnoreEmptyKvps(BaseEventLogPayload payload)
		{
			if (payload.m_kvp == null)
			{
				return;
			}
			// Keys are collected first because removing from a Dictionary while enumerating it
			// throws.
			List<string> keysToRemove = new List<string>();
			foreach (KeyValuePair<string, string> kvp in payload.m_kvp)
			{
				if (string.IsNullOrEmpty(kvp.Value) || kvp.Value.Equals("0"))
				{
					keysToRemove.Add(kvp.Key);
				}
			}
			keysToRemove.ForEach(key =>
			{
				payload.m_kvp.Remove(key);
			});
		}

		internal string GetPageCategory()
		{
			return m_pageCategory ?? string.Empty;
		}

		internal string GetPageSection()
		{
			return m_pageSection ?? string.Empty;
		}
	}
}
