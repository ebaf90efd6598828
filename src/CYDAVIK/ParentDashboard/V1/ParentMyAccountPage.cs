/*
 * Runs the main account page. It logs a view event on Awake and again when a page load for its own
 * name is delivered. Start wires taps for back, language, support, terms, privacy and membership,
 * and recalculates the scroll content height. The membership button chooses between the two
 * membership pages from the cached payment type. Asset-list handling matches the other pages: the
 * audio map is stored, then the loading indicator is hidden.
 */
namespace CYDAVIK.ParentDashboard.V1 {
	using UI.V1;
	using CYDAVIK.Analytics.V1;
	using CYDAVIK.Core.Synapse.V1;
	using UnityEngine;
	using System.Collections.Generic;
	using WebServices.V1;

	public class ParentMyAccountPage : GroupedPage, ISynapseListener<LoadPageSC>{
		
		const string ASSETS_KEY = "ParentsHome";
		const string MY_ACCOUNT_COLOR = "2cba00";
		const string LCHO_ACCOUNT_TYPE = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";
		/// <summary>
		/// Resolved relative to this page's transform; if the path finds nothing, the content keeps
		/// its current height.
		/// </summary>
		const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton";

		GameObject assessmentButton;
		ContentWindowResize m_contentResize;

		Dictionary<string, System.Action> m_childActions;

		Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		/// <summary>
		/// On a null payload the earlier map is kept, and PreloadAudioButtons still runs, so the
		/// indicator is hidden either way.
		/// </summary>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
			if (data.m_payload != null) {
				GetAssetsPayload payload = data.m_payload;
				m_audioAssets = payload.m_assets[ASSETS_KEY];
			} else {
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}
			PreloadAudioButtons();
		}

		/// <summary>
		/// The view event is logged before base.Awake runs.
		/// </summary>
		void Awake() {
			ViewAnalyticsEvent ev = new ViewAnalyticsEvent("native member::native parents::native my account::native my account main",
				"native member::native parents", "native member::native parents::native my account::native my account main", false, null, null);
			AnalyticsReceiver.instance.LogEvent(ev);
			base.Awake();
		}

		protected override void Start() {
			base.Start();
			m_childActions = new Dictionary<string, System.Action>() {
				{"BackButton", OnBackButtonPressed},
				{"LanguageToggle", ToggleLanguage},
				{"CustomerSupport", OnCustomerSupportPressed},
				{"TermsAndConditions", OnTermsAndConditionsPressed},
				{"PrivacyPolicy", OnPrivacyPolicyPressed},
				{"Membership", OnMembershipPressed}
			};

			//Find out where the content resize script is.
			Transform contentTransform = this.transform.FindChild(CONTENT_RESIZE_PATH);
			// Either lookup may find nothing, in which case CalculateHeight is skipped.
			if(contentTransform != null) {
				m_contentResize = contentTransform.GetComponent<ContentWindowResize>();
				if(m_contentResize != null) {
					m_contentResize.CalculateHeight();
				}
			}
		}

		void OnMembershipPressed() {
			// Compares the cached payment type case-insensitively with the literal. Any other
			// value opens "ParentMembership", the name the loader binds to ParentMembershipPage.
			if(CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType.ToLower() == "itunes") {
				Transmitter.instance.Send(new LoadPageSC("ParentItunesMembership"));
			} else {
				Transmitter.instance.Send(new LoadPageSC("ParentMembership"));
			}
		}
		void OnCustomerSupportPressed() {
			Transmitter.instance.Send(new LoadSceneSC("ParentCustomerSupport"));
		}

		void OnPrivacyPolicyPressed() {
			ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.PRIVACY_POLICY, MY_ACCOUNT_COLOR, true);
		}

		void OnTermsAndConditionsPressed() {
			ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.TERMS_AND_CONDITIONS, MY_ACCOUNT_COLOR, true);
		}
		
		void OnBackButtonPressed() {
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		/// <summary>
		/// A child whose name is not in m_childActions gets no tap action.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler) {
			System.Action action;
			if(m_childActions.TryGetValue(child.name, out action)) {
				pointerEventHandler.OnTapAction += action;
			}
		}

		void PreloadAudioButtons() {
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			if (m_audioAssets == null) {
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

		public void ToggleLanguage() {
			global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();
		}



		/// <summary>
		/// Logs the same view event as Awake, but only for this page's own name.
		/// </summary>
		public void HandleSC(LoadPageSC command) {
			if(command.m_page == "ParentMyAccount") {
				ViewAnalyticsEvent ev = new ViewAnalyticsEvent("native member::native parents::native my account::native my account main",
					"native member::native parents", "native member::native parents::native my account::native my account main", false, null, null);	
				AnalyticsReceiver.instance.LogEvent(ev);
			}
		}
	}
}
