/*
 * Holds one level page inside the curriculum levels carousel. Its only work is to take the
 * ParentsHome audio map from the GetAssets response and hide the loading indicator. If the
 * response has no payload, the map keeps its empty initial dictionary and an error is logged.
 */
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Parent dashboard Curriculum Levels content page
    /// </summary>
    public class ParentCurriculumLevelsContentPage : GroupedPage
    {
        private const string ASSETS_KEY = "ParentsHome";

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        private void PreloadAudioButtons()
        {
            // Hidden before the null check, so the indicator goes away whether or not the map is
            // usable.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets. No audio will play");
                return;
            }

        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                var payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }
    }

}
