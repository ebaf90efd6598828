/*
 * Shows subscription status. On Awake, and whenever a native back command is delivered, the page
 * requests subscription info, and OnReceivedSubInfo fills in the purchase button, member-since
 * date, billing amount, billing or expiration date, and cancellation button. Taps are routed by
 * child name through m_childActions. A tapped child that also carries a
 * ToggleDropdownAnimatorController is registered in m_dropDowns, so opening one dropdown
 * deactivates the others. OnPurchasePressed reads the m_accountState left by the last subscription
 * info to choose the analytics event and web popup. Page-load commands for either membership page
 * name log a view event.
 */
namespace CYDAVIK.ParentDashboard.V1 {
	using System.Collections.Generic;
	using CYDAVIK.Analytics.V1;
	using CYDAVIK.Core.Synapse.V1;
	using CYDAVIK.DalneTia.Models.Parent;
	using TMPro;
	using UnityEngine;

	public class ParentMembershipPage : GroupedPage, ISynapseListener<LoadPageSC>, ISynapseListener<NativeBackButtonPressedSC> {
		/// <summary>
		/// Picked from the subscription eligibility flags, with reinstate taking precedence over
		/// extend and extend over upgrade; OnPurchasePressed maps each value to its own popup.
		/// </summary>
		enum AccountState {
			EXTEND = 0,
			UPGRADE = 1,
			REINSTATE = 2
		}

		const string HOME_PAGE_NAME = "ParentDashHome";
		const string EXTEND_TEXT = "Extend";
		const string UPGRADE_TEXT = "Upgrade";
		const string REINSTATE_TEXT = "Reinstate";
		const string CANCELED_TEXT = "Account Cancelled";
		const string MY_ACCOUNT_COLOR = "2cba00";
		const string ACTIVE_TEXT_COLOR = "#2CBA00FF";
		/// <summary>
		/// Parsed by ColorUtility.TryParseHtmlString as #RRGGBBAA; if parsing fails, the text
		/// colours stay unchanged.
		/// </summary>
		const string EXPIRED_TEXT_COLOR = "#EF6935FF";

		const string ABCMOUSE_ACCOUNT_BUTTON = "ABCMouseAccount";
		const string TUTOR_IQ_BUTTON = "TutorIQ";
		const string TRANSACTION_HISTORY_BUTTON = "TransactionHistory";

		const string YEAR_FORMAT = "yyyy";
		const string MONTH_FORMAT = "MM";
		const string DAY_FORMAT = "dd";

		/// <summary>
		/// Defaults to EXTEND (0) until eligible subscription info arrives; when no flag is set, it
		/// keeps its previous value and the purchase button is hidden.
		/// </summary>
		AccountState m_accountState;

		/// <summary>
		/// Returns null when SetupPointerEventHandler registered no controller under this name.
		/// </summary>
		ToggleDropdownAnimatorController ABCMouseAccountToggle {
			get {
				ToggleDropdownAnimatorController ctrl = null; 
				m_dropDowns.TryGetValue(ABCMOUSE_ACCOUNT_BUTTON, out ctrl);
				return ctrl;
			}
		}

		ToggleDropdownAnimatorController TutorIQToggle {
			get {
				ToggleDropdownAnimatorController ctrl = null; 
				m_dropDowns.TryGetValue(TUTOR_IQ_BUTTON, out ctrl);
				return ctrl;
			}
		}

		[SerializeField]
		GameObject m_upgradeButton;
		[SerializeField]
		GameObject m_tutorIQ;
		[SerializeField]
		TextMeshProUGUI m_upgradeText;
		[SerializeField]
		TextToTranslate_ParentDashboard m_upgradeTextTranslation;
		[SerializeField]
		TextMeshProUGUI m_memberSinceText;
		[SerializeField]
		TextMeshProUGUI m_billingAmountText;
		[SerializeField]
		TextToTranslate_ParentDashboard m_billingAmountTextTranslation;
		[SerializeField]
		TextMeshProUGUI m_nextBillingExpirationLabel;
		[SerializeField]
		TextToTranslate_ParentDashboard m_nextBillingExpirationLabelTranslation;
		[SerializeField]
		TextToTranslate_ParentDashboard m_nextBillingTextTranslation;
		[SerializeField]
		TextMeshProUGUI m_nextBillingExpirationText;
		[SerializeField]
		GameObject m_cancellationButton;

		Dictionary<string, System.Action> m_childActions;
		Dictionary<string, ToggleDropdownAnimatorController> m_dropDowns = new Dictionary<string, ToggleDropdownAnimatorController>();

		protected override void Awake() {
			base.Awake();
			// The result arrives asynchronously through OnReceivedSubInfo.
			CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetSubscriptionInfo(OnReceivedSubInfo);
		}

		/// <summary>
		/// Any NativeBackButtonPressedSC delivered to this page re-requests subscription info and
		/// reruns OnReceivedSubInfo.
		/// </summary>
		public void HandleSC(NativeBackButtonPressedSC command) {
			CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetSubscriptionInfo(OnReceivedSubInfo);
		}

