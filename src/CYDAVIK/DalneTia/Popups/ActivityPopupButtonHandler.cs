/*
 * Shows one activity as a tappable popup button. Initialize fills the label and star image from an
 * ActivityGroupInfo, preloads a rollover sound keyed by the activity id, subscribes to hold and
 * tap events and starts an HTTP download of the icon. The download callback builds a sprite from
 * the received bytes and keeps it in m_iconSprite, which ReleaseIcon destroys with its texture
 * before a replacement and on destroy. Holding plays the preloaded sound, and tapping logs an
 * analytics click when an AnimalPage exists and then requests a scene load for the activity URL.
 * Initialize relies on the CDN root read in Awake, so it must run after Awake.
 */
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Classroom.V1;
using UnityEngine;

using BestHTTP;
using TMPro;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.UnityAudio;
using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Button handler for the Activity Popup Button.
    /// </summary>
    [ButtonHandlerClass("ActivityPopupButton")]
    public class ActivityPopupButtonHandler : ButtonHandler
    {
        #region Members

        private const string ACTIVITY_KEY = "cid";
        /// <summary>
        /// Audio ids are this prefix plus the activity id, so id 12 gives "activity_popup_12", the
        /// same id OnTapAndHold plays.
        /// </summary>
        const string AUDIO_PREFIX = "activity_popup_";

        [SerializeField]
		private Image m_activityImage = null;
		
		[SerializeField]
        private TextMeshProUGUI m_activityText = null;

        /// <summary>
        /// Indexed directly by play count tiers 1 to 3, so it needs at least four entries whenever
        /// a play count is above zero.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_starIcons = new List<Sprite>();

        [SerializeField]
        private Image m_starImage = null;

        [SerializeField]
        private TextMeshProUGUI m_starLabel = null;


        private ActivityGroupInfo m_activityInfo;
        private string m_contentURL = string.Empty;
        private string m_audioID = string.Empty;
        private Sprite m_iconSprite = null;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Read once here; sound and icon paths are built as this root, a slash, then the
            // relative path.
            m_contentURL = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url");
        }

        private void OnDestroy()
        {
            ReleaseIcon();
        }

        /// <summary>
        /// The sprite and its texture are both created at runtime by the download callback, so both
        /// are destroyed here; nulling the field stops a second call from destroying them again.
        /// </summary>
        private void ReleaseIcon()
        {
            if (m_iconSprite != null)
            {
                Destroy(m_iconSprite.texture);
                Destroy(m_iconSprite);
                m_iconSprite = null;
            }
        }

        public void Initialize(ActivityGroupInfo data)
        {
            // data that might get updated
            m_activityInfo = data;

            #region set data

            if (!string.IsNullOrEmpty(m_activityInfo.m_iconLabel))
            {
                m_activityText.text = m_activityInfo.m_iconLabel;
            }
            else
            {
                m_activityText.text = m_activityInfo.m_activityName;
            }

            // A count of zero or less leaves the label and star image as the prefab set them; any
            // count of 3 or more uses the top tier, so 5 shows "5" with m_starIcons[3].
            if (m_activityInfo.m_playCount > 0)
            {
                m_starLabel.text = m_activityInfo.m_playCount.ToString();

                if (m_activityInfo.m_playCount == 1)
                {
                    m_starImage.sprite = m_starIcons[1];
                }
                else if (m_activityInfo.m_playCount == 2)
                {
                    m_starImage.sprite = m_starIcons[2];
                }
                else if (m_activityInfo.m_playCount >= 3)
                {
                    m_starImage.sprite = m_starIcons[3];
                }
            }

            #endregion

            #region Sound setup

            // Set the audio id
            m_audioID = AUDIO_PREFIX + m_activityInfo.m_id.ToString();

            // Set the parameters
            SoundConfigParamObject audioParameters = new SoundConfigParamObject();
            audioParameters.m_uniqueId = m_audioID;
            audioParameters.m_pathToClip = m_contentURL + "/" + m_activityInfo.m_soundUrl;
            audioParameters.m_isPlayOnAwake = false;
            audioParameters.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

            // load sound and track completion.
            UnityAudioPlayerController.instance.PreloadSound(audioParameters);

            #endregion

            #region Button setup

            // Listen to button events
            m_pointerEventHandler.OnHoldAction += OnTapAndHold;
            // The events come from m_pointerEventHandler, so hold plays the sound and tap loads
            // the activity.
            m_pointerEventHandler.OnTapAction += OnButtonTap;

            // Download icon
            DownloadIconViaHTTP(m_activityInfo.m_iconUrl);

            #endregion

        }

        private void DownloadIconViaHTTP(string iconPath)
        {
            if (iconPath != null)
            {
                string fullURl = m_contentURL;
                fullURl += ("/" + iconPath);
                // Collapses a doubled segment when both the root and the icon path carry it, e.g.
                // ".../artwork" plus "/artwork/a.png" becomes ".../artwork/a.png".
                fullURl = fullURl.Replace("/artwork/artwork", "/artwork");

                HTTPRequest req = new HTTPRequest(new System.Uri(fullURl), OnIconDownloadComplete);
                req.Send();
            }
        }

        private void OnIconDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Only a finished request has a response to read; requests in any other state leave
            // the image unchanged.
            if (originalRequest.State == HTTPRequestStates.Finished)
            {
                if (response.IsSuccess)
                {
                    // Prepare the received data for image loading
                    Texture2D tex = response.DataAsTexture2D;
                    // LoadImage decodes the raw bytes into this new RGBA32 texture and resizes it
                    // to the decoded image.
                    tex = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
                    tex.LoadImage(response.Data);

                    if (tex != null && m_activityImage != null)
                    {
                        // Create a Sprite and apply it to the image component
                        m_activityImage.sprite = null;
                        // The old icon is released only after the image stops referencing it.
                        ReleaseIcon();
                        int texWidth = tex.width;
                        int texHeight = tex.height;
                        // Uses the full texture, a centred pivot and one pixel per unit.
                        m_iconSprite = Sprite.Create(tex,
                            new Rect(0.0f, 0.0f, texWidth, texHeight),
                            new Vector2(0.5f, 0.5f), 1.0f);
                        m_activityImage.sprite = m_iconSprite;

                        // A white tint and enabling the component show the icon with its own
                        // colours.
                        m_activityImage.color = Color.white;
                        m_activityImage.enabled = true;
                        response.UnloadTexture();
                        tex = null;
                    }
                    else
                    {
                        response.UnloadTexture();
                        // With no image component to hold it, the new texture is destroyed at
                        // once.
                        Destroy(tex);
                    }
                }
                else
                {
                    m_activityImage.enabled = false;
                }
            }
        }

        #region Events

        /// <summary>
        /// Play the activity sound.
        /// </summary>
        private void OnTapAndHold()
        {
            // Play the audio
            UnityAudioPlayerController.instance.PlaySoundById(m_audioID);
        }

        /// <summary>
        /// Load the activity scene
        /// </summary>
        private void OnButtonTap()
        {
            // Logged before the URL check, so a tap is recorded even when the activity cannot
            // load.
            SendAnalyticsForAnimalPage();

            if (string.IsNullOrEmpty(m_activityInfo.m_url))
            {
                Debug.LogError("Can't load activity without URL");
                return;
            }

            //  Load the current scene.
            LoadSceneSC frame =new LoadSceneSC(m_activityInfo.m_url);
            // Marked not to stack, so the activity scene is not kept on the navigation stack.
            frame.m_doNotStack = true;
            Transmitter.instance.Send(frame);
        }

        /// <summary>
        /// Log to the analytics that we pressed the activity intereaction
        /// </summary>
        /// <returns>
        /// true if we have a handler;
        /// false otherwise
        /// </returns>
        private bool SendAnalyticsForAnimalPage()
        {

            // See if there is an animal page up
            AnimalPages.AnimalPage animalPage = FindObjectOfType<AnimalPages.AnimalPage>();
            if (animalPage != null)
            {
                //create the analytics event string
                string format = animalPage.CreateStringForActivityPopupButton("activity interaction");

                // Send analytics event
                AnalyticsReceiver.instance.LogClickEvent(format);
                // True only when an AnimalPage was found and the click was logged.
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
