/*
 * Loads the video page prefab and reads cid, pathid and member_lesson_id from the navigation
 * parameters when present. Its subclasses start playback through StartVideoPlayer once the prefab
 * instance exists.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using System;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.Video.V1
{
    public class VideoPlayerLoader : BasePageLoader
    {
        private const string PREFAB_NAME = "Pages/VideoPlayerUI";
        private readonly string ADDITIONAL_CONTENT_NAME = "VideoPlayer/VideoPlayerAdditionalContent";

        protected string m_videoCid;
        protected string m_videoPathid;
        protected string m_videoLessonid;

        private bool m_videoSet;

        protected override void Awake()
        {
            base.Awake();

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            if (SceneLoader.instance.navigateParameters.ContainsKey("cid"))
            {
                m_videoCid = SceneLoader.instance.navigateParameters["cid"];
            }

            if (SceneLoader.instance.navigateParameters.ContainsKey("pathid"))
            {
                m_videoPathid = SceneLoader.instance.navigateParameters["pathid"];
            }

            if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id"))
            {
                m_videoLessonid = SceneLoader.instance.navigateParameters["member_lesson_id"];
            }

            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
        }

        public override BasePage InitController(GameObject obj)
        {
            return InitControllerOfType<VideoPlayer>(obj);
        }

        /// <summary>
        /// On failure it logs the bundle name, or "null" when no request info came back, and
        /// returns; success needs no further step here.
        /// </summary>
        protected virtual void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }
        }

        /// <summary>
        /// Acts only once the instance exists, and only once per loader, because
        /// InitializeVideoPlayer sets m_videoSet. The end callback is subscribed before playback
        /// starts.
        /// </summary>
        protected void StartVideoPlayer(string moviePath, int cid, Action onVideoEnd, MusicVideoLyrics lyrics = null, bool hasGlossary = false)
        {
            if (m_gameObjectInstance != null && !m_videoSet)
            {
                VideoPlayer player = m_gameObjectInstance.GetComponent<VideoPlayer>();
                player.OnVideoEnd += onVideoEnd;
                InitializeVideoPlayer(moviePath, cid, player, lyrics, hasGlossary);
            }
        }

        /// <summary>
        /// The URL is the CDN content root joined with moviePath; the glossary flag shows or hides
        /// the glossary button.
        /// </summary>
        private void InitializeVideoPlayer(string moviePath, int cid, VideoPlayer player, MusicVideoLyrics lyrics, bool hasGlossary)
        {
            string url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + moviePath;
            player.PlayVideo(url, cid, lyrics, hasGlossary);
            m_videoSet = true;
        }
    }
}
