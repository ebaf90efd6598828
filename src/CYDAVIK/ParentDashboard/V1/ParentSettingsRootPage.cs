/*
 * Runs the parent settings screen as a wrapping carousel of sub pages with a matching strip of sub
 * headers, and logs view and back analytics for them. InitContent activates every sub page, shifts
 * the content left by one page width and stores the resting positions of both strips. Each chevron
 * tap tweens both strips by one slot. The tween callbacks snap the strips back and move the end
 * child to the opposite end, so the centred child stays at sibling index 1. m_allowPageChange
 * blocks taps until the header tween finishes, and HandleSC turns back commands into a breadcrumb
 * analytic.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentSettingsRootPage : GroupedPage, ISynapseListener<NativeBackButtonPressedSC>
	{
		private const string CONTENT_CAM_PATH = "ContentCamera";

		/// <summary>
		/// Set from the inspector or, on first read, from a child named CONTENT_CAM_PATH. If that
		/// child is absent, the getter throws NullReferenceException.
		/// </summary>
		[SerializeField]
		private Camera m_contentCamera;
		public Camera ContentCamera
		{
			get 
			{ 
				if( m_contentCamera == null)
				{
					m_contentCamera = transform.FindChild(CONTENT_CAM_PATH).GetComponent<Camera>();
				}

				return m_contentCamera;
			}
		}

		public const string SCENE_NAME = "ParentSettings";

		/// <summary>
		/// Sub pages in carousel order. InitContent and the page moves read SubPages[0].rect.width,
		/// so the list must not be empty.
		/// </summary>
		[SerializeField]
		List<RectTransform> m_subPages;
		public List<RectTransform> SubPages { get
			{
				if (m_subPages == null)
				{
					m_subPages = new List<RectTransform>();
				}
				return m_subPages;
			}
		}

		/// <summary>
		/// Filled by InitContent from the header strip's children. Its Count divides the strip
		/// width to give the width of one header slot.
		/// </summary>
		[SerializeField]
		List<RectTransform> m_subHeaders;
		public List<RectTransform> SubHeaders
		{
			get
			{
				if (m_subHeaders == null)
				{
					m_subHeaders = new List<RectTransform>();
				}
				return m_subHeaders;
			}
		}

		/// <summary>
		/// Middle segment of the back analytic, such as "general main - " followed by
		/// SelectedIsParentAsString. InitContent and HandlePageAnalytics update it.
		/// </summary>
		[SerializeField]
		string m_currentPageBackAnalyticsComponent = string.Empty;

		[SerializeField]
		float m_tweenDuration = .5f;

		/// <summary>
		/// Gate for chevron taps. It is cleared when a move starts and set again only when the
		/// header tween completes.
		/// </summary>
		[SerializeField]
		bool m_allowPageChange = true;

		private Transform m_contentTransform;
		public Transform Content
		{
			get
			{
				if (m_contentTransform == null)
				{
					const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
					m_contentTransform = transform.Find(CONTENT_PATH);
				}
				return m_contentTransform;
			}
		}

		 private Transform m_subHeaderContentTransform;
        private Transform SubHeaderContent
		{
			get
			{
				if(m_subHeaderContentTransform == null)
				{
					const string SUBHEADER_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";
					m_subHeaderContentTransform = transform.Find(SUBHEADER_CONTENT_PATH);
				}

				return m_subHeaderContentTransform;
			}
		}

		/// <summary>
		/// Resting positions recorded by InitContent after the one-page shift. Every finished move
		/// snaps back to these.
		/// </summary>
		private Vector3 m_storedContentPos;
		private Vector3 m_storedSubHeaderPos;

		private const string ASSETS_KEY = "ParentsHome";

		private Dictionary<string, System.Action> m_childActions;
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		/// <summary>
		/// View events built once in Awake, so their labels keep the SelectedIsParentAsString value
		/// from that moment. The m_hasSent flags send each event at most once per instance.
		/// </summary>
		private Analytics.V1.ViewAnalyticsEvent m_generalPage;
		private Analytics.V1.ViewAnalyticsEvent m_audioPage;
		private Analytics.V1.ViewAnalyticsEvent m_permissionsPage;
		private bool m_hasSentGeneral = false;
		private bool m_hasSentAudio = false;
		private bool m_hasSentPermissions = false;

		override protected void Awake()
		{
			m_generalPage = new Analytics.V1.ViewAnalyticsEvent("native member::native parents::native settings::native general main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native general main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString);
			m_audioPage = new Analytics.V1.ViewAnalyticsEvent("native member::native parents::native settings::native audio main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native audio main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString);
			m_permissionsPage = new Analytics.V1.ViewAnalyticsEvent("native member::native parents::native settings::native permissions main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString, "native member::native parents", "native member::native parents::native settings::native permissions main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString);
			this.m_childActions = new Dictionary<string, System.Action>
			{
				{ "BackButton", this.OnBackPressedButton },
				{ "LeftChevron", OnLeftChevron},
				{ "RightChevron", OnRightChevron}
			};
			base.Awake();
		}

        protected override void Start()
        {
            this.InitContent();
            base.Start();
			// Logs the general view and marks it sent, which HandlePageAnalytics needs before it
			// logs any other view.
			HandlePageAnalytics(true);
		}

		override protected void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			Debug.Log("SetupPointerEventHandler " + child.name);

			System.Action action;
			if (this.m_childActions.TryGetValue(child.name, out action))
			{
				pointerEventHandler.OnTapAction += action;
			}
		}

		private void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			if (m_audioAssets == null) {
				Debug.LogError ("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

		public void InitContent()
		{
			m_currentPageBackAnalyticsComponent = "general main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString;
			// activate sub pages to get proper sizing
			foreach (RectTransform subPage in SubPages)
			{
				subPage.gameObject.SetActive(true);
			}

			// get width of a subpage
			float offSet = SubPages[0].rect.width;
			RectTransform rt = Content.GetComponent<RectTransform>();
			rt.localPosition += Vector3.left * offSet;
			m_storedContentPos = Content.GetComponent<RectTransform>().localPosition;
			m_storedSubHeaderPos = SubHeaderContent.GetComponent<RectTransform>().localPosition;

			for (int i = 0; i < SubHeaderContent.childCount; i++)
			{
				SubHeaders.Add(SubHeaderContent.GetChild(i).GetComponent<RectTransform>());
			}
		}

		override protected void OnEnable()
		{
			// Requests all user settings each time the page is enabled, before the base class
			// handles the enable.
			UserDataManager.instance.MasterUserData.GetAllUserSettings();
			base.OnEnable();
		}

		private void ResetCenter()
        {
            Content.GetComponent<RectTransform>().localPosition = m_storedContentPos;
		}

		private void ResetSubheaderCenter()
		{
			SubHeaderContent.GetComponent<RectTransform>().localPosition = m_storedSubHeaderPos;
		}

		/// <summary>
		/// Tweens both strips right by one slot. Example: with a page width of 800 and a stored x
		/// of -800, Content tweens to x 0, and a 900-wide header strip with three headers moves
		/// 300.
		/// </summary>
		private void OnPageLeft()
		{
			float offSet = SubPages[0].rect.width;
			Content.GetComponent<RectTransform>().DOLocalMoveX(m_storedContentPos.x + offSet, m_tweenDuration, true).OnComplete(OnFinishedPageLeft);
			
			offSet = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
			SubHeaderContent.GetComponent<RectTransform>().DOLocalMoveX(m_storedSubHeaderPos.x + offSet, m_tweenDuration, true).OnComplete(OnSubheaderFinishedPageLeft);
		}

		 /// <summary>
		 /// Mirror of OnPageLeft, moving both strips left by one slot.
		 /// </summary>
		 private void OnPageRight()
		{
			float offSet = SubPages[0].rect.width;
            Content.GetComponent<RectTransform>().DOLocalMoveX(m_storedContentPos.x - offSet, m_tweenDuration, true).OnComplete(OnFinishedPageRight);
			
			offSet = SubHeaderContent.GetComponent<RectTransform>().rect.width / SubHeaders.Count;
			SubHeaderContent.GetComponent<RectTransform>().DOLocalMoveX(m_storedSubHeaderPos.x - offSet, m_tweenDuration, true).OnComplete(OnSubheaderFinishedPageRight);
		}

		/// <summary>
		/// Snaps Content back and moves the first child to the end, so [A,B,C] becomes [B,C,A]. The
		/// page that slid into view is then at index 1 again, and the carousel wraps.
		/// </summary>
		private void OnFinishedPageRight()
		{
            ResetCenter();
			Content.GetChild(0).SetSiblingIndex(SubPages.Count - 1);
		}
		/// <summary>
		/// The header callback finishes the move: it logs analytics for the new index-1 header and
		/// reopens m_allowPageChange. Both tweens use m_tweenDuration.
		/// </summary>
		private void OnSubheaderFinishedPageRight()
		{
			ResetSubheaderCenter();
			SubHeaderContent.GetChild(0).SetSiblingIndex(SubHeaders.Count - 1);
			HandlePageAnalytics();
			m_allowPageChange = true;
		}

		/// <summary>
		/// Moves the last child to the front, so [A,B,C] becomes [C,A,B].
		/// </summary>
		private void OnFinishedPageLeft()
		{
            ResetCenter();
			Content.GetChild(SubPages.Count - 1).SetSiblingIndex(0);
		}
		private void OnSubheaderFinishedPageLeft()
		{
			ResetSubheaderCenter();
			SubHeaderContent.GetChild(SubHeaders.Count - 1).SetSiblingIndex(0);
			HandlePageAnalytics();
			m_allowPageChange = true;
		}

		/// <summary>
		/// With initGeneral set, logs the general view and sets the back component unconditionally.
		/// Otherwise it needs at least three headers and the general view already sent, then picks
		/// the view by the name of the header at index 1. Each view event is sent once, but the
		/// back component is updated on every arrival, and any other header name leaves everything
		/// unchanged.
		/// </summary>
		private void HandlePageAnalytics(bool initGeneral = false)
		{
			if (initGeneral)
			{
				AnalyticsReceiver.instance.LogEvent(m_generalPage);
				m_hasSentGeneral = true;
				m_currentPageBackAnalyticsComponent = "general main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString;
				return;
			}


			if (SubHeaderContent.childCount >= 3 && SubHeaderContent.GetChild(1) != null && m_hasSentGeneral)
			{
				switch (SubHeaderContent.GetChild(1).gameObject.name)
				{
					case "Permissions_SubTitle":
						if (!m_hasSentPermissions)
						{
							AnalyticsReceiver.instance.LogEvent(m_permissionsPage);
							m_hasSentPermissions = true;
						}
						m_currentPageBackAnalyticsComponent = "permissions main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString;
						break;
					case "Audio_SubTitle":
						if (!m_hasSentAudio)
						{
							AnalyticsReceiver.instance.LogEvent(m_audioPage);
							m_hasSentAudio = true;
						}
						m_currentPageBackAnalyticsComponent = "audio main - " + CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString;
						break;

				}
			}
		}

		override protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			if (data.m_payload != null)
			{
				GetAssetsPayload payload = data.m_payload;

				// A missing ASSETS_KEY gives null, which PreloadAudioButtons reports. With no
				// payload, the previous dictionary stays.
				m_audioAssets = payload.m_assets.ContainsKey(ASSETS_KEY) ? payload.m_assets[ASSETS_KEY] : null;

			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}
			PreloadAudioButtons();
		}

		private void OnBackPressedButton()
        {
            // A tap only sends the back command. The breadcrumb analytic is logged in HandleSC.
            OnBackPressed(true);
        }

        private void OnBackPressed(bool sendEvent = true, bool sendAnalytic = false)
        {
            if (sendAnalytic)
            {
                // Example: on the audio page this gives "native parents:native breadcrumb
                // interaction:native audio main - X:native back", where X is
                // SelectedIsParentAsString.
                string analyticString = "native parents:native breadcrumb interaction:native " + m_currentPageBackAnalyticsComponent + ":native back";
				AnalyticsReceiver.instance.LogClickEvent(analyticString);
            }
            if (sendEvent)
            {
               Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }
        /// <summary>
        /// Ignored while a move is running. Clearing the flag before starting the tween keeps a
        /// second tap from stacking another move.
        /// </summary>
        private void OnRightChevron()
        {
            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageRight();
            }
        }
        private void OnLeftChevron()
        {
            if (m_allowPageChange)
            {
                m_allowPageChange = false;
                OnPageLeft();
            }
        }

        /// <summary>
        /// Passes sendEvent as false, so handling a back command does not send another one.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                OnBackPressed(false, true);
            }
        }
	}
}
