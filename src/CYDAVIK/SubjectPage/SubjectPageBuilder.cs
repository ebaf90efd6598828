using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.ObjectPooling;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.SubjectPage;
using CYDAVIK.Analytics.V1;
using TMPro;
using Newtonsoft.Json;
using DG.Tweening;
using System.Collections;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UI.V1;
using Newtonsoft.Json.Linq;
using Core.Localization.LinguaFranca.Runtime;
using MovementEffects;

namespace CYDAVIK.SubjectPage
{
	public class SubjectPageBuilder : MonoBehaviour, ITrackableItem
	{
		private class ApiKey
		{
			public string Language;
			public string Grade;
			public string SubjectPage;
			public string Category;
			public string Subcategory;

			public static ApiKey FromString(string key)
			{
				ApiKey apiKey = null;

				if (key != null)
				{
					apiKey = new ApiKey();
					string[] tokens = key.Split('-');

					if (tokens.Length > 2)
					{
						apiKey.Language = tokens?[0];
						apiKey.Grade    = tokens?[1];
						apiKey.SubjectPage   = tokens?[2];

						if (tokens.Length > 3)
						{
							apiKey.Category = tokens?[3];

							if (tokens.Length > 4)
							{
								apiKey.Subcategory = tokens?[4];
							}
						}
					}
				}

				return apiKey;
			}

			public override string ToString()
			{
				List<string> tokens = new List<string>();

				if (!String.IsNullOrEmpty(Language))
				{
					tokens.Add(Language);
				}

				if (!String.IsNullOrEmpty(Grade))
				{
					tokens.Add(Grade);
				}

				if (!String.IsNullOrEmpty(this.SubjectPage))
				{
					tokens.Add(this.SubjectPage);
				}

				if (!String.IsNullOrEmpty(Category))
				{
					tokens.Add(Category);
				}

				if (!String.IsNullOrEmpty(Subcategory))
				{
					tokens.Add(Subcategory);
				}

				return String.Join("-", tokens.ToArray());
			}
		}

		private const int InitialSubjectCategoryPoolSize = 4;
		private const int InitialSubjectSubcategoryPoolSize = 4;
		private const int InitialSubjectActivityPoolSize = 200;
		private const string RemoveWhiteSpaceRegex = "[\\s]";

		private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";

		private const string READ_TO_ME_ACTIVITY_TYPE = "readtome";
		private const string READ_TO_ME_SCENE_NAME = "ReadToMe";

        private const string MUSIC_VIDEO_ACTIVITY_TYPE = "music_video";

        private const string ANMATION_ACTIVITY_TYPE = "animation";

        private const string CONTINUE_TO_STRING = "abc/subject_pages?state=home/kindergarten&nodeid=";

        private const int LAST_INDEX = 6;

        [SerializeField] private SubjectPageController m_subjectPageController;

		[SerializeField] private SubjectPageCategory m_subjectCategoryPrefab;
		[SerializeField] private SubjectPageSubCategory m_subjectSubCategoryPrefab;
		[SerializeField] private ActivityButton m_activityButtonPrefab;
		[SerializeField] private Button m_gradeSelectButtonPrefab;
		[SerializeField] private CategoryPopUp m_categoryPopupPrefab;

		[SerializeField] private Transform m_subjectCategoryParent;
		[SerializeField] private Transform m_subjectSubcategoryParent;
		[SerializeField] private Transform m_subjectSubcategoryContainer;

		[SerializeField] private Transform m_activityParent;
		private GridLayoutGroup m_grid;

		private ClassroomControl classroomControl;

		private GameObject keyboard;
		private bool waitingKeyboardToLoad;

		[SerializeField]
		[TranslationKeyIsValueInInspector]
		private TextMeshProUGUI m_categoryText;
		[SerializeField] private Image m_subjectImage;
		[SerializeField] private Image m_TopMenuImage;
		[SerializeField] private Image m_TextSpeakEnglishImage;

		[SerializeField] private ScrollRect m_activitiesScrollRect;
		private float m_lastscrollTime = 0;

		[SerializeField] private GridElementsFitter m_gridFitter;

		private float m_gradeSelectorIconWidth = 125.5f;
		[SerializeField] private Button       m_gradeSelectButton;
		[SerializeField] private GradeSelectorMenu m_gradeSelector;
		[SerializeField] private Sprite[]     m_gradeIconSprites;

		[SerializeField] private Image  m_caret;
		[SerializeField] private Sprite m_whiteArrow;
		[SerializeField] private Sprite m_blackArrow;

		[SerializeField] private ActivityButton.ActivityIconTransformInfo[] m_activityIconInfos;

		private Rect m_dectectionRect;


		private SubjectPageCategory m_currentCategory = null;



        private List<Coroutine> m_showActivitiesCoroutines;


		private bool m_shouldPreloadKeyboard;

		protected MarketLocation m_SubjectPagesLocation;

		private global::Core.Localization.LinguaFranca.Runtime.Language m_language;
		private string m_CurrentApiKey;

		private string m_scrollRectPosKey
		{
			get
			{
				return m_CurrentApiKey + "_scroll_rect_pos_";
			}
		}

		private string m_subjectPageLabel;

		private SessionManager m_sessionManager;
		private SessionData m_sessionData;

		public Action<CYDAVIKWebServicesResponse<MultiBundlePathPayload>> OnBundlePathRequestLoaded;

		// Used to track the active popup that hasn't loaded yet
		private CategoryPopUp m_pendingPopup = null;

		public AnalyticsEventTypeEnum eventType{ get; private set; }
		public IAnalyticsEvent         analyticsId { get; private set; }

		private void Awake()
		{
			Instance = this;
			Application.targetFrameRate = 60;

			Transmitter.instance.Send(new ChangeShellPanelSC(true));

			CreateObjectPools();

			m_subjectPageController.UpdateActivities += OnUpdateActivities;
			m_subjectPageController.PageLoaded += OnSubjectPageLoaded;
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

			if (m_activityParent != null)
			{
				m_grid = m_activityParent.gameObject.GetComponent<GridLayoutGroup>();
				if (m_grid != null)
				{
					m_grid.constraintCount = 4;
				}
				else
				{
					Debug.LogError("no grid was found");
				}
			}
			else
			{
				Debug.LogError("Activity parent reference not set! GameObject: " + gameObject.name);
			}


			if(m_subjectImage == null)
			{
				Debug.LogError("Header image reference not set! GameObject: " + gameObject.name);
			}


			if(m_caret != null)
			{
				m_caret.color = UnityEngine.Color.clear;
			}
			else
			{
				Debug.LogError("Caret image reference not set! GameObject: " + gameObject.name);
			}


			if(m_activitiesScrollRect != null)
			{
				RectTransform scrollRectBounds = m_activitiesScrollRect.transform as RectTransform;

				Vector3[] rectWorldCorners = new Vector3[4];
				scrollRectBounds.GetWorldCorners(rectWorldCorners);

				m_dectectionRect = new Rect();

				m_dectectionRect.x = Mathf.Min(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x);
				m_dectectionRect.y = Mathf.Min(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y);

				m_dectectionRect.width = Mathf.Max(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x)
				- Mathf.Min(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x);

				m_dectectionRect.height = Mathf.Max(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y)
				- Mathf.Min(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y);
				m_dectectionRect.height += (m_dectectionRect.height * 0.33f);

				m_dectectionRect.width += (m_dectectionRect.width * 0.25f);

				m_dectectionRect.x -= ((m_dectectionRect.width * 0.25f) / 2.0f);
				m_dectectionRect.y -= ((m_dectectionRect.height * 0.33f) / 2.0f);

				m_dectectionRect.y += 1.0f;
			}
			else
			{
				Debug.LogError("Activities scroll rect reference not set! GameObject: " + gameObject.name);
			}


			if(m_gradeSelectButton != null)
			{
				m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);
				m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);
			}