		void OnReceivedSubInfo(GetSubscriptionInfo payload) {
			// With no eligibility flag set, only the button is hidden; the upgrade text and
			// m_accountState are left as they were.
			if (!payload.subscriptionInfo.upgradeEligible && !payload.subscriptionInfo.extendEligible && !payload.subscriptionInfo.reinstateEligible) {
				m_upgradeButton.SetActive(false);

			} else {
				// Uses the same precedence as the text below, so the label always matches the
				// action. For example, extendEligible and upgradeEligible both true gives EXTEND
				// and "Extend".
				m_accountState = payload.subscriptionInfo.reinstateEligible ? AccountState.REINSTATE : 
					payload.subscriptionInfo.extendEligible ? AccountState.EXTEND : AccountState.UPGRADE;
				
				m_upgradeText.text = payload.subscriptionInfo.reinstateEligible ? REINSTATE_TEXT :
					payload.subscriptionInfo.extendEligible ? EXTEND_TEXT : UPGRADE_TEXT;
				
				m_upgradeTextTranslation.RefreshDumpKeyAndTranslate();
			}

			// The TutorIQ section is shown only when the payload carries tutorIQInfo.
			if(payload.tutorIQInfo == null) {
				m_tutorIQ.SetActive(false);
			} else {
				m_tutorIQ.SetActive(true);
			}

			// Unix epoch in UTC. The seconds fields are added to it, so memberSince 86400 gives
			// 1970-01-02 00:00 UTC, which is then shifted to device local time and can land on a
			// different day.
			System.DateTime time = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			System.DateTime local = System.DateTime.MinValue;
			
			local = time.AddSeconds(payload.subscriptionInfo.memberSince).ToLocalTime();
			// The label's current text is used as the format string: placeholder {0} gets the
			// four-digit year, {1} the two-digit month and {2} the two-digit day.
			m_memberSinceText.text = string.Format(m_memberSinceText.text, local.ToString(YEAR_FORMAT),
				local.ToString(MONTH_FORMAT), local.ToString(DAY_FORMAT));
			m_memberSinceText.GetComponent<TextToTranslate_ParentDashboard>().RefreshDumpKeyAndTranslate();

			//Setup cancellation button
			SetupCancellationButton(payload);

			// Shows the "Next Billing Date" label only for non-demo accounts that can opt out and
			// have not done so; every other case is labelled as an expiration.
			if(payload.subscriptionInfo.accountType != "ACCOUNT_TYPE_DEMO" && payload.subscriptionInfo.optOutAvilable && 
				!payload.subscriptionInfo.optOut) {
				
				m_nextBillingExpirationLabel.text = "Next Billing Date:";
			} else {

				//This is the cancelled option
				m_nextBillingExpirationLabel.text = "Expiration Date:";
			}

			m_nextBillingExpirationLabelTranslation.RefreshDumpKeyAndTranslate();

			// An opted-out account shows the cancelled text in place of the amount, and its
			// nextBillingDate is shown as the end date, with both coloured as expired.
			if(payload.subscriptionInfo.optOut) {
				m_billingAmountText.text = CANCELED_TEXT;
				local = time.AddSeconds(payload.subscriptionInfo.nextBillingDate).ToLocalTime();
				m_nextBillingExpirationText.text = string.Format(m_nextBillingExpirationText.text, local.ToString(YEAR_FORMAT),
					local.ToString(MONTH_FORMAT), local.ToString(DAY_FORMAT));

				Color cancelledColor;
				if(ColorUtility.TryParseHtmlString(EXPIRED_TEXT_COLOR, out cancelledColor)) {
					m_billingAmountText.color = cancelledColor;
					m_nextBillingExpirationText.color = cancelledColor;
				}
			} else {
				// An empty billingAmount or "-1" counts as no amount and shows N/A; otherwise the
				// page displays subscriptionLabel, not billingAmount itself.
				if(string.IsNullOrEmpty(payload.subscriptionInfo.billingAmount) || (payload.subscriptionInfo.billingAmount == "-1")) {
					m_billingAmountText.text = "N/A";
					
					Color expiredColor;
					if(ColorUtility.TryParseHtmlString(EXPIRED_TEXT_COLOR, out expiredColor)) {
						m_billingAmountText.color = expiredColor;
					}
				} else {
					m_billingAmountText.text = payload.subscriptionInfo.subscriptionLabel;
				}					

				// -1 means there is no billing date; the date text becomes N/A in the expired
				// colour rather than being formatted from the epoch.
				if(payload.subscriptionInfo.nextBillingDate == -1) {
					m_nextBillingExpirationText.text = "N/A";
					Color expiredColor;
					if(ColorUtility.TryParseHtmlString(EXPIRED_TEXT_COLOR, out expiredColor)) {
						m_nextBillingExpirationText.color = expiredColor;
					}
				} else {
					local = time.AddSeconds(payload.subscriptionInfo.nextBillingDate).ToLocalTime();
					m_nextBillingExpirationText.text = string.Format(m_nextBillingExpirationText.text, local.ToString(YEAR_FORMAT),
						local.ToString(MONTH_FORMAT), local.ToString(DAY_FORMAT));
				}
			} 

			//Now refresh of the translations to get them to say the correct translation
			m_billingAmountTextTranslation.RefreshDumpKeyAndTranslate();
			m_nextBillingTextTranslation.RefreshDumpKeyAndTranslate();
		}

