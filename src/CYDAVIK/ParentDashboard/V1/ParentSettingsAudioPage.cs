/*
 * Shows two toggles, for background music and ticket machine sound effects, that mirror the
 * current master user's audio settings and save changes to the server. Toggle controllers are
 * collected in SetupPointerEventHandler. A coroutine started from both Start and OnEnable waits
 * for them and for the user settings, then InitPage sets their states from those settings. A tap
 * flips a toggle, and UpdateAPI writes each dirty toggle to the local settings at once and sends
 * only those values. Success clears the dirty marks and copies back the server's values; failure
 * reverts the toggles and recomputes the local flags.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsAudioPage : GroupedPage
	{
		private const string ASSETS_KEY = "ParentsHome";

		private const string BG_MUSIC		= "BackgroundMusicButton";
        private const string TM_SOUND		= "TicketMachineSoundEffectsButton";

		private Dictionary<string, System.Action> m_childActions;
		/// <summary>
		/// Holds only tapped children that carry a ToggleButtonAnimatorController; MusicToggle and
		/// TicketMachineSoundToggle return null until their entries exist.
		/// </summary>
		private Dictionary<string, ToggleButtonAnimatorController> m_toggleButtons;

		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        public override void InitPage()
        {
            StartCoroutine(ResetTogglesCoroutine());
        }

        /// <summary>
        /// Mapping used throughout: the music toggle is On when audioNoBackgroundMusic is true, and
        /// the ticket toggle is Off when audioTicketEffects is true; UpdateAPI and the error
        /// handler use the same mapping in reverse.
        /// </summary>
        System.Collections.IEnumerator ResetTogglesCoroutine()
        {
            while (MusicToggle == null || TicketMachineSoundToggle == null)
            {
                yield return null;
            }

            ToggleButtonAnimatorController.ToggleStateValues musicToggleState =
                    ((UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic == true)
                        ? ToggleButtonAnimatorController.ToggleStateValues.On
                        : ToggleButtonAnimatorController.ToggleStateValues.Off);
            MusicToggle.SetToggleState(musicToggleState, updateDirty: false);

            ToggleButtonAnimatorController.ToggleStateValues ticketToggleState =
                    ((UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects == true)
                    ? ToggleButtonAnimatorController.ToggleStateValues.Off
                    : ToggleButtonAnimatorController.ToggleStateValues.On);
            TicketMachineSoundToggle.SetToggleState(ticketToggleState, updateDirty: false);
        }

        protected override void Start()
		{
			Debug.Log("registering usersettings buttons");

            // Created before base.Start() so SetupPointerEventHandler can add to it; a second
            // child with the same name would make Add throw.
            m_toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(2);

			m_childActions = new Dictionary<string, System.Action>()
			{
                { BG_MUSIC,			OnBackgroundMusicButton},
                { TM_SOUND,			OnTicketMachineSoundEffectsButton }
            };

            base.Start();

            InitDataFromAPI();
        }

        protected override void OnEnable()
        {
            // On first activation OnEnable runs before Start, while m_toggleButtons is still null;
            // the coroutine's wait covers that, and both calls end up running InitPage.
            InitDataFromAPI();

            base.OnEnable();
        }

        void InitDataFromAPI()
        {
            StartCoroutine(InitDataFromAPICoroutine());
        }

        System.Collections.IEnumerator InitDataFromAPICoroutine()
        {
            // Polls every frame until both toggles, the dictionary and the user settings exist,
            // with no timeout.
            while(MusicToggle        == null ||
                  TicketMachineSoundToggle == null ||
                m_toggleButtons        == null ||
                UserDataManager.instance == null ||
                UserDataManager.instance.CurrentMasterUserSettings == null)
            {
                yield return null;
            }

            if(UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                InitPage();
            }
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action t_action;
			if (m_childActions.TryGetValue(child.name, out t_action))
			{
				pointerEventHandler.OnTapAction += t_action;

                // Registered by child name, the same key GetToggle looks up.
                ToggleButtonAnimatorController anim = child.GetComponent<ToggleButtonAnimatorController>();
                if (anim != null)
                {
                    m_toggleButtons.Add(child.name, anim);
                }
			}
		}

		private void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

        #region ISynapseListener

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

		void OnBackPressed()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

        #endregion
		public void ToggleLanguage()
		{
			global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();	
		}

        void OnBackgroundMusicButton()
        {
            MusicToggle.OnClicked();
            UpdateAPI();
        }

        void OnTicketMachineSoundEffectsButton()
        {
            TicketMachineSoundToggle.OnClicked();
            UpdateAPI();
        }

        /// <summary>
        /// Sends one settings entry for the current master member, holding only the fields whose
        /// toggle is dirty; local settings change before the request, so they already show the new
        /// value while it is in flight.
        /// </summary>
        void UpdateAPI()
        {
            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(
            UserDataManager.instance.CurrentMasterUserSettings.memberID);

            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();
            bool test;
            if (MusicToggle.IsDirty)
            {
                // Music On gives true, which is written to audioNoBackgroundMusic; the analytics
                // suffix is on when that value is true.
                test = ((MusicToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off)
                    ? false
                    : true);
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic = test;
                }
                optional.audioNoBackgroundMusic = test;

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(
                    ("@familySettings:enable background music:"
                    + ((test) == true ? "on" : "off"))));
            }
            if (TicketMachineSoundToggle.IsDirty)
            {
                // Ticket Off gives true, which is written to audioTicketEffects; a toggle showing
                // On stores false.
                test = ((TicketMachineSoundToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off)
                    ? true
                    : false);
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects = test;
                }
                optional.audioTicketEffects = test;

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(
                    "@familySettings:enable ticket machine SFX:"
                    + ((test) == true ? "on" : "off")));
            }

            SetUserSettingsInput.UserSettings userSetting = new SetUserSettingsInput.UserSettings(required, optional);
            List<SetUserSettingsInput.UserSettings> settingList = new List<SetUserSettingsInput.UserSettings>();
            settingList.Add(userSetting);

            SetUserSettingsInput input = new SetUserSettingsInput(settingList);

            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
        }

        /// <summary>
        /// Dirty marks are cleared even when payload is null; with a payload, only the entry whose
        /// memberID matches the current master user overwrites the local flags.
        /// </summary>
        void OnSetUserSettingsSuccess(CYDAVIK.DalneTia.Models.Parent.SetUserSettings payload)
        {
            MusicToggle.ResetDirty();
            TicketMachineSoundToggle.ResetDirty();
            if (payload != null)
            {
                foreach (CYDAVIK.DalneTia.Models.Parent.SetUserSettingsUserSettings t_userSettings in payload.userSettings)
                {
                    if (t_userSettings.memberID == UserDataManager.instance.CurrentMasterUserSettings.memberID)
                    {
                        UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects = t_userSettings.audioTicketEffects;
                        UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic = t_userSettings.audioNoBackgroundMusic;
                    }
                }
            }
            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }

        /// <summary>
        /// Each toggle that RevertDirty reports as reverted has its local flag recomputed from the
        /// reverted state, using the same mapping, which undoes UpdateAPI's early write.
        /// </summary>
        void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());

            if (MusicToggle.RevertDirty())
            {
                UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic = (MusicToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
            }

            if (TicketMachineSoundToggle.RevertDirty())
            {
                UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects = (TicketMachineSoundToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off);
            }
        }

        ToggleButtonAnimatorController MusicToggle
		{
			get { return GetToggle(BG_MUSIC); }
		}

		ToggleButtonAnimatorController TicketMachineSoundToggle
		{
			get { return GetToggle(TM_SOUND); }
		}

		/// <summary>
		/// Returns null when the dictionary is missing or the name is not registered; the
		/// coroutines poll this until both toggles appear.
		/// </summary>
		ToggleButtonAnimatorController GetToggle(string name)
		{
			ToggleButtonAnimatorController result = null;
			if (m_toggleButtons != null)
			{
				if (m_toggleButtons.ContainsKey(name))
				{
					if (m_toggleButtons.TryGetValue(name, out result) == false)
					{
						Debug.LogError("Could not find toggle " + name + " ToggleButtonAnimatorController in ParentSettingsAudioPage");
					}
				}
			}
			return result;
		}
	}
}
