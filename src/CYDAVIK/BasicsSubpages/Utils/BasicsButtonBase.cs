/*
 * Base UI button that reacts to pointer down, up and exit. It records when a press began and
 * whether it is still held, shows an optional child "glow" object while held, and changes its
 * scale through virtual animation hooks that subclasses can override. Subclasses poll m_pressed
 * and m_pressBegin in Update and call PlayAudio after a long enough hold. PlayAudio restarts a
 * coroutine that reads subSoundHover from the sibling UIItemCell: a value containing a dot is
 * resolved against the CDN root and preloaded once, and any other value is played as a localized
 * key.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class BasicsButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// Hold threshold in seconds, compared against differences of Time.timeSinceLevelLoad; a
        /// press held 0.5 s or longer counts as a hold.
        /// </summary>
        protected const float MAX_TAP_DURATION = 0.5f;

        /// <summary>
        /// Time.timeSinceLevelLoad at the last pointer down, so it shares its clock with the
        /// subclass checks in Update.
        /// </summary>
        protected float m_pressBegin = 0.0f;
        /// <summary>
        /// True from pointer down until the next pointer up or exit; subclasses poll it every
        /// frame.
        /// </summary>
        protected bool  m_pressed = false;
		/// <summary>
		/// Set once a hold has started audio, so audio plays only once per press; each pointer down
		/// clears it.
		/// </summary>
		protected bool	m_rollOverState = false;
        /// <summary>
        /// Optional direct child named "glow", looked up in Awake; while it is null, glow toggling
        /// is skipped.
        /// </summary>
        private   GameObject m_glow = null;

        #region Unity methods

        /// <summary>
        /// Handle to the running audio coroutine, so a new PlayAudio or Stop can cancel the
        /// previous one first.
        /// </summary>
        private Coroutine m_coroutine;

        public bool RollOverState{
            get{
				return m_rollOverState;
			}
        }

        public void Awake()
        {
            m_pressed = false;
            m_rollOverState = false;

            // Transform.Find with a plain name searches only the immediate children.
            Transform glow = this.gameObject.transform.Find("glow");
            if (glow != null) 
            {
                m_glow = glow.gameObject;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Restarts the hold timer, and clearing the rollover flag lets this new hold trigger
            // audio again.
            m_pressBegin = Time.timeSinceLevelLoad;
            m_pressed = true;
			m_rollOverState = false;

            if (m_glow != null)
            {
                m_glow.SetActive(true);
            }

            AnimateButtonOnDown();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_pressed)
            {
                m_pressed = false;
            }

            if (m_glow != null)
            {
                m_glow.SetActive(false);
            }
	
            AnimateButtonOnUp();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the button cancels the hold so no audio starts; the glow and scale stay as
            // they are until OnPointerUp restores them.
            m_pressed = false;
        }

        protected virtual void AnimateButtonOnDown()
        {
            // Default press feedback enlarges x and y by 8% and leaves z alone; it requires a
            // RectTransform on this object.
            GetComponent<RectTransform>().localScale = new Vector3(1.08f, 1.08f, 1.0f);
        }

        protected virtual void AnimateButtonOnUp()
        {
            GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// Empty here; subclasses override it to detect holds.
        /// </summary>
        public virtual void Update()
        {
        }

        #endregion

        /// <summary>
        /// Last CDN path that was preloaded; a request that resolves to the same path plays
        /// directly instead of preloading again.
        /// </summary>
        private string m_audioPath;
        private string m_uniqueID;
        /// <summary>
        /// Checked and cleared by OnPlaySound.
        /// </summary>
        private bool m_playOnAwake = false;

        public void PlayAudio()
        {
            // Only one audio request runs per button, because any earlier coroutine is stopped
            // before the new one starts.
            if (m_coroutine != null) { StopCoroutine(m_coroutine); m_coroutine = null; }

            m_coroutine = StartCoroutine(StartPlaySoundUnity());
        }

        IEnumerator StartPlaySoundUnity()
        {
            // Requires a UIItemCell on the same object; its subSoundHover selects the sound.
            UIItemCell myUIItemCell = GetComponent<UIItemCell>();

            string szSoundHover = myUIItemCell.subSoundHover;

            // A name containing a dot is treated as a file fetched from the CDN; any other name is
            // treated as a localization key.
            if(szSoundHover.Contains(".")){
                // If the CDN root is empty, an error is logged and nothing plays.
                string audioPath = CYDAVIK.WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
                string audioUrl = myUIItemCell.subSoundHover;

                if (!string.IsNullOrEmpty(audioPath))
                {
                    // The asset path is appended directly to the root, so root "R" and asset path
                    // "/a" give "R/a".
                    string audioAssetURL = CYDAVIK.BasicsLandingPage.MonoMVC.V1.MainController.instance.GetAudioAsset(audioUrl);

                    if (!string.IsNullOrEmpty(audioAssetURL))
                    {
                        audioPath += audioAssetURL;

                        // A matching path means the clip was already preloaded, so it plays at
                        // once from root plus asset path, "/" and the file name.
                        if (m_audioPath == audioPath)
                        {
                            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject { m_uniqueId = myUIItemCell.subSoundHover, m_pathToClip = audioPath + "/" + myUIItemCell.subSoundHover });
                        }
                        else
                        {
                            //We'll try to reuse this if we can because it'll be better for memory and performance.
                            SoundConfigParamObject config = new SoundConfigParamObject { m_uniqueId = audioUrl, m_pathToClip = audioPath, m_isPlayOnAwake = false, m_groupType = AudioGroupType.ROLLOVER_AUDIO };
                            // Runs when the preload finishes and plays the sound without checking
                            // the isloaded flag.
                            System.Action<bool, string> wasItLoadedCallback = (bool isloaded, string information) =>
                            {
                                CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject { m_uniqueId = myUIItemCell.subSoundHover, m_pathToClip = audioPath + "/" + myUIItemCell.subSoundHover });
                            };
                            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(config, wasItLoadedCallback, 0);

                            //Store this info so if the button gets pressed multiple times we will not load/unload each time
                            if (GetComponent<UIItemCell>())
                            {
                                GetComponent<UIItemCell>().subSoundHover = audioUrl;
                            }
                            // Remembering the path sends the next press down the direct-play
                            // branch.
                            m_audioPath = audioPath;
                        }
                    }
                    else
                    {
                        Debug.LogError("Could not retrieve audio asset url from MainController for audioUrl = " + audioUrl);
                    }
                }
                else
                {
                    Debug.LogError("Could not retrieve cdn_content_root_url.");
                }
            }
            else {
                string szLocalizationContext = string.Empty;
                var basicMainPage = GetComponentInParent<CYDAVIK.BasicsLandingPage.MonoMVC.V1.BasicLandingPageManagerMVC>();

                if (basicMainPage != null)
                {
                    szLocalizationContext = basicMainPage.GetAssetKey();
                }

                // The subpage check comes second, so when both ancestors exist, "BasicsSubpages"
                // replaces the landing page's asset key.
                var subpageView = GetComponentInParent<SubpageView>();
                if (subpageView != null)
                {
                    szLocalizationContext = "BasicsSubpages";
                }

                if (!string.IsNullOrEmpty(szLocalizationContext))
                {
                    // Content audio is stopped before the rollover sound, so the two groups don't
                    // overlap.
                    CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);

                    SoundConfigParamObject po = new SoundConfigParamObject {
                        m_localizedKey = myUIItemCell.subSoundHover,
                        m_localizationContext = szLocalizationContext,
                        m_groupType =AudioGroupType.ROLLOVER_AUDIO };

                    CYDAVIK.UnityAudio.V1.UnityAudioPlayerLocalized.instance.PlaySound(po);
                }
                else {
                    Debug.LogError("No AssetKey found for " + myUIItemCell.subSoundHover);
                }
            }

            // The only yield, so everything above runs synchronously inside the StartCoroutine
            // call.
            yield return null;
        }
        
        /// <summary>
        /// Cancels the coroutine, stops any AudioSource on this object, and asks the controller to
        /// stop the sound whose id is subSoundHover.
        /// </summary>
        private void Stop()
        {
            if (m_coroutine != null) { StopCoroutine(m_coroutine); m_coroutine = null; }

            if (GetComponent<AudioSource>())
            {
                AudioSource comp = GetComponent<AudioSource>();
                comp.Stop();
            }

            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopSound(new SoundConfigParamObject { m_uniqueId = GetComponent<UIItemCell>().subSoundHover });
        }

        void OnPlaySound(string uniqueId)
        {
            // Replays only when the flag is set and the button is still held, and clearing the
            // flag limits this to once; the id is logged every time.
            if (m_playOnAwake)
            {
                m_playOnAwake = false;
                if (m_pressed)
                {
                    PlayAudio();
                }
            }
            Debug.Log("OnPlaySound, uniqueId = " + uniqueId);
        }
    }
}
