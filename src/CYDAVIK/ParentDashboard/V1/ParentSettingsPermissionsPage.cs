/*
 * Shows the parent permission switches for the language toggle and ticket spending, keeps them in
 * step with the current master user settings, and sends changes to the server. Start builds the
 * name-to-action map and the toggle registry, and SetupPointerEventHandler wires taps by child
 * name, registering each matched child that carries a ToggleButtonAnimatorController. Start and
 * OnEnable each start a wait that ends once both toggles are registered and user settings exist,
 * and then copy the stored flags onto the toggles. A tap on a toggle applies the click and calls
 * UpdateAPI, which sends only dirty toggles. The success callback clears dirty state and the error
 * callback reverts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentSettingsPermissionsPage : GroupedPage
	{
        /// <summary>
        /// Null until SetupPointerEventHandler has registered a child named SPENDING_TICKETS, so
        /// code that runs early must wait or check for null.
        /// </summary>
        private ToggleButtonAnimatorController SpendingTicketsToggle
        {
            get { return GetToggle(SPENDING_TICKETS); }
        }

        private ToggleButtonAnimatorController LanguageToggle
        {
            get { return GetToggle(LANGUAGE_TOGGLE); }
        }

		private const string ASSETS_KEY = "ParentsHome";
        
        /// <summary>
        /// Child object names that key both m_childActions and m_toggleButtons, so they must match
        /// the names in the page hierarchy exactly.
        /// </summary>
        private const string LANGUAGE_TOGGLE = "LanguageToggleButton";
        private const string SPENDING_TICKETS = "SpendingTicketsButton";
        private const string TIME_LIMIT = "TimeLimitButton";

        /// <summary>
        /// Looked up once under this transform by path. It stays null if the path or the Button is
        /// missing, and then no learn-more click is logged.
        /// </summary>
        private Button m_toggleLanguageLearnMoreBtn;
        private const string TOGGLE_LANGUAGE_LEARNMORE_PATH = "Viewport/Content/LanguageToggle/LearnMore/ShortText_withLearnMore";
        private Button m_spendingTicketsLearnMoreBtn;
        private const string SPENDING_TICKETS_LEARNMORE_PATH = "Viewport/Content/SpendingTickets/LearnMore/ShortText_withLearnMore";

        /// <summary>
        /// Maps a child name to the tap handler that SetupPointerEventHandler attaches. It is built
        /// in Start.
        /// </summary>
        private Dictionary<string, Action> m_childActions;
        
		/// <summary>
		/// Replaced by OnReceivedData with the asset list stored under ASSETS_KEY, and otherwise
		/// only checked for null in PreloadAudioButtons.
		/// </summary>
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /// <summary>
        /// Registry of toggles by child name, filled by SetupPointerEventHandler. GetToggle returns
        /// null until an entry exists.
        /// </summary>
        private Dictionary<string, ToggleButtonAnimatorController> m_toggleButtons;

		public ParentSettingsPermissionsPage() : base()
		{
		}

        public override void InitPage()
        {
            // Runs as a coroutine so that the copy of settings onto the toggles waits until both
            // toggles are registered.
            base.StartCoroutine(ResetTogglesCoroutine());
		}

        private IEnumerator ResetTogglesCoroutine()
        {
            // Polls once per frame with no timeout, so if either toggle never registers, the
            // coroutine keeps waiting for as long as it runs.
            while (this.LanguageToggle == null || this.SpendingTicketsToggle == null)
            {
                yield return null;
            }

            // A stored flag of true gives On and false gives Off. The settings object, not the
            // toggle's previous state, decides what is shown.
            ToggleButtonAnimatorController.ToggleStateValues languageToggleState = UserDataManager.instance.CurrentMasterUserSettings.allowLangToggle ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            LanguageToggle.SetToggleState(languageToggleState, false);

            ToggleButtonAnimatorController.ToggleStateValues spendingToggleState = UserDataManager.instance.CurrentMasterUserSettings.allowSpendTickets ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            SpendingTicketsToggle.SetToggleState(spendingToggleState, false);
        }

        protected override void Start()
        {
            Debug.Log("registering usersettings buttons");

            // SetupPointerEventHandler adds to this and reads m_childActions, so both must exist
            // before it runs. The capacity of 2 matches the two toggles, but more entries can be
            // added.
            m_toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(2);

            // TIME_LIMIT only navigates. It gets an entry here but is registered as a toggle only
            // if its object carries a ToggleButtonAnimatorController.
            m_childActions = new Dictionary<string, Action>
            {
                { LANGUAGE_TOGGLE, this.OnLanguageToggleButton },
                { SPENDING_TICKETS, this.OnSpendingTicketsButton },
                { TIME_LIMIT, this.OnTimeLimitButton },
            };

            this.InitDataFromAPI();

            base.Start();
        }

        /// <summary>
        /// Called from both Start and OnEnable, so each call starts another wait coroutine. Each of
        /// these ends by applying the stored settings to the toggles.
        /// </summary>
        private void InitDataFromAPI()
        {
            this.SetupObjectReferences();
            base.StartCoroutine(this.InitDataFromAPICoroutine());
        }

		private void SetupObjectReferences()
        {
            // The null check means a button found once keeps its single listener on later calls,
            // even though this method runs on every enable.
            if(m_toggleLanguageLearnMoreBtn == null)
            {
                var toggleLearnMoreObj = this.transform.FindChild(TOGGLE_LANGUAGE_LEARNMORE_PATH);
                if(toggleLearnMoreObj != null)
                {
					m_toggleLanguageLearnMoreBtn = toggleLearnMoreObj.GetComponent<Button>();
                    if(m_toggleLanguageLearnMoreBtn != null)
                    {
						m_toggleLanguageLearnMoreBtn.onClick.AddListener(OnToggleLanguageLearnMore);
                    }
                }
            }
            if(m_spendingTicketsLearnMoreBtn == null)
            {
                var ticketsLearnMoreObj = this.transform.FindChild(SPENDING_TICKETS_LEARNMORE_PATH);
                if(ticketsLearnMoreObj != null)
                {
					m_spendingTicketsLearnMoreBtn = ticketsLearnMoreObj.GetComponent<Button>();
                    if(m_spendingTicketsLearnMoreBtn != null)
                    {
						m_spendingTicketsLearnMoreBtn.onClick.AddListener(OnSpendingTicketsLearnMore);
                    }
                }
            }
        }

        private void OnToggleLanguageLearnMore()
        {
            // SelectedIsParentAsString is added as the last segment of the click label.
            string active = UserDataManager.instance.SelectedIsParentAsString;
            string analyticString = "native parents:native settings:native permissions:native enable language toggle:native learn more:" + active;
            AnalyticsReceiver.instance.LogClickEvent(analyticString);
        }
        private void OnSpendingTicketsLearnMore()
        {
            string active = UserDataManager.instance.SelectedIsParentAsString;
            string analyticString = "native parents:native settings:native permissions:native spending tickets:native learn more:" + active;
            AnalyticsReceiver.instance.LogClickEvent(analyticString);
        }

        /// <summary>
        /// In Unity, OnEnable runs before Start on first activation, so m_toggleButtons is still
        /// null here and the coroutine waits until Start and the pointer setup have filled it.
        /// </summary>
        protected override void OnEnable()
        {
            this.InitDataFromAPI();
            base.OnEnable();
        }

        private IEnumerator InitDataFromAPICoroutine()
        {
            // Waits for both registered toggles and a loaded master user settings object.
            // UserDataManager.instance is checked before its property is read, because || stops at
            // the first true term.
            while (this.LanguageToggle == null || this.SpendingTicketsToggle == null || this.m_toggleButtons == null ||
                CYDAVIK.DalneTia.UserData.UserDataManager.instance == null || CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings == null)
            {
                yield return null;
            }


            if (CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                this.InitPage();
            }
        }

        public override void SetContentCamera(Camera _camera)
        {
            // GetComponentsInChildren with no arguments skips inactive objects, so rows under
            // inactive children do not receive the camera.
            foreach(var row in this.transform.GetComponentsInChildren<MediumRowCells_VerticalPanel_LearnMore>())
            {
                row.SetContentCamera(_camera);
            }
        }

	override protected void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);

            Action action;
            // Only children named in m_childActions get a handler. Calling this twice for the same
            // child makes Dictionary.Add throw, because the key is already present.
            if (this.m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;

                ToggleButtonAnimatorController toggleButtonAnimController = child.GetComponent<ToggleButtonAnimatorController>();
                if (toggleButtonAnimController != null)
                {
                    m_toggleButtons.Add(child.name, toggleButtonAnimController);
                }
            }
        }

        private void PreloadAudioButtons()
		{
			// Hides the loading indicator first, so it is hidden whether or not any assets
			// arrived.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			if (m_audioAssets == null) {
				Debug.LogError ("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

		override protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;

                // The indexer requires ASSETS_KEY in the payload. Without that key,
                // KeyNotFoundException is thrown before PreloadAudioButtons runs.
                m_audioAssets= payload.m_assets[ASSETS_KEY];

            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }
			PreloadAudioButtons ();
		}
        
        private void OnBackPressed()
        {
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
        
        public void ToggleLanguage()
        {
            TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        private void OnLanguageToggleButton()
        {
            // UpdateAPI reads ToggleState and IsDirty, so the click must be applied to the toggle
            // before the request is built.
            this.LanguageToggle.OnClicked();
            this.UpdateAPI();
        }

        private void OnSpendingTicketsButton()
        {
            this.SpendingTicketsToggle.OnClicked();
			this.UpdateAPI ();
        }

		private void OnTimeLimitButton()
        {
			// Leaves this page by asking over the Transmitter for the SettingsTimeLimit page. No
			// setting is changed.
			Transmitter.instance.Send(new LoadPageSC("SettingsTimeLimit"));
        }


        /// <summary>
        /// Builds a SetUserSettings request for the current member that carries only dirty toggles,
        /// so an unchanged setting stays out of Optional. The local settings object is updated
        /// before the server answers, and OnSetUserSettingsError puts it back if the call fails.
        /// </summary>
        private void UpdateAPI()
        {
			// Set all the required properties.
			SetUserSettingsInput.Required required = new SetUserSettingsInput.Required( UserDataManager.instance.CurrentMasterUserSettings.memberID );

            // Set any of the optional fields that are to be changed.
			SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional ();
            if (this.LanguageToggle.IsDirty)
            {
                // Example: a language toggle that is now On gives newValue true. That sets
                // allowLangToggle to true both locally and in the request, and logs the event
                // ending in "on".
                bool newValue = (this.LanguageToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
                if(UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    UserDataManager.instance.CurrentMasterUserSettings.allowLangToggle = newValue;
                }
                optional.allowLangToggle = newValue;

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:enable language toggle:" + (newValue == false ? "off" : "on")));
            }

            // Checked separately from the language toggle, so if both toggles are dirty, both
            // settings go in one request.
            if (this.SpendingTicketsToggle.IsDirty)
            {
                bool newValue = (this.SpendingTicketsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
                if(UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    UserDataManager.instance.CurrentMasterUserSettings.allowSpendTickets = newValue;
                }
                optional.allowSpendTickets = newValue;

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:allow spending tickets:" + (newValue == false ? "off" : "on")));
            }

            SetUserSettingsInput.UserSettings settings = new SetUserSettingsInput.UserSettings(required, optional);

			// The request takes a list, and here it holds one entry, for the current master user.
			List<SetUserSettingsInput.UserSettings> list = new List<SetUserSettingsInput.UserSettings>();
			list.Add (settings);

			// Set the settings to update.
			SetUserSettingsInput input = new SetUserSettingsInput(list);

            // Pass in the input, the success callback, and the error callback.
            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
        }

        /// <summary>
        /// Clears both dirty flags, then overwrites the local flags with the server's values for
        /// the entry whose memberID matches the current master user. Entries for other members are
        /// ignored, and a null payload only clears the flags.
        /// </summary>
        private void OnSetUserSettingsSuccess(SetUserSettings payload)
        {
            LanguageToggle.ResetDirty();
            SpendingTicketsToggle.ResetDirty();

            if (payload != null)
            {
                foreach (var user in payload.userSettings)
                {
                    if (user.memberID == UserDataManager.instance.CurrentMasterUserSettings.memberID)
                    {
                        UserDataManager.instance.CurrentMasterUserSettings.allowLangToggle = user.allowLangToggle;
                        UserDataManager.instance.CurrentMasterUserSettings.allowSpendTickets = user.allowSpendTickets;
                    }
                }
            }
            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }
        /// <summary>
        /// For each toggle whose RevertDirty returns true, copies the reverted state back into the
        /// local settings, undoing the write that UpdateAPI made before the request.
        /// </summary>
        private void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());

            if (LanguageToggle != null && LanguageToggle.RevertDirty() && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                UserDataManager.instance.CurrentMasterUserSettings.allowLangToggle = (LanguageToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
            }

            if (SpendingTicketsToggle != null && SpendingTicketsToggle.RevertDirty() && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                UserDataManager.instance.CurrentMasterUserSettings.allowSpendTickets = (SpendingTicketsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
            }
        }

        /// <summary>
        /// Returns null when the registry does not exist yet or has no entry for name. The property
        /// getters and the wait loops rely on that null to know the page is not ready.
        /// </summary>
        private ToggleButtonAnimatorController GetToggle(string name)
        {
            ToggleButtonAnimatorController toggle = null;

            if (this.m_toggleButtons != null)
            {
                if (m_toggleButtons.ContainsKey(name))
                {
                    if (!this.m_toggleButtons.TryGetValue(name, out toggle))
                    {
                        Debug.LogError("Could not find toggle " + name + " ToggleButtonAnimatorController in ParentSettingsAudioPage");
                    }
                }
            }

            return toggle;
        }
	}
}
