/*
 * Loader of the TheaterVideo scene, which the movie theater, the subject pages' music videos and the debug panel
 * open with JSON lists of cids and types ("cids", "types") and a "videoCategory". It starts each video's activity,
 * plays its movie with its lyrics in the video page, reports its end, and then plays the next cid of the list (the
 * theater's "Play all"), with the play-all analytics when the list holds more than one video.
 */
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Video.V1
{
    public class TheaterVideoLoader : VideoPlayerLoader
    {
        private const string CIDS = "cids";
        private const string VIDEO_CATEGORY = "videoCategory";

        private List<string> m_cids = new List<string>();
        private string m_videoCategory = string.Empty;
        private int m_currentIndex;
        private long m_gameResultId;
        private ActivityApiHandler m_activityApiHandler = new ActivityApiHandler();
        private VideoPlayerAnalytics m_analytics = new VideoPlayerAnalytics();

        protected override void Awake()
        {
            string cids;
            if (SceneLoader.instance.navigateParameters.TryGetValue(CIDS, out cids))
            {
                m_cids = JsonConvert.DeserializeObject<List<string>>(cids);
            }
            SceneLoader.instance.navigateParameters.TryGetValue(VIDEO_CATEGORY, out m_videoCategory);

            base.Awake();
        }

        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);
            if (isSuccess && obj != null)
            {
                InitControllerOfType<VideoPlayer>(obj);
            }
        }

        /// <summary>
        /// The first video starts once the page has its additional content, so its buttons are set up (and hidden)
        /// before PlayVideo shows the lyrics button.
        /// </summary>
        protected override void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, AssetBundleRequest request)
        {
            base.OnAssetsTextLoaded(isSuccess, assetLoaded, request);
            StartCurrentVideo();
        }

        private void StartCurrentVideo()
        {
            if (m_currentIndex >= m_cids.Count)
            {
                return;
            }

            Dictionary<string, string> context = new Dictionary<string, string>(SceneLoader.instance.navigateParameters);
            context["cid"] = m_cids[m_currentIndex];
            m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<MusicVideoPayload>>(context, OnReceivedData);
        }

        private void OnReceivedData(CYDAVIKWebServicesResponse<MusicVideoPayload> response)
        {
            if (!response.m_success || response.m_payload == null || response.m_payload.m_engineInfo == null)
            {
                Debug.LogError("TheaterVideoLoader: no video for cid " + m_cids[m_currentIndex]);
                return;
            }

            m_gameResultId = response.m_payload.m_game;
            MusicVideoEngineInfo engineInfo = response.m_payload.m_engineInfo;
            VideoPlayer player = m_gameObjectInstance.GetComponent<VideoPlayer>();
            player.VideoName = engineInfo.m_activityInfo.m_name;

            string cid = engineInfo.m_activityInfo.m_id.ToString();
            string order = (m_currentIndex + 1).ToString();
            if (m_cids.Count > 1)
            {
                if (m_currentIndex == 0)
                {
                    m_analytics.SendPlayAllVideosPlaylistStart(m_videoCategory, cid, order);
                }
                else
                {
                    m_analytics.SendPlayAllVideoContinueStart(m_videoCategory, cid, order);
                }
            }

            if (m_currentIndex == 0)
            {
                StartVideoPlayer(engineInfo.m_contentInfo.m_moviePath, engineInfo.m_activityInfo.m_id, OnVideoEnd, engineInfo.m_contentInfo.m_lyrics, engineInfo.m_contentInfo.m_hasGlossary);
            }
            else
            {
                player.PlayVideo(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + engineInfo.m_contentInfo.m_moviePath,
                    engineInfo.m_activityInfo.m_id, engineInfo.m_contentInfo.m_lyrics, engineInfo.m_contentInfo.m_hasGlossary);
            }
        }

        /// <summary>
        /// Reports the end of the video that played, then goes on to the next cid of the list.
        /// </summary>
        private void OnVideoEnd()
        {
            string cid = m_cids[m_currentIndex];
            string order = (m_currentIndex + 1).ToString();
            if (m_cids.Count > 1)
            {
                if (m_currentIndex == m_cids.Count - 1)
                {
                    m_analytics.SendPlayAllVideosPlaylistEnd(m_videoCategory, cid, order);
                }
                else
                {
                    m_analytics.SendPlayAllVideosContinueComplete(m_videoCategory, cid, order);
                }
            }

            m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_gameResultId, SceneLoader.instance.navigateParameters, (CYDAVIKWebServicesResponse<EndActivityPayload> response) =>
            {
                m_currentIndex++;
                StartCurrentVideo();
            });
        }
    }
}
