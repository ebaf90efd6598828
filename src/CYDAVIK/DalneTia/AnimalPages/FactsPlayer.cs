/*
 * Shows and voices an animal's facts one at a time, with next, previous, play/pause and close
 * buttons and a separate facts button on the page. Every change of fact goes through
 * PlayFactNumber, which wraps the index, and then PlayInternal, which stops other content audio,
 * shows the text and preloads the clip. OnSoundLoaded plays the clip only if it is still the
 * current, unpaused fact. When the first fact ends, the player announces more facts and blinks the
 * facts button until the next play, pause or facts tap.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

using System;
using System.Collections;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.AnimalPages
{
    /// <summary>
    /// This player will read the animal facts from an AnimalInfo and play with voice over and player button
    /// </summary>
    public class FactsPlayer : MonoBehaviour
    {
        #region Consants
        const string AUDIO_PREFIX   = "animal_pages_";
        const string FACTS_PREFIX   = "animal_fact_";
        const string FACTS_VO       = "facts";
        const string FACTS_ANNOUNCER = "more_facts";
        const string GLOW_OBJECT    = "Glow";
        #endregion

        AnimalInfo m_animalInfo;

        [SerializeField]
        TextMeshProUGUI m_textField;
        [SerializeField]
        Button m_next, m_previous, m_play;
        [SerializeField]
        Sprite m_playSprite, m_pauseSprite;
        [SerializeField]
        Button m_close;

        int m_index;
        bool m_isPlaying;
        string m_currentPlayingId;

        // On fact player play delegate
        public delegate void FactPlayerButtons();
        public delegate void FactPlayerPlayButton(bool pause);
        public FactPlayerPlayButton OnPlay;

        public delegate void OnFactFinishPlaying();
        public OnFactFinishPlaying OnFinishPlaying;


        AnimalPage m_page;
        GameObject m_factsButtonGlow, m_factsButton;

        bool m_isFactsPlayerInitialized = false;
        bool m_isFirstFactLoaded = false;
        bool m_isFirstFact = false;

        Coroutine m_blinkingCoroutine;

        void Awake()
        {
            // The added CanvasGroup starts fully transparent, so the player is invisible until
            // something raises its alpha.
            gameObject.AddComponent<CanvasGroup>().alpha = 0.0f;

            if (m_playSprite == null || m_pauseSprite == null)
            {
                Debug.LogError("You must assign a play/pause sprite in your prefab in order for the play button to switch state");
            }

            m_previous.onClick.AddListener(PlayPrevious);
            m_next.onClick.AddListener(PlayNext);
            m_play.onClick.AddListener(PlayFact);

            // Clearing m_currentPlayingId after the stop makes OnSoundLoaded ignore a clip that
            // finishes loading after close, and keeps OnDestroy from stopping it again.
            m_close.onClick.AddListener(() => 
            {
                SendAnalyticsButtonClick();
                UnityAudioPlayerController.instance.StopSound(m_currentPlayingId);
                m_page.HighlightButton(m_factsButtonGlow, false);
                m_currentPlayingId = string.Empty;
            });
        }

        void OnDestroy()
        {
            if (!string.IsNullOrEmpty(m_currentPlayingId))
            {
                UnityAudioPlayerController.instance.StopSound(m_currentPlayingId);
            }
        }

        /// <summary>
        /// Initialize the fact player, load sounds and start the fact player off at the first fact
        /// </summary>
        /// <param name="animalInfo"> AnimalInfo data structure with the data about the animal </param>
        public void Initialize(AnimalPage page, AnimalInfo animalInfo, GameObject factsButton)
        {
            factsButton.GetComponent<PointerEventHandler>().OnTapAction += OnFactsButtonClicked;
            factsButton.GetComponent<PointerEventHandler>().OnHoldAction += OnFactsButtonHold;
            m_factsButton = factsButton;
            // The facts button needs a direct child named Glow; that object is the one lit,
            // blinked and dimmed throughout.
            m_factsButtonGlow = m_factsButton.transform.FindChild(GLOW_OBJECT).gameObject;

            m_page = page;
            m_animalInfo = animalInfo;

            // Set before the first fact starts so that OnFactFinished runs the one-time announcer
            // and blinking when that fact ends.
            m_isFirstFact = true;
            m_page.HighlightButton(m_factsButtonGlow, true);
            PlayFactNumber(0);

            // Assigned after the first fact has already started, replacing any earlier handlers;
            // it lights the glow while playing and dims it when paused.
            OnPlay = (bool paused) => 
            {
                if (paused)
                {
                    m_page.HighlightButton(m_factsButtonGlow, false);
                } else
                {
                    m_page.HighlightButton(m_factsButtonGlow, true);
                }
            };

            // Both voice-over assets are loaded through the page; the announcer load also calls
            // the page's RestoreMediaPlayerVolume when it completes.
            m_page.LoadAudioAsset(FACTS_VO);
            m_page.LoadAudioAsset(
                FACTS_ANNOUNCER,
                page.RestoreMediaPlayerVolume
            );
        }

        void OnFirstFactLoaded(bool success, string id, string name)
        {
            if (success && name == m_animalInfo.m_name && m_isFirstFactLoaded == false)
            {
                m_isFirstFactLoaded = true;
                PlayFactNumber(0);
            }
        }

        void OnFactFinished(string id)
        {
            FactFinishedPlaying();
            // Runs once, after the first fact, and never on activity pages; the announcer id joins
            // prefix, name and suffix, e.g. animal_pages_cowmore_facts for cow.
            if (m_isFirstFact && !m_page.IsActivity())
            {
                UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + FACTS_ANNOUNCER);
                m_blinkingCoroutine = StartCoroutine(BlinkFactsButton());
                m_isFirstFact = false;
                // StopBlinking is added to OnPlay so the next play or pause ends the blinking; it
                // removes itself when it runs.
                OnPlay += StopBlinking;
            }
            if (OnFinishPlaying != null)
                OnFinishPlaying();
        }

        void OnFactsButtonClicked()
        {
            if (m_blinkingCoroutine != null)
                StopBlinking(true);
            PlayNext();
        }

        /// <summary>
        /// Toggles the glow every 0.75 seconds, starting with on, so a full on-off cycle takes 1.5
        /// seconds, until the coroutine is stopped.
        /// </summary>
        IEnumerator BlinkFactsButton()
        {
            bool isHighlighted = false;
            while(true)
            {
                isHighlighted = !isHighlighted;
                m_page.HighlightButton(m_factsButtonGlow, isHighlighted);
                yield return new WaitForSeconds(0.75f);
            }
        }

        /// <summary>
        /// Expects a running blink coroutine; the paused flag is ignored and the glow is left lit
        /// afterwards.
        /// </summary>
        void StopBlinking(bool paused)
        {
            StopCoroutine(m_blinkingCoroutine);
            m_blinkingCoroutine = null;
            OnPlay -= StopBlinking;
            m_page.HighlightButton(m_factsButtonGlow, true);
            print("Stop Blinking!");
        }

        void OnFactsButtonHold()
        {
            // Stops all content audio, including a fact that is playing, before the facts
            // voice-over starts.
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + FACTS_VO);
        }

        public void PlayFactNumber(int index)
        {
            // With three facts, index 3 wraps to 0 and index -1 wraps to 2; with no facts, the
            // index becomes 0, fails the range check below, and nothing plays.
            if (index >= m_animalInfo.m_facts.Length)
            {
                index = 0;
            }

            if (index < 0)
            {
                index = m_animalInfo.m_facts.Length - 1;
            }

            if (index < 0 || index >= m_animalInfo.m_facts.Length)
            {
                return;
            }

            m_index = index;
            PlayInternal();
        }

        public void PlayNext()
        {
            SendAnalyticsButtonClick();
            PlayFactNumber(m_index + 1);
        }

        public void FactFinishedPlaying()
        {
            m_page.HighlightButton(m_factsButtonGlow, false);
            m_play.image.sprite = m_playSprite;
            m_isPlaying = false;
        }

        void PlayPrevious()
        {
            SendAnalyticsButtonClick();
            PlayFactNumber(m_index - 1);
        }

        void PlayFact()
        {
            SendAnalyticsButtonClick();
            if (m_isPlaying)
            {
                // The clip id is rebuilt from prefix, name and index, e.g. animal_fact_cow2,
                // matching the unique id set in PlayInternal.
                UnityAudioPlayerController.instance.PauseSound(FACTS_PREFIX + m_animalInfo.m_name + m_index.ToString());
                m_play.image.sprite = m_playSprite;
                m_isPlaying = false;
            } else
            {
                UnityAudioPlayerController.instance.PlaySoundById(FACTS_PREFIX + m_animalInfo.m_name + m_index.ToString());
                m_play.image.sprite = m_pauseSprite;
                m_isPlaying = true;
            }
            
            // Handlers receive true when the fact has just been paused and false when it has
            // resumed.
            if (OnPlay != null)
                OnPlay(!m_isPlaying);

        }

        void PlayInternal()
        {
            m_isPlaying = true;
            m_page.HighlightButton(m_factsButtonGlow, true);
            // Stopping first keeps two facts, or a fact and other content audio, from overlapping.
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            m_play.image.sprite = m_pauseSprite;
            m_textField.text = m_animalInfo.m_facts[m_index].m_text;

            m_currentPlayingId = FACTS_PREFIX + m_animalInfo.m_name + m_index.ToString();

            // The clip path is the CDN content root plus the fact's sound path; the clip is
            // preloaded rather than played on awake, and OnFactFinished runs when it ends.
            SoundConfigParamObject paramObj = new SoundConfigParamObject()
            {
                m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + m_animalInfo.m_facts[m_index].m_soundPath,
                m_tag = m_animalInfo.m_name,
                m_uniqueId = m_currentPlayingId,
                m_isPlayOnAwake = false,
                m_groupType = AudioGroupType.CONTENT_AUDIO,
                m_finishedPlayingCallback = OnFactFinished
            };
            UnityAudioPlayerController.instance.PreloadSound(paramObj, OnSoundLoaded);
        }

        void OnSoundLoaded(bool success, string id)
        {
            // A load for a fact that is no longer current, after next, previous or close, is
            // dropped.
            if (!String.Equals(id, m_currentPlayingId))
            {
                return;
            }

            // If the user paused before the load finished, the clip stays loaded but is not
            // started.
            if (m_isPlaying)
            {
                UnityAudioPlayerController.instance.PlaySoundById(id);
            }
        }

        void SendAnalyticsButtonClick()
        {
            string mapName = m_page.GetMapNameForAnalysis();
            // For map farm and page cow the section reads "native farm:native cow:native fact
            // player interaction".
            string section = string.Format("native {0}:native {1}:native fact player interaction", mapName, m_page.GetPageID());
            AnalyticsReceiver.instance.LogClickEvent(section);
        }
    }
}
