/*
 * Serves the how-to video list. Its BackButton, LanguageToggle and HomeButton children get tap
 * handlers: back sends the native back command, home loads the ParentDashHome scene, and the
 * toggle switches the parent dashboard language. A LoadPageSC naming ParentHowToVideos logs a view
 * analytics event. The asset response only stores this page's string map and hides the loading
 * indicator.
 */
using System.Collections.Generic;

using CYDAVIK.ParentDashboard.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

using Core.Localization.LinguaFranca.Runtime;

using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentHowToVideosPage : GroupedPage,ISynapseListener<LoadPageSC>
	{
		private const string ASSETS_KEY = "ParentsHome";
		private Dictionary<string, System.Action> m_childActions;

		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			// Without a payload the previous map, empty at first, is kept.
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

		protected override void Start()
		{
			// Filled before base.Start(); SetupPointerEventHandler reads it without a null check,
			// and children with other names get no tap handler.
			m_childActions = new Dictionary<string, System.Action>
			{
				{"BackButton", OnBackButtonClicked },
				{ "LanguageToggle", ToggleLanguage },
                { "HomeButton", OnHomeButtonClicked }
			};

			base.Start();
		}

		void OnBackButtonClicked()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

        void OnHomeButtonClicked()
        {
            Transmitter.instance.Send(new LoadSceneSC("ParentDashHome"));
        }

        void ToggleLanguage()
		{
			TranslationManager.instance.ToggleLanguage_parent_dashboard();	
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			System.Action t_action;
			if (m_childActions.TryGetValue(child.name, out t_action))
			{
				pointerEventHandler.OnTapAction += t_action;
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

        public void HandleSC(LoadPageSC command)
        {
            // The page name must match exactly; commands for other pages are ignored.
            if (command.m_page == "ParentHowToVideos")
            {
                ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
                    "native member::native parents::native customer support::native how to videos",
                    "native member::native parents",
                    "native member::native parents::native customer support::native how to videos"
                    );
                AnalyticsReceiver.instance.LogEvent(viewEvent);
            }
        }

        #endregion
    }
}