			m_activitiesScrollRect.GetComponent<SubjectPageScroller>().OnScrollCallback += UpdateButtons;
            m_activitiesScrollRect.GetComponent<SubjectPageScroller>().OnScrollCallback += ScrollRecord;


			MarketAndLanguage.Initialize(out m_SubjectPagesLocation, out m_language);
			m_subjectPageController.m_language = m_language;
			if(m_gradeSelector == null)
			{
				Debug.LogError("Grade selector not assigned");
			}
			else if(m_language != global::Core.Localization.LinguaFranca.Runtime.Language.en_US)
			{
				m_gradeSelector.gameObject.SetActive(false);
			}
			m_gradeSelector.CloseButton.onClick.AddListener(OnGradeSelectClose);

			m_sessionManager = FindObjectOfType<SessionManager>();
			if(m_sessionManager == null)
			{
				Debug.LogError("Session manager reference not found! GameObject: " + gameObject.name);
			}
			
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;

			m_showActivitiesCoroutines = new List<Coroutine>();
		}

		private void CreateObjectPools()
		{
			if (m_subjectPageController == null)
			{
				m_subjectPageController = FindObjectOfType<SubjectPageController>();
				if (m_subjectPageController == null)
				{
					GameObject.Destroy(transform.parent.gameObject);
					return;
				}
			}

			if (m_subjectCategoryPrefab != null)
			{
				m_subjectCategoryPrefab.CreatePool<SubjectPageCategory>(InitialSubjectCategoryPoolSize);
			}
			else
			{
				Debug.LogError("Subject Category Prefab reference not set! GameObject: " + gameObject.name);
			}


			if(m_subjectSubCategoryPrefab != null)
			{
				m_subjectSubCategoryPrefab.CreatePool<SubjectPageSubCategory>(InitialSubjectSubcategoryPoolSize);
			}
			else
			{
				Debug.LogError("Subject Subcategory prefab reference not set! GameObject: " + gameObject.name);
			}


			m_activityButtonPrefab = Resources.Load<ActivityButton>("SubjectPageActivityButton");
			if(m_activityButtonPrefab != null)
			{
				m_activityButtonPrefab.CreatePool<ActivityButton>(InitialSubjectActivityPoolSize);
			}
			else
			{
				Debug.LogError("Activity Button reference not set! GameObject: " + gameObject.name);
			}


			if(m_subjectCategoryParent == null)
			{
				Debug.LogError("Subject category reference not set! GameObject: " + gameObject.name);
			}


			if(m_subjectSubcategoryParent == null)
			{
				Debug.LogError("Subject sub category reference not set! GameObject: " + gameObject.name);
			}
		}
		
		private void OnDestroy()
		{
            Instance = null;
			m_activitiesScrollRect.onValueChanged.RemoveAllListeners();

			TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
		}


		private void ToggleTranslation(global::Core.Localization.LinguaFranca.Runtime.Language language)
		{
			m_language = language;

			m_subjectPageController.LanguageToggleAudio(m_language);

			if(m_TextSpeakEnglishImage != null)
			{
				if(m_TextSpeakEnglishImage.IsActive())
				{
					if(m_language == global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN)
					{
						m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
					}
					else
					{
						m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
					}
				}
			}
		}


		private void SetScrollRectBounds()
		{
			RectTransform scrollRectBounds = m_activitiesScrollRect.transform as RectTransform;

			Vector3[] rectWorldCorners = new Vector3[4];
			scrollRectBounds.GetWorldCorners(rectWorldCorners);

			m_dectectionRect = new Rect();

			m_dectectionRect.x = Mathf.Min(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x);
			m_dectectionRect.y = Mathf.Min(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y);

			m_dectectionRect.width = Mathf.Max(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x)
			- Mathf.Min(rectWorldCorners[0].x, rectWorldCorners[1].x, rectWorldCorners[2].x, rectWorldCorners[3].x);

			m_dectectionRect.height = Mathf.Max(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y)
			- Mathf.Min(rectWorldCorners[0].y, rectWorldCorners[1].y, rectWorldCorners[2].y, rectWorldCorners[3].y);
			m_dectectionRect.height += (m_dectectionRect.height * 0.33f);

			m_dectectionRect.width += (m_dectectionRect.width * 0.25f);

			m_dectectionRect.x -= ((m_dectectionRect.width * 0.33f) / 2.0f);
			m_dectectionRect.y -= ((m_dectectionRect.height * 0.10f) / 2.0f);

			m_dectectionRect.y += 1.0f;
		}


		private void OnApplicationPause(bool pause)
		{
			if(pause) UpdateSession();
		}

		private void UpdateSession()
		{
			if(m_sessionManager != null && m_activitiesScrollRect != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null)
			{
				SubjectPageCategory currCategory = null;
				SubjectPageSubCategory currSubCategory = null;
				List<SubjectPageCategory> categories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
				List<SubjectPageSubCategory> subCategories = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();
				if(categories != null && categories.Count > 0)
				{
					for(int i = 0; i < categories.Count; ++i)
					{
						if(categories[i] != null && categories[i].selected == true)
						{
							currCategory = categories[i];
							break;
						}
					}
				}
				if(subCategories != null && subCategories.Count > 0)
				{
					for(int i = 0; i < subCategories.Count; ++i)
					{
						if(subCategories[i] != null && subCategories[i].Selected == true)
						{
							currSubCategory = subCategories[i];
							break;
						}
					}
				}
				if(currCategory != null)
				{
					string apiSubCategory = currSubCategory != null ? currSubCategory.APIKey : string.Empty;
					SessionData sessionData = new SessionData();
					sessionData.ActivityVerticalNormalizedPosition = m_activitiesScrollRect.verticalNormalizedPosition;
					sessionData.SelectedCategory = currCategory.APIKey;
					sessionData.SelectedSubcategory = apiSubCategory;
					sessionData.CurrentTime = DateTime.UtcNow.Ticks;
					m_sessionManager.UpdateSessionData(sessionData, m_subjectPageController.navigationId);
				}
			}
		}

		public static SubjectPageBuilder Instance { get; private set; }

		private IEnumerator<float> ShowActivities(SubjectPageCategory category, bool forceReload = false)
		{
			if (category != null && m_activityButtonPrefab != null)
			{
				int requestedCategoryIndex = FindPageID(category.PageID);
				if(requestedCategoryIndex != -1)
				{
					ActivityGroupInfoPayload activityGroupInfoPayload = ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[requestedCategoryIndex];
                    
					if(activityGroupInfoPayload.m_acitvityIds != null
					&& activityGroupInfoPayload.m_acitvityIds.Length > 0
					&& activityGroupInfoPayload.m_activityInfo != null
					&& activityGroupInfoPayload.m_activityInfo.Count > 0)
					{
						RecycleActivities();

						for(int i = 0; i < activityGroupInfoPayload.m_acitvityIds.Length; ++i)
						{
							int activityID = activityGroupInfoPayload.m_acitvityIds[i];
							if(activityGroupInfoPayload.m_activityInfo.ContainsKey(activityID.ToString()))
							{
								ActivityGroupInfo groupInfo = activityGroupInfoPayload.m_activityInfo[activityID.ToString()];

								if (groupInfo != null)
								{
									ActivityButton activityButton = m_activityButtonPrefab.Spawn<ActivityButton>();

									if (activityButton != null)
									{
                                        activityButton.iconRootUrl = ActivityGroup.ActivityManager.Instance.IconURLPath;

										Transform activityTransform = activityButton.transform;

										activityButton.Initialize(groupInfo, m_activityIconInfos);
										activityButton.activityPressed += OnActivityPressed;
										activityButton.activitySoundPlayed += OnActivitySoundPlayed;

										activityTransform.SetParent(m_activityParent);
										activityTransform.localPosition = UnityEngine.Vector3.zero;
										activityTransform.localScale = UnityEngine.Vector3.one;
										activityTransform.localRotation = UnityEngine.Quaternion.identity;

										category.AddActivity(activityButton);
									}
								}
								else
								{
									Debug.LogError("ActivityGroupInfo reference is invalid! ActivityID: " + activityID);
								}
							}
							else
							{
								Debug.LogError("ActivityGroupInfoPayload doesn't contain key: ActivityID: " + activityID.ToString());
							}
						}
						if(m_activitiesScrollRect != null)
						{
							m_activitiesScrollRect.verticalNormalizedPosition = m_sessionData == null || m_sessionData.UpdateSession == false ? 1 : m_sessionData.ActivityVerticalNormalizedPosition;
						}
						yield return Timing.WaitForSeconds(0.5f);
						UpdateButtons();
					}
				}
				else
				{
					Debug.LogError("Requested category index is -1");
				}
			}
			else
			{
				Debug.LogError("Category was null");
			}
			yield return 0;
		}

		private void RecycleActivities()
		{
			List<ActivityButton> activityButtons = m_activityButtonPrefab.GetSpawned<ActivityButton>();
			for(int i = 0; i < activityButtons.Count; ++i)
			{
				activityButtons[i].ClearActivity();
			}

			m_activityButtonPrefab.RecycleAll<ActivityButton>();
			Resources.UnloadUnusedAssets();
		}

		private int FindPageID(string PageID)
		{
			for (int i = 0; i < ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads.Count; i++)
			{
				if (PageID == ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[i].m_pageId)
				{
					return i;
				}
			}
			return -1;
		}

		private IEnumerator<float> ShowActivities(SubjectPageSubCategory subCategory, bool forceReload = false)
		{
			int index = FindPageID(subCategory.PageID);

			if (index >= 0)
			{
				ActivityGroupInfoPayload activityGroupInfoPayload = ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads[index];


				if (activityGroupInfoPayload != null
				&& activityGroupInfoPayload.m_pageId == subCategory.PageID
				&& activityGroupInfoPayload.m_acitvityIds != null
				&& activityGroupInfoPayload.m_acitvityIds.Length > 0
				&& activityGroupInfoPayload.m_activityInfo != null
				&& activityGroupInfoPayload.m_activityInfo.Count > 0)
				{
					RecycleActivities();

					for (int i = 0; i < activityGroupInfoPayload.m_acitvityIds.Length; ++i)
					{
						int activityID = activityGroupInfoPayload.m_acitvityIds[i];
						if(activityGroupInfoPayload.m_activityInfo.ContainsKey(activityID.ToString()))
						{
							ActivityGroupInfo groupInfo = activityGroupInfoPayload.m_activityInfo[activityID.ToString()];
							if (groupInfo != null)
							{
								ActivityButton activityButton = m_activityButtonPrefab.Spawn<ActivityButton>();

								if (activityButton != null)
								{
                                    activityButton.iconRootUrl = ActivityGroup.ActivityManager.Instance.IconURLPath;

									Transform activityTransform = activityButton.transform;

									activityButton.Initialize(groupInfo, m_activityIconInfos);
									activityButton.activityPressed += OnActivityPressed;
									activityButton.activitySoundPlayed += OnActivitySoundPlayed;

									activityTransform.SetParent(m_activityParent);
									activityTransform.localPosition = UnityEngine.Vector3.zero;
									activityTransform.localScale = UnityEngine.Vector3.one;
									activityTransform.localRotation = UnityEngine.Quaternion.identity;

									subCategory.AddActivity(activityButton);
								}
							}
						}
					}


					if(m_activitiesScrollRect != null)
					{
						m_activitiesScrollRect.verticalNormalizedPosition = m_sessionData == null || m_sessionData.UpdateSession == false ? 1 : m_sessionData.ActivityVerticalNormalizedPosition;
					}


					yield return Timing.WaitForSeconds(0.5f);
					UpdateButtons();
				}
			}
            yield return 0;
		}

		private void FreeDrawClicked(SubjectPageCategory category)
		{
			GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
			Track();
			Transmitter.instance.Send(new LoadSceneSC("/html5/color/painter", (Dictionary<string, string>)null));
		}

		private void SetCaret(SubjectPageCategory category, bool blackArrow = false)
		{
			if(m_caret != null && category != null && category.APIKey != m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
			{
				Transform caretTransform = m_caret.transform;
				Transform categoryTransform = category.transform;

				Vector3 position = caretTransform.position;
				position.x = categoryTransform.position.x;
				caretTransform.position = position;

				if (blackArrow == true)
				{
					m_caret.GetComponent<Image>().sprite = m_blackArrow;
				}
				else
				{
					m_caret.GetComponent<Image>().sprite = m_whiteArrow;
				}
			}
		}
		public void Track()
		{
			try
			{
				AnalyticsReceiver.instance.LogEvent(analyticsId);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}

		private void GenerateAnalyticID(AnalyticsEventTypeEnum type, SubjectPageCategory category, SubjectPageSubCategory subcategory = null)
		{
			eventType = type;

			if(m_subjectPageController != null)
			{
				if(eventType == AnalyticsEventTypeEnum.CLICK)
				{
					string id = null;
					if(category != null)
					{
						id = category.AnalyticsID;
					}
					if(subcategory != null)
					{
						id = subcategory.AnalyticsID;
					}
					string gradeLevel;
					string pageArea;
					string pageWall;
					string pageCategory;
					string pageSection;
					string pageDetail;
					string subject;
					GetDataForAnalytics(out gradeLevel, out pageArea, out pageWall, out pageCategory, out pageSection, out pageDetail, out subject, category, subcategory);
					Dictionary<string, string> customData = new Dictionary<string, string>();
					customData.Add("linkName", id);
					this.analyticsId = new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK, kvp :customData, subject : subject, contentGradeLevel : gradeLevel);
				}
				else if(eventType == AnalyticsEventTypeEnum.VIEW)
				{
					string gradeLevel, pageArea, pageWall, pageCategory, pageSection, pageDetail, subject;

					GetDataForAnalytics(out gradeLevel, out pageArea, out pageWall, out pageCategory, out pageSection, out pageDetail, out subject, category, subcategory);
					this.analyticsId = new ViewAnalyticsEvent(null, pageArea, pageDetail, false, gradeLevel, subject);
				}
			}
		}

		/// <summary>
		/// Compute all the necessary strings for analytics
		/// </summary>
		private void GetDataForAnalytics(out string gradeLevel, out string pageArea, out string pageWall, out string pageCategory, out string pageSection, out string pageDetail, out string subjectString, SubjectPageCategory category, SubjectPageSubCategory subcategory = null)
		{
			StringBuilder pageDetailsBuilder = new StringBuilder("native member::native classroom::native ");

			string subjectPageName = string.Empty;
			gradeLevel = GradeKeyForAnalytics(m_subjectPageController.gradeKey);

			if(string.IsNullOrEmpty(m_subjectPageLabel) == false)
			{
				subjectPageName = m_subjectPageLabel.Replace("&", "and").ToLower();
			}


			if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
			{
				if(m_subjectPageController.navigationId.Contains("sp"))
				{
					subjectPageName = "speak english";
				}
				if(subjectPageName.Contains("music"))
				{
					subjectPageName = "music";
				}
			}


			if(IsFirstOrSecondGrade == true)
			{
				pageDetailsBuilder.Append("first grade ");
			}

			pageDetailsBuilder.Append(subjectPageName);

			string currentCategoryString = string.Empty;
			if(category != null)
			{
				currentCategoryString = Regex.Replace(category.CategoryName, RemoveWhiteSpaceRegex, " ").ToLower();
				currentCategoryString = currentCategoryString.Replace("&", "and").ToLower();
				if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
				{
					currentCategoryString = GetInternationalCategoryName(currentCategoryString);
					pageDetailsBuilder.Append("::native ").Append(currentCategoryString);
				}
				else if(currentCategoryString == "music and art activities")
				{
					pageDetailsBuilder.Append("::native music and art");
				}
				else
				{
					pageDetailsBuilder.Append("::native ").Append(currentCategoryString);
				}
			}

			string currentSubcategoryString = string.Empty;
			if(subcategory != null)
			{
				currentSubcategoryString = Regex.Replace(subcategory.SubcategoryName, RemoveWhiteSpaceRegex, " ").ToLower();
				currentSubcategoryString = currentSubcategoryString.Replace("&", "and").Replace("-", " ").Replace("'", string.Empty);
				pageDetailsBuilder.Append("-").Append(currentSubcategoryString);
			}

			pageArea = string.Empty;
			if(IsFirstOrSecondGrade)
			{
				pageArea = "native " + subjectPageName;

				if(pageArea.Contains("Reading and Writing")
				|| pageArea.Contains("Games and Puzzle")
				|| pageArea.Contains("Science and Health"))
				{
					pageArea = pageArea.Replace("and ", string.Empty);
				}
			}
			else
			{
				pageArea = "native " + subjectPageName;
				if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
				{
					pageArea = "native member::native " + subjectPageName;
				}
				else if(IsGradeBased == true)
				{
					pageDetailsBuilder.Append("-").Append(gradeLevel.ToLower().Replace("-", string.Empty));
				}
			}

			if(IsFirstOrSecondGrade == true)
			{
				subjectString = subjectPageName.ToLower();
				if(subjectString == "library")
				{
					subjectString = currentCategoryString;
				}
				else if(subjectString == "videos")
				{
					subjectString = currentCategoryString;
					if(currentCategoryString == "music videos")
					{
						subjectString = "art and music";
					}
				}
				else if(subjectString == "games and puzzles")
				{
					subjectString = currentSubcategoryString;
				}

				pageSection = string.Format("{0}::native {1}", "native member::native classroom ", subjectString);
				pageArea = pageArea.ToLower();
				pageWall = "native member";
				pageCategory = "native member::native classroom";
				pageSection = pageSection.ToLower();
				pageDetail = pageDetailsBuilder.ToString().ToLower();
				subjectString = subjectString.ToLower();
			}
			else
			{
				subjectString = subjectPageName.ToLower();

				if(subjectString == "art and colors")
				{
					if(m_SubjectPagesLocation != MarketLocation.INTERNATIONAL)
					{
						subjectString = "art";
					}
				}
				else if(subjectString == "music and songs")
				{
					subjectString = "music";
				}
				else if(subjectString == "library")
				{
					subjectString = currentCategoryString;
					if(currentCategoryString == "art and colors")
					{
						subjectString = "art";
					}
				}

				pageSection = string.Format("{0}::native {1}", "native member::native classroom ", subjectString);
				pageArea = pageArea.ToLower();
				pageWall = "native member";
				pageCategory = "native member::native classroom";
				pageSection = pageSection.ToLower();
				pageDetail = pageDetailsBuilder.ToString().ToLower();
				subjectString = subjectString.ToLower();
			}
		}

		public bool IsFirstOrSecondGrade
		{
			get
			{
				return m_subjectPageController != null && (m_subjectPageController.gradeKey == "1st Grade" 
				                                           || m_subjectPageController.gradeKey == "2nd Grade"  
				                                           || m_subjectPageController.navigationId.EndsWith("firs") 
				                                           || m_subjectPageController.navigationId.EndsWith("seco"));
			}
		}

		public bool IsGradeBased
		{
			get
			{
				bool value =  m_subjectPageController != null && !string.IsNullOrEmpty(m_subjectPageController.gradeKey);
				return value;
			}
		}


		/// <summary>
		/// Gets the reconstructed name of the international category.
		/// </summary>
		/// <returns>The international category name.</returns>
		/// <param name="name">Name.</param>
		public string GetInternationalCategoryName(string name)
		{
			if(name.Contains("world"))
			{
				name = "world around us";
			}
			else if(name.Contains("letters"))
			{
				name = "reading";
			}
			else if(name.Contains("numbers"))
			{
				name = "math";
			}

			if(name.Contains("-unique"))
			{
				name = name.Replace("-unique", string.Empty);
			}
			
			if(m_subjectPageController.navigationId.Contains("sp"))
			{
				name = "speak english";
			}
			return name;
		}

		public string GradeKeyForAnalytics(string gradeLevel)
		{
			
			switch(gradeLevel)
			{
				case "1st Grade":
					return "first grade";
				case "2nd Grade":
					return "second grade";
				case "Preschool":
				case "Pre-k":
				case "Kindergarten":
					return gradeLevel.Replace("-", string.Empty);
			}

			if(m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
			{
				return "preschool kindergarten";
			}

			if(string.IsNullOrEmpty(gradeLevel) && IsGradeBased == false)
			{
				string navId = m_subjectPageController != null ? m_subjectPageController.navigationId : string.Empty;

				if(navId.Contains("pres") || navId.Contains("prek") || navId.Contains("kind"))
				{
					return "preschool prek kindergarten";
				}
				else
				{	
					return "first second";
				}
			}
			return gradeLevel;
		}
		
		protected void GenerateGradeSelectTrayOpenCloseAnalyticsID(bool open)
		{
			if(IsGradeBased)
			{
				Debug.LogError("Can't select grade in non-grade based pages.");
			}
			
			eventType = AnalyticsEventTypeEnum.CLICK;
			
			string gradeLevel = GradeKeyForAnalytics(m_subjectPageController.gradeKey);
			string id = string.Empty;
			
			if(IsFirstOrSecondGrade)
			{
				id = string.Format("native subject hub:native first grade {0}:native {1} level tray - {2}", 
				                     GetSubjectPageTitleForAnalytics(), open == true ? "open" : "close", gradeLevel);
			}
			else
			{
				if(open)
				{
					id = "native subject hub:native " + GetSubjectPageTitleForAnalytics() + ":" + "difficulty change" + "-" + gradeLevel;
				}
			}
			SetAnalyticsId(id);
		}
		
		protected void GenerateGradeSelectedAnalyticsID(string gradeKey)
		{
			if(IsGradeBased)
			{
				Debug.LogError("Can't select grade in non-grade based pages.");
			}
			
			eventType = AnalyticsEventTypeEnum.CLICK;
			
			gradeKey = GradeKeyForAnalytics(gradeKey);
			string subjectPageKey = GetSubjectPageTitleForAnalytics();
			
			string id = string.Empty;
			
			
			if(IsFirstOrSecondGrade)
			{
				id = string.Format("native subject hub:native first grade {0}:native change to {1}", 
				                     subjectPageKey, gradeKey);
			}
			else
			{
				id = "native subject hub:native " + subjectPageKey + ":" + gradeKey;
			}
			
			SetAnalyticsId(id);
		}
		
		protected string GetSubjectPageTitleForAnalytics()
		{
			if(string.IsNullOrEmpty(m_subjectPageLabel) == false)
			{
				return m_subjectPageLabel.Replace("&", "and");
			}
			return string.Empty;
		}

		private void SetAnalyticsId(string id)
		{
			Dictionary<string, string> customData = new Dictionary<string, string>();
			customData["linkName"] = id.ToLower();

			analyticsId = new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK, kvp : customData );
		}

		private static void AdjustPopUpPosition(CategoryPopUp popUp)
		{
			Vector3 pos = popUp.transform.localPosition;

			pos.z = 0F;

			popUp.transform.localPosition = pos;
		}

		private void OnActivityPopupDataReady(ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> data)
		{
			if (this.m_pendingPopup != null)
			{
				this.m_pendingPopup.OnDataReady(data);
				AdjustPopUpPosition(this.m_pendingPopup);
				this.m_pendingPopup = null;
			}
		}

		private void OnActivityPressed(ActivityGroupInfo payload)
		{
			if(IsScrolling())
			{
				return;
			}

			bool isAggregatedActivity = false;

			if(payload.m_type.StartsWith("aggregate"))
			{
				isAggregatedActivity = true;
			}


			if(isAggregatedActivity == true)
			{
				CategoryPopUp popup = CategoryPopUp.Create(this.transform.parent);

				popup.header = payload.m_iconLabel;
				this.m_pendingPopup = popup;

				Dictionary<string, string> arguments = new Dictionary<string, string>();
				arguments.Add("arguments", "[" + payload.m_id + "]");
				WebServicesWrapper.instance.ApiRequestWithEndpoint<ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(GET_ACTIVITYGROUP_INFO, arguments, OnActivityPopupDataReady, null, null);
				UpdateSession();
				SetCookie();
			}
			else
			{
                UpdateSession();
                SetCookie();

				if(payload.m_type == READ_TO_ME_ACTIVITY_TYPE)
				{
					Transmitter.instance.Send(new LoadSceneSC(READ_TO_ME_SCENE_NAME, new SerializableObject(payload.m_id)));
				}
                else if (payload.m_type == MUSIC_VIDEO_ACTIVITY_TYPE)
                {
                    OnActivityPressedVideo(payload);
                }
                else if (payload.m_type == ANMATION_ACTIVITY_TYPE)
                {
                    OnActivityPressedVideo(payload);
                }
				else
				{
					Transmitter.instance.Send(new LoadSceneSC(payload.m_url, (Dictionary<string, string>)null));
				}
			}
		}

        private void OnActivityPressedVideo(ActivityGroupInfo payload)
        {
			List<string> cids = new List<string>() { payload.m_id.ToString() };
			List<string> types = new List<string>() { payload.m_type.ToString() };

            Dictionary<string, string> customData = new Dictionary<string, string>();
			customData.Add("cids", JsonConvert.SerializeObject(cids));
            customData.Add("videoCategory", payload.m_type);
			customData.Add("types", JsonConvert.SerializeObject(types));

            Transmitter.instance.Send(new LoadSceneSC(payload.m_url, customData));
        }


		private void OnActivitySoundPlayed(string url)
		{
			m_subjectPageController.PlayAudio(url);
		}

		private void OnSubCategoryPlaySound(SubjectPageSubCategory subCategory)
		{
			this.m_subjectPageController.PlaySubCategorySound(subCategory);
		}

		private void OnCategorySoundPlayed(SubjectPageCategory category)
		{
			this.m_subjectPageController.PlayAudio(category);
		}

		private void SetCookie()
		{
			SessionManager sessionManager = FindObjectOfType<SessionManager>();
			string continueTo = string.Empty;
			if(sessionManager)
			{
                continueTo = CONTINUE_TO_STRING + sessionManager.GetSubjectPageKey();
			}
			Transmitter.instance.Send(new SetWebviewCookieSC(continueTo));
		}

		private void OnGradeSelectOpen()
		{
			if(m_gradeSelector != null)
			{
				m_gradeSelector.Show();
				if(m_subjectPageController != null)
				{
					GenerateGradeSelectTrayOpenCloseAnalyticsID(true);
					Track();
				}
			}
		}


		private void OnGradeSelectClose()
		{
			if(IsFirstOrSecondGrade)
			{
				GenerateGradeSelectTrayOpenCloseAnalyticsID(false);
				Track();
			}
		}



		private void OnGradeSelected(string gradeKey, string gradePrefix)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

			m_gradeSelector.Hide();
			string[] subjectPageKeys = new string [] { m_subjectPageController.classroomKey, string.Empty, "en", gradeKey };
			string selectedfileStr = JsonConvert.SerializeObject(subjectPageKeys);

			print(selectedfileStr);

			string subjectsApi = m_CurrentApiKey;
			subjectsApi = subjectsApi.Remove(subjectsApi.LastIndexOf("-"));
			subjectsApi = subjectsApi + "-" + gradePrefix;

			m_sessionManager.SetSubjectPageKey(subjectsApi);
			m_sessionManager.SetSubjectPageParams(selectedfileStr);
			
			Transmitter.instance.Send(new LoadSceneSC(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, (Dictionary<string, string>)null));
			GenerateGradeSelectedAnalyticsID(gradeKey);
			Track();
		}

		private string TransformHeaderIconKey(string key)
		{
			ApiKey apiKey = ApiKey.FromString(key);
			if(apiKey.SubjectPage == "ar")
			{
				if(apiKey.Grade == "fi")
				{
					apiKey.SubjectPage = "am";
				}
				else if(apiKey.Grade == "tk")
				{
					apiKey.SubjectPage = "ac";
				}
			}

			string keyResult = apiKey.ToString();

			/// Videos are random for aesthetic purposes
			if (apiKey.SubjectPage == "vi")
			{
				/// Try to match the previously shown key
				ClassroomControlLoader classroomControlLoader = FindObjectOfType<ClassroomControlLoader>();
				bool foundPreviouslyShownSubjectPage = false;
				if (classroomControlLoader != null)
				{
					RandomSelectSprite[] randomSelections = classroomControlLoader.GetComponentsInChildren<RandomSelectSprite>(true);
					foreach (RandomSelectSprite randomSelect in randomSelections)
					{
						ClassroomItem item = randomSelect.GetComponent<ClassroomItem>();
						if (item != null)
						{
							ApiKey subjectPageKey = ApiKey.FromString(item.id);
							if (subjectPageKey.SubjectPage == "vi")
							{
								int selectedValue = randomSelect.getRandomSelectedValue();
								keyResult = string.Format("{0}_{1}", keyResult, selectedValue + 1);
								foundPreviouslyShownSubjectPage = true;
								break;
							}
						}
					}
				}

				/// In case of any failures set random value
				if (foundPreviouslyShownSubjectPage == false)
				{
					Debug.LogWarning("Couldn't find the Previous Image. Using Random");
					keyResult = string.Format("{0}_{1}", keyResult, UnityEngine.Random.Range(1, 13));
				}
			}

			return keyResult;
		}

		private string GetLocationString(string key)
		{
			if(m_language == global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN)
			{
				return "cn";
			}
			else
			{
				return "en";
			}
		}

		private void OnSubjectPageLoaded(SubjectPagesPayload payload, string apiKey)
		{
			SubjectPageSubCategory firstSubcategory = null;

			List<SubjectPageCategory> trackedSubjectCategories = new List<SubjectPageCategory>();


			m_subjectPageController.PageLoaded -= OnSubjectPageLoaded;
			m_CurrentApiKey = apiKey;


			if(payload != null && m_subjectPageController != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null)
			{
				switch(m_subjectPageController.gradeKey)
				{
					case "Preschool":
						m_gradeSelectButton.gameObject.SetActive(true);
						m_gradeSelectButton.image.sprite = m_gradeIconSprites[0];
						break;
					case "Pre-k":
						m_gradeSelectButton.gameObject.SetActive(true);
						m_gradeSelectButton.image.sprite = m_gradeIconSprites[1];
						break;
					case "Kindergarten":
						m_gradeSelectButton.gameObject.SetActive(true);
						m_gradeSelectButton.image.sprite = m_gradeIconSprites[2];
						break;
					case "1st Grade":
						m_gradeSelectButton.image.sprite = m_gradeIconSprites[3];
						break;
					case "2nd Grade":
						m_gradeSelectButton.image.sprite = m_gradeIconSprites[4];
						break;
					default:
						m_gradeSelectButton.image.sprite = null;
						m_gradeSelectButton.gameObject.SetActive(false);
						break;
				}

				/// Only Preschool buttons appear in T-K classroom
				if(m_subjectPageController.gradeKey != string.Empty)
				{
					if(m_subjectPageController.classroomKey == "T-K Classroom")
					{
						m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);
						m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);

						Button buttonPreschool = Instantiate<Button>(m_gradeSelectButtonPrefab);
						GradeSelectButton gsBtnPreschool = buttonPreschool.gameObject.AddComponent<GradeSelectButton>();
						gsBtnPreschool.Initialize("Preschool", "pres");
						gsBtnPreschool.gradeSelected += OnGradeSelected;
						buttonPreschool.image.sprite = m_gradeIconSprites[0];
						m_gradeSelector.AddItem(buttonPreschool.gameObject);

						Button buttonPreK = Instantiate<Button>(m_gradeSelectButtonPrefab);
						GradeSelectButton gsBtnPreK = buttonPreK.gameObject.AddComponent<GradeSelectButton>();
						gsBtnPreK.Initialize("Pre-k", "prek");
						gsBtnPreK.gradeSelected += OnGradeSelected;
						buttonPreK.image.sprite = m_gradeIconSprites[1];
						m_gradeSelector.AddItem(buttonPreK.gameObject);

						Button buttonKindergarten = Instantiate<Button>(m_gradeSelectButtonPrefab);
						GradeSelectButton gsBtnKindergarten = buttonKindergarten.gameObject.AddComponent<GradeSelectButton>();
						gsBtnKindergarten.Initialize("Kindergarten", "kind");
						gsBtnKindergarten.gradeSelected += OnGradeSelected;
						buttonKindergarten.image.sprite = m_gradeIconSprites[2];
						m_gradeSelector.AddItem(buttonKindergarten.gameObject);
					}
					else if(m_subjectPageController.classroomKey == "1st & 2nd Grade Classroom")
					{
						m_gradeSelectButton.onClick.RemoveListener(OnGradeSelectOpen);
						m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);

						RectTransform gsRect = m_gradeSelector.transform as RectTransform;
						gsRect.sizeDelta = new Vector2(m_gradeSelectorIconWidth * 2, 118);

						Button buttonFirstGrade = Instantiate<Button>(m_gradeSelectButtonPrefab);
						GradeSelectButton gsBtnFirstGrade = buttonFirstGrade.gameObject.AddComponent<GradeSelectButton>();
						gsBtnFirstGrade.Initialize("1st Grade", "firs");
						gsBtnFirstGrade.gradeSelected += OnGradeSelected;
						buttonFirstGrade.image.sprite = m_gradeIconSprites[3];
						m_gradeSelector.AddItem(buttonFirstGrade.gameObject);

						Button buttonSecondGrade = Instantiate<Button>(m_gradeSelectButtonPrefab);
						GradeSelectButton gsBtnSecondGrade = buttonSecondGrade.gameObject.AddComponent<GradeSelectButton>();
						gsBtnSecondGrade.Initialize("2nd Grade", "seco");
						gsBtnSecondGrade.gradeSelected += OnGradeSelected;
						buttonSecondGrade.image.sprite = m_gradeIconSprites[4];
						m_gradeSelector.AddItem(buttonSecondGrade.gameObject);
					}
				}

				if(payload.m_navigationNodes != null && payload.m_navigationNodes.Length > 0)
				{
					if(m_sessionManager != null)
					{
						m_sessionData = m_sessionManager.LoadSessionData(m_subjectPageController.navigationId);
					}
					for(int i = 0; i < payload.m_navigationNodes.Length; ++i)
					{
						NavigationNode node = payload.m_navigationNodes[i];
						if(node != null && node.m_key == apiKey)
						{
							Debug.Log("Loading apikey: " + apiKey);
							SubjectPageCategoryData categoryData = m_subjectPageController.GetCategoryData(node.m_key);
							if(categoryData == null && node != null)
							{
								m_subjectPageLabel = Regex.Replace(node.m_label, RemoveWhiteSpaceRegex, " ");
								
								m_TextSpeakEnglishImage.gameObject.SetActive(false);

								if(m_categoryText != null)
								{
									m_categoryText.text = node.m_label;
#if !UNITY_EDITOR
									TextToTranslate_SubjectPages textToTranslate = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
									if(textToTranslate != null)
									{
										textToTranslate.RefreshDumpKeyAndTranslate();
									}
#else
									TextToTranslate_SubjectPages_EditorOnly textToTranslate = m_categoryText.GetComponent<TextToTranslate_SubjectPages_EditorOnly>();
									if(textToTranslate != null)
									{
										textToTranslate.ReloadText();
									}
#endif
									ToggleTranslation(m_language);
								}

								if(m_subjectImage != null)
								{
									string key = TransformHeaderIconKey(apiKey);
									Sprite subjectPageHeaderSprite = SpriteStorage.Instance[key];

									if(subjectPageHeaderSprite == null)
									{
										/// Since we probably didn't find the sprite we request without the grade info
										string parentCategory = apiKey.Remove(apiKey.LastIndexOf('-'));
										subjectPageHeaderSprite = SpriteStorage.Instance[TransformHeaderIconKey(parentCategory)];
									}
									m_subjectImage.sprite = subjectPageHeaderSprite;
								}
							}
								
							if(node.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_CATEGORY))
							{
								m_grid.constraintCount = 3;

								if(m_categoryText)
								{
									m_categoryText.enabled = false;
								}
								m_subjectImage.enabled = false;
								if(m_TopMenuImage)
								{
									m_TopMenuImage.enabled = true;
								}

								m_TopMenuImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage"];

								if(m_language == global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN)
								{
									m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
								}
								else
								{
									m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
								}

								m_TopMenuImage.gameObject.SetActive(true);
								m_TextSpeakEnglishImage.gameObject.SetActive(true);
							}
							else
							{
								m_TopMenuImage.gameObject.SetActive(false);
								m_TextSpeakEnglishImage.gameObject.SetActive(false);
							}

							print(node.m_key);

							#region HACKs
							if (node.m_key == "en-tk-ar-kind")
							{
								NavigationNode node2 = new NavigationNode();
								node2.m_key = "en-tk-free-draw-kind";
								node2.m_label = "Free Draw";

								node.m_childNodes.Add(node2);
							}
							else if (node.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.ART_AND_COLORS_INTERNATIONAL))
							{
								NavigationNode node5 = new NavigationNode();
								node5.m_key = m_subjectPageController.GetInternationalGroupKey(InternationalSubject.FREE_DRAW_INTERNATIONAL_ID);
								node5.m_label = "Free Draw";

								node.m_childNodes.Add(node5);
							}
							else if (node.m_key == "en-tk-ar-pres")
							{
								NavigationNode node2 = new NavigationNode();
								node2.m_key = "en-tk-free-draw-pres";
								node2.m_label = "Free Draw";

								node.m_childNodes.Add(node2);
							}
							else if (node.m_key == "en-tk-ar-prek")
							{
								NavigationNode node2 = new NavigationNode();
								node2.m_key = "en-tk-free-draw-prek";
								node2.m_label = "Free Draw";

								node.m_childNodes.Add(node2);
							}
							else if (node.m_key == "en-fi-ar-firs")
							{
								NavigationNode node2 = new NavigationNode();
								node2.m_key = "en-fi-free-draw";
								node2.m_label = "Free Draw";

								node.m_childNodes.Add(node2);

								NavigationNode node3 = new NavigationNode();
								node3.m_key = "en-fi-mu-kb-firs";

								node.m_childNodes.Add(node3);
							}
							else if (node.m_key == "en-tk-mu-kind")
							{
								NavigationNode node4 = new NavigationNode();
								node4.m_key = "en-tk-mu-kb-kind";
								node4.m_label = "Keyboard";

								node.m_childNodes.Add(node4);
							}
							else if (node.m_key == "en-tk-mu-pres")
							{
								NavigationNode node3 = new NavigationNode();
								node3.m_key = "en-tk-mu-kb-prek";
								node3.m_label = "Keyboard";
																																
								node.m_childNodes.Add(node3);
							}
							else if(node.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.MUSIC_AND_SONGS_INTERNATIONAL))
							{
								NavigationNode node3 = new NavigationNode();
								node3.m_key = m_subjectPageController.GetInternationalGroupKey(InternationalSubject.KEYBOARD_INTERNATIONAL_ID);
								node3.m_label = "Keyboard";

								node.m_childNodes.Add(node3);                      
							}
							else if(node.m_key == "en-tk-mu-prek")
							{
								NavigationNode node2 = new NavigationNode();
								node2.m_key = "en-tk-mu-kb-pres";
								node2.m_label = "Keyboard";

								node.m_childNodes.Add(node2);
							}
							#endregion

							if(node.m_childNodes != null && node.m_childNodes.Count > 0)
							{
								for(int j = 0; j < node.m_childNodes.Count; ++j)
								{
									NavigationNode childNode = node.m_childNodes[j];
									if(childNode != null)
									{
										if(childNode.m_key == "en-fi-free-draw"
										|| childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.FREE_DRAW_INTERNATIONAL_ID)
										|| childNode.m_key == "en-tk-free-draw-kind"
										|| childNode.m_key == "en-tk-free-draw-prek"
										|| childNode.m_key == "en-tk-free-draw-pres")
										{
											SubjectPageCategory currCategory = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();
											categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

											if(currCategory != null)
											{
												currCategory.Configure(childNode, categoryData, m_language);
												currCategory.CategoryClicked += FreeDrawClicked;
												currCategory.CategoryPlaySound += OnCategorySoundPlayed;

												Transform currCategoryTransform = currCategory.transform;
												currCategoryTransform.SetParent(m_subjectCategoryParent, false);
											}
											else
											{
												Debug.LogError("Could not find free draw node");
											}
										}
										else if(childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
										{
											SubjectPageCategory currCategory = currCategory = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();
											categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

											if(currCategory != null)
											{
												currCategory.Configure(childNode, categoryData, m_language);
												currCategory.CategoryClicked += OnCategoryClicked;

												trackedSubjectCategories.Add(currCategory);
											}
										}
										else if(childNode.m_key == "en-tk-mu-kb-pres" || childNode.m_key == "en-tk-mu-kb-kind" || childNode.m_key == "en-tk-mu-kb-prek" || childNode.m_key == "en-fi-mu-kb-firs" || childNode.m_key == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.KEYBOARD_INTERNATIONAL_ID))
										{
											SubjectPageCategory currCategory = null;

											categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

											currCategory = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();

											if (currCategory != null)
											{
												currCategory.Configure(childNode, categoryData, m_language);


												m_shouldPreloadKeyboard = true;


												currCategory.CategoryClicked += OnKeyboardClicked;
												currCategory.CategoryPlaySound += OnCategorySoundPlayed;

												Transform currCategoryTransform = currCategory.transform;
												currCategoryTransform.SetParent(m_subjectCategoryParent, false);
											}
										}
										else 
										{
											SubjectPageCategory currCategory = currCategory = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();
											categoryData = m_subjectPageController.GetCategoryData(childNode.m_key);

											if(currCategory != null)
											{
												currCategory.Configure(childNode, categoryData, m_language);
												currCategory.CategoryClicked += OnCategoryClicked;
												currCategory.CategoryPlaySound += OnCategorySoundPlayed;

												Transform currCategoryTransform = currCategory.transform;
												currCategoryTransform.SetParent(m_subjectCategoryParent);
												currCategoryTransform.localPosition = Vector3.zero;
												currCategoryTransform.localRotation = Quaternion.identity;
												currCategoryTransform.localScale = Vector3.one;
												trackedSubjectCategories.Add(currCategory);
											}

											if(childNode != null)
											{
												if(childNode.m_childNodes != null && childNode.m_childNodes.Count > 0)
												{
													for(int k = 0; k < childNode.m_childNodes.Count; ++k)
													{
														NavigationNode subNode = childNode.m_childNodes[k];
														if(subNode != null)
														{
															SubjectPageSubCategory currSubCategory = m_subjectSubCategoryPrefab.Spawn<SubjectPageSubCategory>();

															if(j == 0 && firstSubcategory == null)
															{
																firstSubcategory = currSubCategory;
															}

															if(currSubCategory != null)
															{
																SubjectPageSubcategoryData subcategoryData = m_subjectPageController.GetSubCategoryData(subNode.m_key);

																currSubCategory.Configure(subNode, subcategoryData, m_language, m_SubjectPagesLocation);
																currSubCategory.SubcategoryClicked += OnSubCategoryClicked;
																currSubCategory.SubcategoryPlaySound += OnSubCategoryPlaySound;

																Transform currSubCategoryTransform = currSubCategory.transform;
																currSubCategoryTransform.SetParent(m_subjectSubcategoryParent);
																currSubCategoryTransform.localPosition = Vector3.zero;
																currSubCategoryTransform.localRotation = Quaternion.identity;
																currSubCategoryTransform.localScale = Vector3.one;

																currSubCategory.gameObject.SetActive(currSubCategory.Selected ? true : false);

																currCategory.AddSubcategory(currSubCategory);
															}
														}
														else
														{
															Debug.LogError("No SubjectPageSubCategory at child node! GameObject: " + gameObject.name);
														}
													}
												}
											}
										}
									}
								}
							}
							else
							{
								Debug.LogError("No child in navigation node! GameObject: " + gameObject.name);
							}
							break;
						}
					}
				}
				else
				{
					Debug.LogError("No payload content! GameObject: " + gameObject.name);
				}
			}
			else
			{
				Debug.LogError("Unable to perform page build due to NullReferenceException. Payload: " + (payload != null ? "not null" : "null") + " SubjectPageController: " + (m_subjectPageController != null ? "not null" : "null") + " SubjectPageCategoryPrefab: " + (m_subjectCategoryPrefab != null ? "not null" : "null") + " SubjectPageSubCategoryPrefab: " + (m_subjectSubCategoryPrefab != null ? "not null" : "null"));
			}


			if(m_subjectCategoryPrefab != null)
			{
				if(trackedSubjectCategories != null && trackedSubjectCategories.Count > 0)
				{
					if(firstSubcategory != null)
					{
						GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, trackedSubjectCategories[0], firstSubcategory);
					}
					else
					{
						GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, trackedSubjectCategories[0]);
					}
				}
				else
				{
					GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, null);
				}
			}

			Track();

			if (m_shouldPreloadKeyboard)
			{
				Keyboard.LoadBundle(null);
			}
		}


		private void OnUpdateActivities()
		{
			List<SubjectPageCategory> currCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();

			if(currCategories != null && currCategories.Count > 0)
			{
				// Default
				SubjectPageCategory firstCategory = currCategories[0];

                // If we do have a session, select the category saved in it
                if (m_sessionManager != null)
                {
					SessionData data = m_sessionManager.LoadSessionData(m_subjectPageController.navigationId);
                    if (data != null && !string.IsNullOrEmpty(data.SelectedCategory))
                    {
                        for (int i = 0; i < currCategories.Count; ++i)
                        {
                            SubjectPageCategory category = currCategories[i];
                            if (category != null)
                            {
                                if (category.APIKey.Equals(data.SelectedCategory))
                                {
                                    firstCategory = category;
                                    break;
                                }
                            }
                        }  
                    }
                }

                if (firstCategory != null)
                {
                        m_currentCategory = firstCategory;

                        firstCategory.SelectCategory(true);
                        SetCaret(firstCategory, false);

                        if ((m_showActivitiesCoroutines != null))
                        {
                            Timing.KillAllCoroutines();
                        }
                        m_showActivitiesCoroutines.Clear();
                        Timing.RunCoroutine(ShowActivities(firstCategory, true));

                        Debug.Log("Selecting category: " + firstCategory.CategoryName);

                        if(firstCategory.APIKey.Contains("kb"))
                        {
                            OnKeyboardClicked(firstCategory);
                        }

                        if (m_caret != null)
                        {
                            m_caret.color = UnityEngine.Color.white;
                        }

                        if(firstCategory.APIKey == m_subjectPageController.GetInternationalGroupKey(InternationalSubject.SPEAK_ENGLISH_ALL))
                        {
                            m_caret.gameObject.SetActive(false);
                        }

                        List<SubjectPageSubCategory> subCategories = firstCategory.SubCategories;

                        SubjectPageSubCategory firstSubCategory = null;
                        if (subCategories != null && subCategories.Count > 0 && m_subjectSubcategoryContainer != null)
                        {
                            firstSubCategory = subCategories[0];

                            firstCategory.ShowSubcategories();

                            if (m_sessionData != null)
                            {
                                for (int i = 0; i < subCategories.Count; ++i)
                                {
                                    SubjectPageSubCategory subCategory = subCategories[i];
                                    if (subCategory != null)
                                    {
                                        if (subCategory.IsSubcategory(m_sessionData.SelectedSubcategory))
                                        {
                                            firstSubCategory = subCategory;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (firstSubCategory != null)
                            {
                                m_subjectSubcategoryContainer.gameObject.SetActive(true);
                                firstSubCategory.SelectSubcategory(true);
                                Timing.RunCoroutine(ShowActivities(firstSubCategory, true));

                                Debug.Log("Selecting Subcategory name: " + firstSubCategory.SubcategoryName);
                            }
                            else
                            {
                                Debug.LogError("Unable to find selected sub category! GameObject: " + gameObject.name);
                            }
                        }
                        else
                        {
                            m_subjectSubcategoryContainer.gameObject.SetActive(false);
                        }


                        SetScrollRectBounds();
				}
				else
				{
					Debug.LogError("No categories were selected");
				}
			}
		}

		private void OnKeyboardClicked(SubjectPageCategory category)
		{
			if(keyboard != null)
			{
				keyboard.GetComponent<Keyboard>().Show();
				return;
			}
			if(m_currentCategory != null)
			{
				m_currentCategory.SelectCategory(false);
			}
			m_currentCategory = category;

			this.waitingKeyboardToLoad = true;
			RegisterCurrentCategory();
			GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
			Track();
			GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category);
			Track();
			StartCoroutine(CreateKeyboard(category));
		}

		IEnumerator CreateKeyboard(SubjectPageCategory category)
		{
			while(Keyboard.KeyboardObject == null)
			{
				yield return null;
			}

			if (this.waitingKeyboardToLoad && this.keyboard == null)
			{
				this.keyboard = Keyboard.Create(m_subjectPageController.navigationId).gameObject;

				SetCaret(category, true);
				if(m_currentCategory != null)
				{
					m_currentCategory.SelectCategory(true);

					UpdateSession();
					HideAllNonCurrentCategory();
				}

				RecycleActivities();
			}
		}

		private void RegisterCurrentCategory()
		{
			PlayerPrefs.SetString(m_CurrentApiKey, m_currentCategory.APIKey);
			PlayerPrefs.Save();
		}

		private void OnCategoryClicked(SubjectPageCategory category)
		{
			/// Time to use local session
			if (m_sessionManager != null && m_sessionData != null)
			{
				m_sessionData = null;
			}

			if (m_subjectPageController != null && m_subjectSubCategoryPrefab != null && category != null)
			{
				this.waitingKeyboardToLoad = false;

				if (keyboard != null)
				{
					keyboard.GetComponent<Keyboard>().Hide();
				}

				m_currentCategory = category;
				category.SelectCategory(true);
				category.ShowSubcategories();

				if ((m_showActivitiesCoroutines != null))
				{
					Timing.KillAllCoroutines();
				}
				m_showActivitiesCoroutines.Clear();

				Timing.RunCoroutine(ShowActivities(category, true));


				if(category.HasSubcategories)
				{
					foreach(SubjectPageSubCategory subcategory in category.SubCategories)
					{
						m_subjectSubcategoryContainer.gameObject.SetActive(true);
						if(subcategory == category.FirstSubcategory)
						{
							subcategory.SelectSubcategory(true);
							m_showActivitiesCoroutines.Add(StartCoroutine(ShowActivities(subcategory, true)));
						}
						else
						{
							subcategory.SelectSubcategory(false);
						}
					}
				}
				else
				{
					m_subjectSubcategoryContainer.gameObject.SetActive(false);
				}


				GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
				this.Track();
				if(category.HasSubcategories)
				{
					GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category, category.FirstSubcategory);
				}
				else
				{
					GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category);
				}
				Track();
				this.SetCaret(category);
				this.HideAllNonCurrentCategory();
			}
		}

		private void HideAllNonCurrentCategory()
		{
			List<SubjectPageCategory> subjectCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();

			if(subjectCategories != null && subjectCategories.Count > 0)
			{
				for(int i = 0; i < subjectCategories.Count; ++i)
				{
					SubjectPageCategory currCategory = subjectCategories[i];
					if(currCategory != null && currCategory != m_currentCategory && currCategory.selected == true)
					{
						currCategory.HideSubcategories();
						currCategory.SelectCategory(false);
					}
				}
			}
			UpdateSession();
		}

		private void OnSubCategoryClicked(SubjectPageSubCategory subcategory)
		{
			/// Time to use local session
			if(m_sessionManager != null && m_sessionData != null)
			{
				m_sessionData = null;
			}
			if(m_subjectPageController != null && subcategory != null && m_subjectSubCategoryPrefab != null)
			{
				List<SubjectPageSubCategory> subCategories = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();

				if(subCategories != null && subCategories.Count > 0)
				{
					for(int i = 0; i < subCategories.Count; i++)
					{
						SubjectPageSubCategory currSubCategory = subCategories[i];
						if(subcategory != null)
						{
							if(subcategory == currSubCategory)
							{
								subcategory.SelectSubcategory(true);
								Timing.RunCoroutine(ShowActivities(subcategory, true));
								GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, null, subcategory);
								Track();

								List<SubjectPageCategory> selectedCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
								for(int j = 0; j < selectedCategories.Count; j++)
								{
									if(selectedCategories[j].selected == true)
									{
										GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, selectedCategories[j], subcategory);
										Track();
									}
								}
							}
							else
							{
								currSubCategory.SelectSubcategory(false);
							}

						}
					}
				}
			}
		}
        
        private void ScrollRecord()
        {
            if (m_activitiesScrollRect != null)
            {
                if (m_activitiesScrollRect.velocity.magnitude > 0)
                {
                    m_lastscrollTime = Time.time;
                }
            }
            else {
                m_lastscrollTime = Time.time;
            }
        }

        private void UpdateButtons()
		{
			if(m_activityButtonPrefab != null)
			{
				List<ActivityButton> currActivities = m_activityButtonPrefab.GetSpawned<ActivityButton>();

				if(currActivities != null && currActivities.Count > 0)
				{
					bool recycleMemory = false;
					for(int i = 0; i < currActivities.Count; i++)
					{
						ActivityButton currButton = currActivities[i];

						if(currButton != null)
						{
							Vector3 btnPos = currButton.transform.position;

							bool isWithinCenter = m_dectectionRect.Contains(btnPos);

							recycleMemory |= !currButton.SetVisible(isWithinCenter);
						}
					}

					if (recycleMemory)
					{
						Transmitter.instance.Send(new ReleaseMemorySC(true));
					}
				}
			}
		}

		private bool IsScrolling()
		{
			float deltaTime = 0.3f;
			bool isScrolling = false;

			if(m_activitiesScrollRect != null)
			{
				if(m_lastscrollTime + deltaTime > Time.time)
				{
					isScrolling = true;
				}
			}
			else
			{
				m_lastscrollTime = Time.time;
			}

			return isScrolling;
		}
	}
}
