/*
 * Controller for the parent home page. The loader pushes in the server payload, the market
 * location and the audio map through the three setters, and the page reads them once its dynamic
 * content arrives. When all pending content is instantiated, it may fill the What's New carousel
 * from the payload, pads the layout on phones with squarer screens, and recalculates the
 * scrollable content height. As a DynamicPageLoadSoundSC listener, it preloads rollover sounds
 * whose keys appear in the audio map. The payload's access field also decides whether the
 * assessments button opens the buy flow.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.DalneTia.ParentHomePage
{
    /// <summary>
    /// Parent Homepage Landingpage class.
    /// </summary>
    public class ParentHomepage : DynamicBasePage, 
        ISynapseListener<DynamicPageLoadSoundSC>
    {
        private const string BACKGROUND_MUSIC = "/artwork/snd/sitemap/background_music/furniture_store.mp3";
        /// <summary>
        /// Child path of the ContentWindowResize component; it is looked up once in Awake.
        /// </summary>
        private const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";

        private ParentHomepageCarrouselButton m_whatsNewsButton;
        /// <summary>
        /// Server payload set by the loader. PrepareWhatsNews, OnAllPendingContentInstantiated and
        /// SetupPointerEventHandler all read it, so it must be set before any of them runs.
        /// </summary>
        private ParentHomePagePayload m_payload;
        private MarketLocation m_marketLocation;
        /// <summary>
        /// Maps asset keys to CDN-relative sound paths. The loader may pass an empty map, and then
        /// every sound command is only logged.
        /// </summary>
        private Dictionary<string, string> m_audioMap;
        private ContentWindowResize m_contentResize;


        override protected void Awake()
        {
            base.Awake();
            // If the path is missing, the component stays null and OnAllPendingContentInstantiated
            // skips the height recalculation.
            Transform contentResizeTransform = transform.FindChild(CONTENT_RESIZE_PATH);
            if(contentResizeTransform != null)
            {
                m_contentResize = contentResizeTransform.GetComponent<ContentWindowResize>();
            }
        }

        override protected void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            base.SetupPointerEventHandler(child, pointerEventHandler);
            if(child.name == "AssessmentsMain")
            {
                // The comparison is exact and case-sensitive. Only "TRUE" counts as having access,
                // so any other value, including "true", routes the button to the buy flow.
                if(m_payload.assessment_center_info.has_access == "TRUE")
                {
                    child.GetComponent<ParentHomepageButtonHandler>().m_buyAssessments = false;
                }
                else
                {
                    child.GetComponent<ParentHomepageButtonHandler>().m_buyAssessments = true;
                }
            }
        }
        
        public void SetAudioMap(Dictionary<string, string> audioMap)
        {
            m_audioMap = audioMap;
        }

        public void SetParentHomePagePayload(ParentHomePagePayload payload)
        {
            m_payload = payload;
        }

        public void SetCurrentMarketLocation(MarketLocation location)
        {
            m_marketLocation = location;
        }
        

        /// <summary>
        /// Called when all additional URLs have been instantiated.
        /// Basically if there is content that will be on top of the BG. it should be set here
        /// </summary>
        override public void OnAllPendingContentInstantiated()
        {
            // The carousel is filled only when assessment info exists and either the assessment
            // button is hidden ("FALSE") or the market is international; in every other case the
            // What's New slot is left unpopulated.
            if(m_payload.assessment_center_info != null)
            {
                ParentHomePagePayload.AssessmentCenterInfo assessmentCenterInfo = m_payload.assessment_center_info;
                if(assessmentCenterInfo.show_button == "FALSE" || m_marketLocation == MarketLocation.INTERNATIONAL)
                {
                    PrepareWhatsNews();
                }
            }

            // This runs before the height recalculation, so any padding change is already in place
            // when CalculateHeight is called.
            ValidadeResolution();
            if(m_contentResize != null)
            {
                m_contentResize.CalculateHeight();
            }
        }

        protected void PrepareWhatsNews()
        {
            if (m_payload == null)
            {
                Debug.LogError("No payload found");
                return;
            }

            GameObject whatsNews = transform.Find("Content/UIPanel/BottomSection/ParentHomepageButtonHandler/WhatsNew").gameObject;
            if(whatsNews == null)
            {
                Debug.LogError("Whatsnews button not found");
                return;
            }

            m_whatsNewsButton = whatsNews.GetComponent<ParentHomepageCarrouselButton>();
            if (m_whatsNewsButton == null)
            {
                Debug.LogError("ParentHomepageCarrouselButton not found");
                return;
            }

            
            // Carousel entries are added in news_ids order. Each id is looked up in news_info by
            // its string form, so id 7 reads news_info["7"]. AddItem starts one sprite download
            // per entry.
            foreach(int key in m_payload.whats_new_info.news_ids)
            {
                ParentHomePagePayload.NewInfo info = m_payload.whats_new_info.news_info[key.ToString()];
                m_whatsNewsButton.AddItem(info);
            }

            // Called only after all items are added; it rewires this object's pointer handler so
            // that the carousel's own hold logic applies.
            m_whatsNewsButton.SetUpEventHandler();
        }

        /// <summary>
        /// Preloads the rollover sound for a button whose dynamic parameters named one. The clip
        /// URL is the CDN content root followed by the mapped relative path, and the asset key
        /// doubles as the sound's unique id. Keys missing from the map are only logged.
        /// </summary>
        public void HandleSC(DynamicPageLoadSoundSC command)
        {
            if (m_audioMap.ContainsKey(command.m_assetKey))
            {
                Debug.Log("adding sound " + command.m_buttonKey + ", sonund url = " + m_audioMap[command.m_assetKey]);
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();
                soundConfigParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfigParamObject.m_uniqueId = command.m_assetKey;
                soundConfigParamObject.m_pathToClip = 
                    WebServicesWrapper.instance.GetDomainWithKey( WebServicesWrapper.DomainKey.CdnContentRootUrl)
                     + m_audioMap[command.m_assetKey];
                UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject, null, 0);
            }
            else
            {
                Debug.Log(command.m_assetKey + " key not found on m_audioMap");
            }
        }

        /// <summary>
        /// On phones with a 4:3 or 3:2 aspect ratio, sets the UI panel's vertical layout padding to
        /// 18 at top and bottom and 15 at left and right. Other devices and aspect ratios keep the
        /// prefab's padding.
        /// </summary>
        private void ValidadeResolution()
        {
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                if (QualityManager.GetAspect() == AspectRatio.STANDARD_4_3 ||
                    QualityManager.GetAspect() == AspectRatio.STANDARD_3_2)
                {
                    GameObject uiPanel = transform.Find("Content/UIPanel").gameObject;
                    if (uiPanel != null)
                    {
                        VerticalLayoutGroup verticalLayoutGroup = uiPanel.GetComponent<VerticalLayoutGroup>();
                        int padding = 18;
                        verticalLayoutGroup.padding.top = verticalLayoutGroup.padding.bottom = padding;

                        padding = 15;
                        verticalLayoutGroup.padding.left = verticalLayoutGroup.padding.right = padding;
                    }
                    else
                    {
                        Debug.LogError("ValidadeResolution, ui panel not found");
                    }
                }
            }
        }
    }
}
