using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace CYDAVIK.Classroom.V1
{
	[System.Serializable]
	public class SessionData
	{
		private const int MAX_SESSION_HOURS = 1;

		public SessionData() {}

		public long CurrentTime { get; set; }
		public float ActivityVerticalNormalizedPosition { get; set; }
		public string SelectedCategory { get; set; }
		public string SelectedSubcategory { get; set; }

		/// <summary>
		/// Gets the time span since pause.
		/// </summary>
		/// <value>The time since pause.</value>
		[JsonIgnore]
		public TimeSpan TimeSincePaused
		{
			get
			{
				var timeSpan = DateTime.UtcNow - new DateTime(CurrentTime);
				return timeSpan;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="CYDAVIK.Classroom.V1.SessionData"/> update session.
		/// The session is only updated if no more than MAX_SESSION_HOURS have passed since pause.
		/// </summary>
		/// <value><c>true</c> if update session; otherwise, <c>false</c>.</value>
		[JsonIgnore]
		public bool UpdateSession
		{
			get
			{
				return TimeSincePaused.TotalHours <= MAX_SESSION_HOURS;
			}
		}
	}

	public class SessionManager : MonoBehaviour
	{
		private static readonly string SESSION_MANAGER_PREFIXES_KEY = "SESSION_MANAGER_PREFIXES_KEY";
		
		private static readonly string SESSION_DATA_TIME = "SESSION_DATA_TIME";
		private static readonly string SESSION_DATA_VPOSITION = "SESSION_DATA_VPOSITION";

		private static readonly string SESSION_DATA_SELECTED_CATEGORY = "SELECTED_CATEGORY";
		private static readonly string SESSION_DATA_SELECTED_SUBCATEGORY = "SELECTED_SUBCATEGORY";

		private static readonly string SUBJECT_PAGE_KEY = "SUBJECT_PAGE_KEY";
		private static readonly string SUBJECT_PAGE_JSON_PARAMS = "SUBJECT_PAGE_JSON_PARAMS";

		private static SessionManager m_instance = null;

		private SessionData m_sessionData = null;

		private List<string> m_prefixes;

		private void Awake()
		{
			// Check singleton
			if(m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(gameObject);

				// Check for old prefixes
				var prefixesArrayJson = PlayerPrefs.GetString(SESSION_MANAGER_PREFIXES_KEY, string.Empty);
				if(!string.IsNullOrEmpty(prefixesArrayJson))
				{
					var prefixes = JsonConvert.DeserializeObject<string[]>(prefixesArrayJson);
					if(prefixes != null)
					{
						ClearAllPrefixes(prefixes);
					}
				}
				m_prefixes = new List<string>();

				SceneManager.sceneLoaded += OnLevelLoaded;
			}
			else
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Sets the subject page identifier and parameters from outside
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="jsonParams">Json parameters.</param>
		public static void SetSubjectPageIdAndParams(string id, string jsonParams)
		{
			if(m_instance)
			{
				m_instance.SetSubjectPageKey(id);
				m_instance.SetSubjectPageParams(jsonParams);	
			}
		}

		private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
		{
			if (SceneManager.GetActiveScene().name == "ClassroomMain")
			{
				ClearSessionData();
			}
		}

		private void OnDestroy()
		{
			if(m_instance == this)
			{
				SceneManager.sceneLoaded -= OnLevelLoaded;
				ClearAllPrefixes(m_prefixes.ToArray());
			}
		}

		/// <summary>
		/// Clears the session data of the prefixes. Each prefix corresponds of a SessionData structure in the PlayerPrefs.
		/// </summary>
		/// <param name="prefixes">Prefixes.</param>
		private void ClearAllPrefixes(string[] prefixes)
		{
			if(prefixes != null)
			{
				foreach(var prefix in prefixes)
				{
					ClearSessionData(prefix, false);		
				}
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Update the current session data with the data fetched by the caller.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="prefix">Prefix.</param>
		public void UpdateSessionData(SessionData data, string prefix = "")
		{
			m_sessionData = data;
			if(m_sessionData != null)
			{
				if(!string.IsNullOrEmpty(prefix) && !m_prefixes.Contains(prefix))
				{
					m_prefixes.Add(prefix);
				}

				PlayerPrefs.SetString(SESSION_MANAGER_PREFIXES_KEY, JsonConvert.SerializeObject(m_prefixes.ToArray()));
				PlayerPrefs.SetString(prefix + SESSION_DATA_TIME, m_sessionData.CurrentTime.ToString());
				PlayerPrefs.SetString(prefix + SESSION_DATA_VPOSITION, m_sessionData.ActivityVerticalNormalizedPosition.ToString());
				PlayerPrefs.SetString(prefix + SESSION_DATA_SELECTED_CATEGORY, m_sessionData.SelectedCategory);
				PlayerPrefs.SetString(prefix + SESSION_DATA_SELECTED_SUBCATEGORY, m_sessionData.SelectedSubcategory);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Loads the session data from the current storage and saves it into the <c>SessionData</c> structure.
		/// </summary>
		/// <returns><c>SessionData</c> structure with the latest known data if any, <c>null</c> otherwise.</returns>
		/// <param name="prefix">Prefix.</param>
		public SessionData LoadSessionData(string prefix = "")
		{
			var time = PlayerPrefs.GetString(prefix + SESSION_DATA_TIME, "0");
			var vPosition = PlayerPrefs.GetString(prefix + SESSION_DATA_VPOSITION, "0");
			var category = PlayerPrefs.GetString(prefix + SESSION_DATA_SELECTED_CATEGORY, string.Empty);
			var subcategory = PlayerPrefs.GetString(prefix + SESSION_DATA_SELECTED_SUBCATEGORY, string.Empty);

			var sessionData = new SessionData();

			var t = long.Parse(time);
			var vP = float.Parse(vPosition);

			sessionData.CurrentTime = t;
			sessionData.ActivityVerticalNormalizedPosition = vP;
			sessionData.SelectedCategory = category;
			sessionData.SelectedSubcategory = subcategory;

			return sessionData;
		}

		/// <summary>
		/// Clears the session data.
		/// </summary>
		/// <param name="prefix">Prefix.</param>
		/// <param name="forceSave">If set to <c>true</c> force the PlayerPrefs to save the result (force delete).</param>
		public static void ClearSessionData(string prefix = "", bool forceSave = true)
		{
			PlayerPrefs.DeleteKey(prefix + SESSION_DATA_TIME);
			PlayerPrefs.DeleteKey(prefix + SESSION_DATA_VPOSITION);
			PlayerPrefs.DeleteKey(prefix + SESSION_DATA_SELECTED_CATEGORY);
			PlayerPrefs.DeleteKey(prefix + SESSION_DATA_SELECTED_SUBCATEGORY);

			if(forceSave)
			{
				PlayerPrefs.Save();
			}
		}

		public void SetSubjectPageKey(string key)
		{
			PlayerPrefs.SetString(SUBJECT_PAGE_KEY, key);
			PlayerPrefs.Save();
		}

		public void SetSubjectPageParams(string jsonParams)
		{
			PlayerPrefs.SetString(SUBJECT_PAGE_JSON_PARAMS, jsonParams);
			PlayerPrefs.Save();
		}

		public string GetSubjectPageKey()
		{
			return PlayerPrefs.GetString(SUBJECT_PAGE_KEY);
		}
		public string GetSubjectPageKeyStringName()
		{
			return SUBJECT_PAGE_KEY;
		}

		public string GetSubjectPageParams()
		{
			return PlayerPrefs.GetString(SUBJECT_PAGE_JSON_PARAMS);

		}
		public string GetSubjectPageParamsStringName()
		{
			return SUBJECT_PAGE_JSON_PARAMS;
		}
	}
}
