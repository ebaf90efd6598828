/*
 * Fetches classroom info from a web service, derives the classroom type, teacher, level and
 * greeting from it, and builds or updates one shared Classroom from those values.
 * RequestClassroomInfo starts this chain on enable, and again on each user-data update while the
 * object is active. Both request callbacks run DoClassroomRequestComplete, which fills the m_
 * fields and then hands off to OnClassroomTypeBundleComplete. That method creates the classroom
 * the first time and updates it afterwards, then snapshots the saved values that UpdateClassroom
 * compares against on the next pass. The classroom, toggle, level and teacher are static, so
 * static Toggle reaches instance state through the instance property, and OnDestroy resets them.
 * In the US market a bundle-loaded toggle switches between PRE_K and FIRST_AND_SECOND_GRADE by
 * destroying and recreating the classroom.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Webview;
using System;
using Core.Localization.LinguaFranca.Runtime;
namespace CYDAVIK.Classroom.V1
{
    public class ClassroomControl :
        MonoBehaviour,
        ISynapseListener<UserDataUpdatedSC>
    {
		const string CONTAINER_NAME = "ClassroomControl";
		const string CLASSROOM_INFO_ENDPOINT = "user_get_classroom_info";
		const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
		const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";
		const string BUNDLE_VARIANT = "V4_1_4";
		const string CLASSROOM_ASSETS_BUNDLE_KEY = "Classroom_Assets";
		const string CLASSROOM_K_BUNDLE_KEY = "Classroom_Kinder";
		const string CLASSROOM_1ST_GRADE_BUNDLE_KEY = "Classroom_FirstGrade";
		const string CLASSROOM_INTA_BUNDLE_KEY = "ClassroomINT_A_UI";
		const string CLASSROOM_INTB_BUNDLE_KEY = "ClassroomINT_B_UI";
		const string CLASSROOM_ASSETS_BUNDLE_NAME = "Classroom_Assets";
		const string CLASSROOM_K_BUNDLE_NAME = "Classroom_Kinder";
		const string CLASSROOM_1ST_GRADE_BUNDLE_NAME = "Classroom_FirstGrade";
		const string CLASSROOM_INTA_BUNDLE_NAME = "ClassroomINT_A_UI";
		const string CLASSROOM_INTB_BUNDLE_NAME = "ClassroomINT_B_UI";
		const string AUDIO_GROUP_KEY_EN = "Classroom_Audio_en";
		public static readonly string TOGGLE_KINDER_ANALYTICS_ID = "native kindergarten classroom:first grade classroom:change classroom";
		public static readonly string TOGGLE_1STGRADE_ANALYTICS_ID = "native first grade classroom:kindergarten classroom:classroom toggle";
		const string COOKIE_URL = "/html5/abc/classroom";
		const string CLASSROOM_ASSETS_FILE = "ClassroomAssets";
		const string CLASSROOM_ASSETS_INT_FILE = "ClassroomAssets_Int";
		const string CLASSROOM_AUDIO_CONTEXT = "ClassroomMain";
		const string LOCAL_CLASSROOM_BUNDLES = "ClassroomBundlesAndroid";

		private static readonly string TOGGLE_NAME = "ClassroomToggle";

		/// <summary>
		/// Type requested by the latest classroom info or toggle press; UpdateClassroom compares it
		/// with m_savedClassroomType to choose between a rebuild and an in-place update.
		/// </summary>
		private Classroom.Type m_classroomType;
		public Classroom.Type ClassroomType { get { return m_classroomType; } }
		private MarketLocation m_classroomLocation;
		public MarketLocation ClassroomLocation { get { return m_classroomLocation; } }
        private Classroom.Type m_savedClassroomType;
        /// <summary>
        /// Last default derived from the path level; DetermineClassType restores a saved type only
        /// while a new response yields this same default.
        /// </summary>
        private Classroom.Type m_defaultClassroomType;
        private Classroom.Type m_currentClassroomType;
        private static Classroom m_classroom = null;
        private static GameObject m_toggle = null;
        private static RectTransform m_toggleRectTransform = null;
        /// <summary>
        /// Stays "00" until a response with path info arrives, and OnDestroy resets it to "00".
        /// </summary>
        private static string m_classroomLevel = "00";
        private string m_savedTeacherName = "-1";
        private static string m_teacherName = string.Empty;
        /// <summary>
        /// Starts at "-1", which DetermineClassLevel never returns, so it differs from the first
        /// real level.
        /// </summary>
        private string m_savedClassroomLevel = "-1";
        public string ClassroomLevel { 
            get { return m_classroomLevel; } 
        }
        public static Classroom ClassroomInstance { get { return m_classroom; } }
        private Language m_language = Language.en_US;
        private static Dictionary<string, string> m_audioPathsA = new Dictionary<string, string>();
        private static Dictionary<string, string> m_audioPathsB = new Dictionary<string, string>();
        private CYDAVIKWebServicesResponse<MultiBundlePathPayload> m_multiBundlePayloadResponse;
        private AssetPathPayload m_assetPathPayload;
        private bool m_isGetAssetsDone = false;
	    private string m_classroomTypeBundleKey;
	    private string m_classroomTypeBundleName;
	    private string m_audioGroupKeyA;
	    private string m_audioGroupKeyB;
        private string m_teacherVOAudioId;
        public Action<bool> OnToggleTranslation = delegate (bool a) { };
		private Camera m_camera;
		/// <summary>
		/// Caches the first child Camera on first use; while none is found, every read searches
		/// again.
		/// </summary>
		public Camera cam {
			get {
				if (m_camera == null) {
					m_camera = GetComponentInChildren<Camera>();
                }
                return m_camera;
             }
        }

		private Dictionary<string, string> apiParams;
		public static ClassroomControl instance { get; private set; }
		/// <summary>
		/// Returns the instance set in Awake, or searches the scene for one, logging a warning when
		/// none exists.
		/// </summary>
		public static ClassroomControl Find()
		{
			if (instance == null) {
				instance = FindObjectOfType<ClassroomControl>();
			}
            if (instance == null) {
                Debug.LogWarning("ClassroomControl was not found!");
            }
            return instance;
        }

          [HideInInspector]
        public bool IsTranslated;
        public Classroom GetClassroom()
        {
            return m_classroom;
        }
        /// <summary>
        /// Registers this as the instance, reads market and language, and subscribes to translation
        /// changes; OnDestroy removes that subscription.
        /// </summary>
        private void Awake ()
		{
			instance = this;
			gameObject.name = CONTAINER_NAME;
			MarketAndLanguage.Initialize(out m_classroomLocation, out m_language);
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;
		}

		/// <summary>
		/// Returns false when the id is empty or no localized player exists; true only means the
		/// request was handed to the player.
		/// </summary>
		public bool PlaySound(string audioId, AudioGroupType soundType = AudioGroupType.MASTER)
		{
			if (string.IsNullOrEmpty(audioId) || UnityAudioPlayerLocalized.instance == null) {
				return false;
			}

			SoundConfigParamObject soundParams = new SoundConfigParamObject() { m_localizedKey = audioId, m_localizationContext = CLASSROOM_AUDIO_CONTEXT, m_groupType = soundType };
			UnityAudioPlayerLocalized.instance.PlaySound(soundParams);
			return true;
		}

		/// <summary>
		/// Maps the type to its bundle key and name; an unsupported type is logged and leaves the
		/// previous values in place.
		/// </summary>
		private void InitializeClassTypeDependentMembers(Classroom.Type type)
		{
			switch(type)
			{
				case Classroom.Type.FIRST_AND_SECOND_GRADE:
					m_classroomTypeBundleKey = CLASSROOM_1ST_GRADE_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_1ST_GRADE_BUNDLE_NAME;
					break;
				case Classroom.Type.PRE_K:
					m_classroomTypeBundleKey = CLASSROOM_K_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_K_BUNDLE_NAME;
					break;
				case Classroom.Type.INT_A:
					m_classroomTypeBundleKey = CLASSROOM_INTA_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_INTA_BUNDLE_NAME;	
					break;
				case Classroom.Type.INT_B:
					m_classroomTypeBundleKey = CLASSROOM_INTB_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_INTB_BUNDLE_NAME;	
					break;
				default:
					Debug.Log("[ClassroomControl]Classroom Type: " + type + " is not supported!");
 					break;
 			};
        }

        /// <summary>
        /// Forces landscape, requests fresh classroom info, and resets the webview cookies on each
        /// enable.
        /// </summary>
        private void OnEnable()
        {
			if (OrientationManager.Instance != null) {
                StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
			}
			RequestClassroomInfo();
            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
            Transmitter.instance.Send(new SetWebviewCookieSC(COOKIE_URL));
        }

        public bool firstTimeEnabled
        {
            get
            {
                return m_firstTimeEnabled;
            }
        }

        bool m_firstTimeEnabled = true;
        private void OnDisable()
        {
        }

        /// <summary>
        /// Skipped while inactive, because OnEnable requests the info again when the object is
        /// reactivated.
        /// </summary>
        public void HandleSC(UserDataUpdatedSC command)
        {
			if (gameObject.activeInHierarchy) {
				RequestClassroomInfo();
			}
        }
        
        private void RequestClassroomInfo()
        {
            // Both failure callbacks route to the same handler, so a failed request still
            // proceeds, using a null response that falls back to defaults.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ClassroomInfoPayload>>(
                CLASSROOM_INFO_ENDPOINT, null,
                OnClassroomRequestComplete, OnClassroomRequestFailure, OnClassroomRequestFailure, 2);
        }
        private void OnClassroomRequestComplete(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
        { 
            StartCoroutine(DoClassroomRequestComplete(response));
        }

        void OnClassroomRequestFailure()
        {
            StartCoroutine(DoClassroomRequestComplete(null));
        }

        /// <summary>
        /// Waits one frame, then resolves the type before InitializeClassTypeDependentMembers,
        /// because that method reads the type just set.
        /// </summary>
        IEnumerator DoClassroomRequestComplete(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
        { 
            yield return null;
			m_classroomType = DetermineClassType(response);
			m_teacherName = DetermineTeacherName(response);
			m_classroomLevel = DetermineClassLevel(response);
            m_teacherVOAudioId = DetermineTeacherVOAudioId(response);

            ClassroomSaveState.SaveType(m_classroomType);
            InitializeClassTypeDependentMembers(m_classroomType);
            OnClassroomTypeBundleComplete();
        }


		/// <summary>
		/// In the US, a level of 6 or lower picks PRE_K and a level of 7 or higher picks
		/// FIRST_AND_SECOND_GRADE. If the picked default matches the previous one and a saved type
		/// exists, the saved type wins, so a toggle choice survives refreshes. A default that
		/// crosses the boundary, such as level 5 then 8, overrides the saved type. Outside the US,
		/// INT_A or INT_B is chosen at random, because Range(0,2) yields 0 or 1.
		/// </summary>
		private Classroom.Type DetermineClassType(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
		{
			Classroom.Type classType;
			if(m_classroomLocation == MarketLocation.US)
			{
				// start out assuming kindergarten classroom
				classType = Classroom.Type.PRE_K;

                // response can be null if the user does not fill out any info in the profile wizard
                if (response != null && response.m_payload != null && response.m_payload.m_pathInfo != null) {
                    Classroom.Type defaultClassroomPicked = response.m_payload.m_pathInfo.m_level <= 6 ?
                                                    Classroom.Type.PRE_K : Classroom.Type.FIRST_AND_SECOND_GRADE;
                    Classroom.Type lastSavedType;
                    if (m_defaultClassroomType == defaultClassroomPicked && ClassroomSaveState.GetLastType(out lastSavedType)) {
                        classType = lastSavedType;
                    } else {
                        classType = m_defaultClassroomType = defaultClassroomPicked;
                    }
                }
			}
			else
			{
				// choose random international classroom
				classType = UnityEngine.Random.Range(0,2) == 0 ? Classroom.Type.INT_B : Classroom.Type.INT_A;
			}
			ClassroomSaveState.SaveType(classType);
			return classType;
		}
		
		/// <summary>
		/// In the US, a payload value of "TEACHER_RANDOM" is replaced by the saved teacher when one
		/// exists. With no payload, the result is whatever GetLastTeacher wrote out. Every other
		/// market gets "TEACHER_INTERNATIONAL".
		/// </summary>
		private string DetermineTeacherName(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
		{
			string teacher;
			if(m_classroomLocation == MarketLocation.US)
			{
				string lastTeacherName;
				bool lastSavedPresent = ClassroomSaveState.GetLastTeacher(out lastTeacherName);
				if(response != null && response.m_payload != null)
				{
					string teacherName = response.m_payload.m_teacher;
					bool isRandom = teacherName == "TEACHER_RANDOM";
					teacher = isRandom && lastSavedPresent ? lastTeacherName : teacherName;
				}
				else
				{
					teacher = lastTeacherName;
				}
			}
			else
			{
				teacher = "TEACHER_INTERNATIONAL";
			}
			return teacher;
		}

        /// <summary>
        /// Returns the payload greeting, or an empty string when the greeting is missing or empty.
        /// </summary>
        private string DetermineTeacherVOAudioId(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
        {
            if (response != null && response.m_payload != null && !string.IsNullOrEmpty(response.m_payload.m_greeting))
            {
                return response.m_payload.m_greeting;
            }
            else
            { 
                Debug.Log("ClassroomInfoPayload.m_greeting is null or empty. key set to empty string");
                return string.Empty;
            }
        }

		/// <summary>
		/// Level 0 becomes "TT", and any other level is zero-padded to two digits, so 3 becomes
		/// "03" and 12 stays "12". Without path info the result is "00".
		/// </summary>
		string DetermineClassLevel(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response) {
			string classLevel = "00";
			if(response != null && response.m_payload != null && response.m_payload.m_pathInfo != null) {
				classLevel = response.m_payload.m_pathInfo.m_level == 0 ? "TT" : response.m_payload.m_pathInfo.m_level.ToString("D2");
			}
			return classLevel;
		}

		/// <summary>
		/// Creation is asynchronous, so the saved snapshot is recorded before
		/// CompleteCreatingClassroom runs.
		/// </summary>
		private void OnClassroomTypeBundleComplete() {
			if(m_classroom == null) {
				CreateClassroom();
			} else {
				UpdateClassroom();
			}
			m_savedClassroomLevel = m_classroomLevel;
			m_savedClassroomType = m_classroomType;
			m_savedTeacherName = m_teacherName;
        }

        /// <summary>
        /// Copies each path from the asset groups named by m_audioGroupKeyA and m_audioGroupKeyB
        /// into the static maps, overwriting existing keys; a missing payload, asset map or group
        /// is skipped.
        /// </summary>
        void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
		{
 			if(p_assetPathPayload == null) {
 				return;
 			}
			var assetInfo = p_assetPathPayload.assetInfo;
			if(assetInfo != null) {
				if(assetInfo.ContainsKey(m_audioGroupKeyA))
				{
					foreach(KeyValuePair<string, string> dataPair in assetInfo[m_audioGroupKeyA])
					{
						m_audioPathsA[dataPair.Key] = dataPair.Value;
					}
				}
				if(assetInfo.ContainsKey(m_audioGroupKeyB))
				{
					foreach(KeyValuePair<string, string> dataPair in assetInfo[m_audioGroupKeyB])
					{
						m_audioPathsB[dataPair.Key] = dataPair.Value;
					}
				}
			}
		}

		private void CreateClassroom()
		{
			Classroom.Create(CompleteCreatingClassroom, m_classroomType, m_classroomLocation, m_classroomLevel, m_teacherName, m_teacherVOAudioId);
		}
		
        /// <summary>
        /// The gameObject parameter hides the component's own gameObject, so the activeInHierarchy
        /// check below tests the loaded classroom. A failed load or a missing Classroom component
        /// hides the loading indicator and stops before ClassroomLoadComplete is raised. In the US,
        /// the toggle is loaded once and only re-placed on later creations.
        /// </summary>
        private void CompleteCreatingClassroom(bool isSuccess, GameObject gameObject, AssetBundleRequest gameObjectFromBundle)
        {
            if(!isSuccess || gameObject == null)
            {
                Debug.LogError("Classroom prefab could not be loaded");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                return;
            }
            m_classroom = gameObject.GetComponent<Classroom>();
            if(m_classroom == null)
            {
                Debug.LogError("Instantiated Classroom prefab does not contain a Classroom component");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                return;
            }
            if(m_classroomLocation == MarketLocation.US)
            {
                if(m_toggle == null)
                {
                    CreateToggle();
                } 
                else
                {
                    PlaceToggle();
                }
            }
			m_classroom.transform.SetParent(transform);
			// Track runs only when the classroom is loaded after an earlier classroom has been
			// disabled once, because this callback clears m_firstTimeEnabled.
			m_classroom.OnDisableCallback = 
				delegate() {
					m_firstTimeEnabled = false;
				};
            ClassroomLoadComplete.Invoke();

			if (gameObject.activeInHierarchy && !firstTimeEnabled) {
				m_classroom.Track();
			}
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
        
        public Action ClassroomLoadComplete = delegate() {  };
		
		/// <summary>
		/// A US type change rebuilds the classroom. Any other change, including a type change
		/// outside the US, updates the level (only if it changed) and the teacher in place.
		/// </summary>
		private void UpdateClassroom()
		{
			if(m_classroom != null)
			{
				if(m_classroomLocation == MarketLocation.US && m_savedClassroomType != m_classroomType)
				{
					ClassroomSaveState.SaveType(m_classroomType);
					// Detaches the toggle first so that destroying the classroom does not destroy
					// it; CompleteCreatingClassroom then re-places it.
					m_toggleRectTransform.SetParent(null, false);
					Destroy(m_classroom.gameObject);
					m_classroom = null;
                    CreateClassroom();
                    Resources.UnloadUnusedAssets();
				}
				else if(m_classroom != null)
				{
					if(m_savedClassroomLevel != m_classroomLevel)
					{
						m_classroom.SetLevel(m_classroomLevel);
					}
					m_classroom.SetTeacher(m_teacherName, "WELCOME_START_NEXT_LESSON");
				}
			} else {
				Debug.LogError("Classroom bundle is not ready");
			}
			// Also runs right after the asynchronous CreateClassroom starts, and
			// CompleteCreatingClassroom hides the indicator again when it finishes.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}
		/// <summary>
		/// Flips PRE_K to FIRST_AND_SECOND_GRADE and every other type to PRE_K, reading the type
		/// from the live classroom. It then snapshots the saved values and updates the toggle's
		/// analytics id.
		/// </summary>
		public static void Toggle()
		{
			if(m_classroom == null) {
				Debug.LogError("Classroom is not created");
				return;
			}
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			instance.m_classroomType = m_classroom.type == Classroom.Type.PRE_K ? Classroom.Type.FIRST_AND_SECOND_GRADE : Classroom.Type.PRE_K;
			instance.UpdateClassroom();
         
			instance.m_savedClassroomLevel = m_classroomLevel;
			instance.m_savedClassroomType = instance.m_classroomType;
			instance.m_savedTeacherName = m_teacherName;
			if(m_toggle != null)
			{
				ClassroomItem classroomItem = m_toggle.GetComponent<ClassroomItem>();
				if(classroomItem != null)
				{
					classroomItem.analyticsId = GetToggleId(instance.m_classroomType);
				}
			}
		}

		/// <summary>
		/// Parents the toggle under the classroom's placeholder, or under the classroom root when
		/// the placeholder is absent, and zeroes its local position. It does nothing before the
		/// toggle has loaded.
		/// </summary>
		private static void PlaceToggle() {
			Transform placeholder = m_classroom.m_togglePlaceholder;
			if(m_toggleRectTransform != null)
			{
				if(placeholder != null) {
					m_toggleRectTransform.SetParent(placeholder, false);
				} else {
					m_toggleRectTransform.SetParent(m_classroom.transform, false);
				}
				m_toggle.transform.localPosition = Vector3.zero;
			}
		}
		
		private void CreateToggle()
		{
			if(m_toggle != null) {
				return;
			}
			BundleStorage.instance.GetInstantiatedGameObject(Classroom.BUNDLE_ASSETS_PACKAGE_NAME, CompleteCreatingToggle, TOGGLE_NAME, this);
		}

		/// <summary>
		/// On success, stores the toggle and places it, wires its click to Toggle, and sets its
		/// analytics id for the current type.
		/// </summary>
		private void CompleteCreatingToggle(bool isSuccess, GameObject gameObject, AssetBundleRequest gameObjectFromBundle)
		{
			if(!isSuccess || gameObject == null) {
				Debug.LogError("Classroom toggle could not be loaded");
				return;
			}
			m_toggle = gameObject;
			m_toggleRectTransform = m_toggle.GetComponent<RectTransform>();
			PlaceToggle();
			m_toggle.GetComponent<Button>().onClick.AddListener(Toggle);
			m_toggle.GetComponent<ClassroomItem>().analyticsId = GetToggleId(instance.m_classroomType);
		}

		/// <summary>
		/// FIRST_AND_SECOND_GRADE maps to the first-grade id, and every other type maps to the
		/// kindergarten id.
		/// </summary>
		private static string GetToggleId(Classroom.Type type) {
			return type == Classroom.Type.FIRST_AND_SECOND_GRADE ? TOGGLE_1STGRADE_ANALYTICS_ID : TOGGLE_KINDER_ANALYTICS_ID;
		}
		
        /// <summary>
        /// Resets the static state so the next instance starts with no classroom, toggle or cached
        /// paths; the instance property itself is left as is.
        /// </summary>
        public void OnDestroy()
        {
            m_classroom = null;			
			m_toggle = null;
			m_toggleRectTransform = null;
            m_classroomLevel = "00";
            m_teacherName = string.Empty;
            m_audioPathsA = new Dictionary<string,string>();
            m_audioPathsB = new Dictionary<string,string>();
            Resources.UnloadUnusedAssets();
            TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
        }

        /// <summary>
        /// Any language other than en_US counts as translated.
        /// </summary>
        public void ToggleTranslation(Language language)
        {
            IsTranslated = language != Language.en_US;
        }
    }
}