		/// <summary>
		/// Shown only when opt-out is available and not yet used, the same test as the billing
		/// label minus the demo check; a missing button reference is skipped.
		/// </summary>
		void SetupCancellationButton(GetSubscriptionInfo payload) {
			if(m_cancellationButton != null) {
				if(!payload.subscriptionInfo.optOut && payload.subscriptionInfo.optOutAvilable) {
					m_cancellationButton.SetActive(true);
				} else {
					m_cancellationButton.SetActive(false);
				}
			}
		}
		
		protected override void Start() {
			base.Start();
			// Keys must equal child GameObject names; the two dropdown keys share their constants
			// with the m_dropDowns lookups.
			m_childActions = new Dictionary<string, System.Action>() {
				{"BackButton", OnBackPressed},
				{"HomeButton", OnHomePressed},
				{"PurchaseButton", OnPurchasePressed},
				{"CancellationPolicy", OnCancellationPolicyPressed},
				{ABCMOUSE_ACCOUNT_BUTTON, OnAbcMouseAccountPressed},
				{TUTOR_IQ_BUTTON, OnTutorIQPressed},
				{TRANSACTION_HISTORY_BUTTON, OnTransactionHistoryPressed}
			};
		}

		void OnCancellationPolicyPressed() {
			ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.CANCELLATION_POLICY, MY_ACCOUNT_COLOR, true);
		}

		void OnTransactionHistoryPressed() {
			Transmitter.instance.Send(new LoadPageSC("MyAccountTransactionHistory"));
		}

		void OnTutorIQPressed() {
			// Toggles this dropdown and then deactivates every other registered one.
			TutorIQToggle.OnClicked();
			DisableOtherDropdowns(TUTOR_IQ_BUTTON);
		}
		
		void OnAbcMouseAccountPressed() {
			ABCMouseAccountToggle.OnClicked();
			DisableOtherDropdowns(ABCMOUSE_ACCOUNT_BUTTON);
		}
		
		public void OnHomePressed() {
			Transmitter.instance.Send(new LoadSceneSC(HOME_PAGE_NAME));
		}

		void OnBackPressed() {
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler) {
			System.Action action;
			if(m_childActions.TryGetValue(child.name, out action)) {
				pointerEventHandler.OnTapAction += action;
				
				// Only children that already matched a tap action are checked for dropdown
				// controllers. The first controller per child name is kept, and any further one
				// only logs an error.
				var controllers = child.GetComponents<ToggleDropdownAnimatorController>();
				if (controllers != null && controllers.Length > 0) {
					foreach (var r in controllers) {
						if (!m_dropDowns.ContainsKey(child.name)) {
							m_dropDowns.Add(child.name, r);
						} else {
							Debug.LogError("Duplicate ToggleDropdownAnimatorController entry in m_dropDowns: ParentSettingsUserProfilePage");
						}
					}
				}
			}
		}

		/// <summary>
		/// A non-empty name deactivates every dropdown except that one; a null or empty name
		/// instead sets the "DrawerIdle" trigger on all of them. Callers here always pass a name.
		/// </summary>
		void DisableOtherDropdowns(string dropdownToKeep) {
			foreach (var item in m_dropDowns.Keys) {
				if (!string.IsNullOrEmpty(dropdownToKeep)) {
					if (item != dropdownToKeep) {
						m_dropDowns[item].DeActivate();
					}
				} else {
					m_dropDowns[item].SetMainAnimTrigger("DrawerIdle");
				}
			}
		}

		public void HandleSC(LoadPageSC command) {
			// Logs the same membership view event for both membership page names.
			if(( command.m_page == "ParentMembership" )||
			   ( command.m_page == "ParentItunesMembership" )) {
				ViewAnalyticsEvent ev = new ViewAnalyticsEvent("native member::native parents::native my account::native membership",
					"native member::native parents", "native member::native parents::native my account::native membership", false, null, null);	
				AnalyticsReceiver.instance.LogEvent(ev);
			}
		}

		public void OnPurchasePressed() {
			// Each case logs its click event before opening the matching popup with the account
			// colour.
			switch(m_accountState) {
				case AccountState.EXTEND:
					AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native membership:native abcmouse account extend", null, null);
					ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.EXTEND, MY_ACCOUNT_COLOR, true);
					break;
				case AccountState.UPGRADE:
					AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native membership:native abcmouse account upgrade", null, null);
					ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.UPGRADE, MY_ACCOUNT_COLOR, true);
					break;
				case AccountState.REINSTATE:
					AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native membership:native abcmouse account reinstate", null, null);
					ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.REINSTATE, MY_ACCOUNT_COLOR, true);
					break;
			}
		}
	}
}
