/*
 * Wires four named child buttons of a grouped page to tap handlers and turns downloaded asset data
 * into an audio lookup table. Awake builds the name-to-action map first, and
 * SetupPointerEventHandler then subscribes each matching child's tap event. Back and Cancel both
 * send the native back command, and Home loads the parent dashboard scene.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsDeleteProfilePage : GroupedPage
    {
        const string ASSETS_KEY = "ParentsHome";
        Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by child GameObject name; it stays null until Awake runs, and
        /// SetupPointerEventHandler reads it.
        /// </summary>
        Dictionary<string, System.Action> m_childActions;
        
        protected override void Awake()
        {
            Debug.Log("registering usersettings buttons");
            // Built before base.Awake so the map is ready for any later SetupPointerEventHandler
            // call, which would throw on a null map.
            m_childActions = new Dictionary<string, System.Action>() {
                { "BackButton", OnBackPressed },
                { "HomeButton", OnHomeButton },
                { "Cancel", OnCancel },
                { "DeleteProfile", OnDeleteProfile }
            };

            base.Awake();
        }

        /// <summary>
        /// Only children whose names are keys in m_childActions get a handler, and all others are
        /// ignored; because it uses +=, a second call for the same child subscribes the action
        /// twice.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action action;
            if (m_childActions.TryGetValue(child.name, out action)) {
                pointerEventHandler.OnTapAction += action;
            }
        }

        void PreloadAudioButtons()
        {
            // Hides the loading indicator whether or not the asset list arrived.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
            }
        }

        /// <summary>
        /// A null payload keeps the previous audio map, which starts out empty; both branches end
        /// in PreloadAudioButtons so the indicator is hidden.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if(data.m_payload != null)
            {
                CYDAVIK.WebServices.V1.GetAssetsPayload response = data.m_payload;
                m_audioAssets = response.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: ParentsHome");
            }

            PreloadAudioButtons();
        }

        void OnBackPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        public void OnHomeButton()
        {
            LoadSceneSC loadParentDash = new LoadSceneSC("ParentDashHome", null, false);
            Transmitter.instance.Send(loadParentDash);
        }

        public void ToggleLanguage()
        {
            global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        void OnCancel()
        {
            // Cancel has the same effect as the back button.
            OnBackPressed();
        }

        void OnDeleteProfile()
        {
            Debug.LogError("OnDeleteProfile");
        }
    }
}
