/*
 * Drives the book player's footer. Create builds it from the shared prefab, finds its buttons by
 * child path and wires up the audio slider and settings panel. Clicks on play/pause, slower,
 * pause-after-page, glossary, settings and show/hide are passed on to callbacks that the owner
 * registers through the setter methods. Show and Hide slide the footer with DOTween and start
 * coroutines that rotate the show/hide arrow and stagger the button icons, with a click blocker
 * raised while they run. Play/pause state lives in m_audioPaused and the slider's m_pausedByUI,
 * which are updated both by button clicks and by the player's notifications.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CYDAVIK.Glossary.V1.Core;
using CYDAVIK.BookPlayerUI.V1.Util;
using CYDAVIK.BookPlayer.V1.Audio;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	public class UIFooterManager : MonoBehaviour
	{
		public const string PREFAB_NAME = "footer_prefab_bookplayerUI";
		public const string INSTANCE_NAME = "FooterInstance";
		/// <summary>
		/// Factor applied to the slider container's sizeDelta.x when a footer button is removed; an
		/// x of 1000 becomes 850.
		/// </summary>
		private const float AUDIO_SLIDE_WIDTH_INCREASE = 0.85f;
		/// <summary>
		/// Value given outright to the slider container's sizeDelta.x when both the glossary and
		/// slower buttons are gone, used instead of scaling a second time.
		/// </summary>
		private const float AUDIO_SLIDE_RIGHT_WITHOUT_2_BUTTONS = -320f;
		/// <summary>
		/// Cleared only by TurnOffGlossaryButton; UpdateButtonsLayout reads it to decide whether to
		/// drop the glossary button.
		/// </summary>
		private bool m_hasGlossary = true;
		
        /// <summary>
        /// Filled in by Create from the instantiated hierarchy, not set in the Inspector.
        /// </summary>
        [HideInInspector] public UISettingsPanelManager m_settingsPanel;
        [HideInInspector] public AudioSlider m_audioSlider;    
        [HideInInspector] public GameObject m_glossaryButton;
        [HideInInspector] public Toggle m_settingsButton;
        
        public GlossaryManager m_glossary;
        public GameObject m_unfocusButton;
        public UIPlayPauseButton m_playPauseButton;
        /// <summary>
        /// True while narration is paused, whether from the UI or from the player; PausePlay reads
        /// it to choose between Play and Pause.
        /// </summary>
        public bool m_audioPaused;
        public delegate void PlayClickDelegate();
        public delegate void PauseClickDelegate();
        public delegate void SlowerClickDelegate(bool p_showUseSlowerAudio);
        public delegate void PauseAfterPageClickDelegate(bool p_shouldPauseAfterPage);
        public delegate void GlossaryClickDelegate();
		public delegate void ShowHideFooterClickDelegate(bool p_visible);
        private PlayClickDelegate m_playClickedCallback;
        private PauseClickDelegate m_pauseClickedCallback;
        private SlowerClickDelegate m_slowerClickedCallback;
        private PauseAfterPageClickDelegate m_pauseAfterPageClickedCallback;
        private GlossaryClickDelegate m_GlossaryClickedCallback;
		private ShowHideFooterClickDelegate m_ShowHideFooterClickedCallback;
        
        
        RectTransform m_showHideButtonTransform;
        Toggle m_pauseAfterPageToggle, m_slowerToggle;
        /// <summary>
        /// Current footer state; Show and Hide set it at their end, after starting coroutines that
        /// read it only after their first wait.
        /// </summary>
        bool m_footerHidden;
        bool m_hasSlower;
    	BookplayerAudioPlayer m_audioPlayer;

        [SerializeField]
        private GameObject m_sliderContainer;
        
        /// <summary>
        /// Set to true for 0.02 s after every Play by DisablePauseAfterManager; it is not read in
        /// this class.
        /// </summary>
        public bool m_disablePauseAfterPage = false;
        
        /// <summary>
        /// Made active to swallow clicks while the footer animates; see SetButtonsEnable.
        /// </summary>
        public GameObject m_clickBlocker;

        /// <summary>
        /// Needs UIMainManager.m_uiPrefabs.m_uiFooterManager loaded. The prefab must contain
        /// Buttons with ButtonGlossary/Button, ButtonShowHide, ButtonPauseToRead/Button,
        /// ButtonSlower/Button and ButtonSettings/Button, because a missing child makes the chained
        /// FindChild call throw on its null result.
        /// </summary>
        public static UIFooterManager Create( Transform p_parent, BookplayerAudioPlayer p_audioplayer)
        {   
            GameObject l_newInstance = (Instantiate(UIMainManager.m_uiPrefabs.m_uiFooterManager) as GameObject);	
            l_newInstance.transform.SetParent(p_parent, false);
            l_newInstance.name = INSTANCE_NAME;

            AudioSlider l_newSlider = AudioSlider.Create(l_newInstance.GetComponent<UIFooterManager>());

            UIFooterManager l_manager = l_newInstance.GetComponent<UIFooterManager>();
            l_manager.m_audioSlider = l_newSlider;
            l_manager.m_glossaryButton = l_newInstance.transform.FindChild("Buttons").FindChild("ButtonGlossary").FindChild("Button").gameObject;
            l_manager.m_showHideButtonTransform = l_newInstance.transform.FindChild("Buttons").FindChild("ButtonShowHide").gameObject.GetComponent<RectTransform>();

            l_manager.m_pauseAfterPageToggle = l_newInstance.transform.FindChild("Buttons").FindChild("ButtonPauseToRead").FindChild("Button").gameObject.GetComponent<Toggle>();
            l_manager.m_slowerToggle = l_newInstance.transform.FindChild("Buttons").FindChild("ButtonSlower").FindChild("Button").gameObject.GetComponent<Toggle>();

            l_manager.m_settingsButton = l_newInstance.transform.FindChild("Buttons").FindChild("ButtonSettings").FindChild("Button").gameObject.GetComponent<Toggle>();
            // The settings panel is built around the settings toggle, so the toggle has to be
            // found first.
            l_manager.m_settingsPanel = UISettingsPanelManager.Create(l_manager.m_settingsButton);

            // Assigned before Start runs, since Create returns first; PausePlay needs it later to
            // pause and resume animations.
            l_newInstance.GetComponent<UIFooterManager>().m_audioPlayer = p_audioplayer;
            
    		return l_newInstance.GetComponent<UIFooterManager>();
        }
        
        void Awake ()
        {
        }
		
		/// <summary>
		/// UpdateButtonsLayout scales the current width, so every run without a glossary multiplies
		/// sizeDelta.x by 0.85 again.
		/// </summary>
		public void TurnOffGlossaryButton()
		{
			m_hasGlossary = false;
			UpdateButtonsLayout();
		}

        void Start ()
        {
            // On phones the footer starts collapsed. m_footerHidden is cleared first, Hide(0.1f)
            // then sets it to true, and FlipShowHideButton reads it after its 0.4 s wait and turns
            // the arrow to -180.
            if (GeneralUtils.IsTablet() == false)
            {
				m_footerHidden = false;
				StartCoroutine(FlipShowHideButton());
				Hide (0.1f);
            }
        }

        void Update()
        {
            // Play sets m_playFromSlider. On the next frame the UI is switched to the playing
            // state once and the flag is cleared.
            if (m_audioSlider.m_playFromSlider == true)
            {
                OnAudioPlayedFromAudioPlayer();
                m_audioSlider.m_playFromSlider = false;
            }
        }

        public void UpdateButtonsLayout ()
        {
            // Without a glossary, the slower toggle takes pause-after-page's position,
            // pause-after-page takes the glossary button's position, and the glossary button is
            // hidden.
            if (m_hasGlossary == false)
            {
                Vector2 l_sizeDelta = m_sliderContainer.GetComponent<RectTransform>().sizeDelta;
                m_sliderContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(l_sizeDelta.x * AUDIO_SLIDE_WIDTH_INCREASE, l_sizeDelta.y);
                (m_slowerToggle.GetComponent<RectTransform>()).position = m_pauseAfterPageToggle.GetComponent<RectTransform>().position;
                m_pauseAfterPageToggle.GetComponent<RectTransform>().position =  m_glossaryButton.GetComponent<RectTransform>().position;
                m_glossaryButton.GetComponentInChildren<Image>().enabled = false;
                m_glossaryButton.gameObject.SetActive(false);
            }

            // Read from the static BookplayerAudioPlayer.m_canUseSlower at layout time, so that
            // flag must be set before this runs.
            m_hasSlower = BookplayerAudioPlayer.m_canUseSlower;
            if (m_hasSlower == false)
            {
                Vector2 l_sizeDelta = m_sliderContainer.GetComponent<RectTransform>().sizeDelta;
                RectTransform l_sliderContainerTransform = m_sliderContainer.GetComponent<RectTransform>();
                // With the glossary still present only one button is gone, so the width is scaled
                // once; with both gone it is set outright rather than scaled twice.
                if (m_hasGlossary == true)
                    l_sliderContainerTransform.sizeDelta = new Vector2(l_sizeDelta.x * AUDIO_SLIDE_WIDTH_INCREASE, l_sizeDelta.y);
                else
                    l_sliderContainerTransform.sizeDelta = new Vector2(AUDIO_SLIDE_RIGHT_WITHOUT_2_BUTTONS, l_sizeDelta.y);
                        
                m_slowerToggle.GetComponentInChildren<Image>().enabled = false;
                m_slowerToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// true removes the click blocker; false raises it over the footer.
        /// </summary>
        public void SetButtonsEnable (bool b_bool)
        {
            m_clickBlocker.SetActive(!b_bool);
        }


        /// <summary>
        /// The unfocus button is enabled only when no glossary is open, meaning none is assigned or
        /// it is inactive.
        /// </summary>
        public void ShowSettingsPanel ()
        {
            m_settingsPanel.gameObject.SetActive(true);
            if (m_glossary == null)
            {
                SetUnfocusButtonActive(true);
            }
            else if (m_glossary.gameObject.activeSelf == false)
            {
                SetUnfocusButtonActive(true);
            }
            m_settingsPanel.PlayShowAnimation();
        }

        public void HideSettingsPanel ()
        {
            m_settingsPanel.PlayHideAnimation();
        }

        /// <summary>
        /// Interactivity, image and active state are set together, so the unfocus button is either
        /// fully usable or fully gone.
        /// </summary>
        private void SetUnfocusButtonActive (bool state)
        {
            m_unfocusButton.GetComponent<Button>().interactable = state;
            m_unfocusButton.GetComponent<Image>().enabled = state;
            m_unfocusButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// Acts only while the settings toggle is on. An open glossary is closed first, then the
        /// settings panel switches between shown and hidden.
        /// </summary>
        public void More (bool p_enabled)
        {
            if (m_settingsButton.isOn)
            {
                if ((m_glossary != null) && m_glossary.gameObject.activeSelf)
                {
                    m_glossary.OnCloseClicked();
                }
    
                if (m_settingsPanel.gameObject.activeSelf)
                {
                    HideSettingsPanel();
                }
                else
                {
                    ShowSettingsPanel();
                }
            }
        }
        
        /// <summary>
        /// Clearing m_playFromSlider keeps Update from switching the UI back to playing.
        /// </summary>
        public void Pause ()
        {
            m_audioSlider.m_playFromSlider = false;

            if (m_pauseClickedCallback != null)    m_pauseClickedCallback();
        }

        public void Play ()
        {
            m_audioSlider.m_playFromSlider = true;
            StartCoroutine(DisablePauseAfterManager());
            
            if (m_playClickedCallback != null)    m_playClickedCallback();
        }
        
        /// <summary>
        /// Switches on m_audioPaused: resuming calls Play and resumes animations, pausing calls
        /// Pause and pauses them. Both paths update the slider's m_pausedByUI.
        /// </summary>
        public void PausePlay()
        {
            if (m_audioPaused)
            {
                Play();
                m_audioPlayer.AnimationManager.ResumeAllAnimations();
                m_audioPaused = false;
				m_audioSlider.m_pausedByUI = false;
            }
            else
            {
                Pause();
                m_audioPlayer.AnimationManager.PauseAllAnimations();
                m_audioPaused = true;
				m_audioSlider.m_pausedByUI = true;
            }
            
            // true shows the play sprite, so the paused state offers play.
            m_playPauseButton.SwapSprite(m_audioPaused);
        }

        /// <summary>
        /// The toggle is disabled for 0.5 s so rapid clicks are not passed on; the callback
        /// receives the toggle's new isOn.
        /// </summary>
        public void SlowDown ()
        {
            m_slowerToggle.enabled = false;
	        // Invoke finds the method by its name string, so the name must match ClearBlock or the
	        // toggle stays disabled.
	        Invoke("ClearBlock", 0.5f);
            if (m_slowerClickedCallback != null)    m_slowerClickedCallback(m_slowerToggle.isOn);
        }
        
        private void ClearBlock()
        {
            m_slowerToggle.enabled = true;
        }

        public void PauseAfterPage ()
        {
            if (m_pauseAfterPageClickedCallback != null)    m_pauseAfterPageClickedCallback(m_pauseAfterPageToggle.isOn);
        }

        // Flags pause-after-page as disabled for 20 millis after play
        // so a second click event at the same time is not registered.
        IEnumerator DisablePauseAfterManager()
        {
            m_disablePauseAfterPage = true;
            yield return new WaitForSeconds(0.02f);

            m_disablePauseAfterPage = false;
        }

        /// <summary>
        /// Nothing happens until a glossary callback is registered; after that m_glossary must be
        /// assigned, because its active state is read.
        /// </summary>
        public void OpenGlossary ()
        {
            if (m_GlossaryClickedCallback != null)
            {
                if (m_glossary.gameObject.activeSelf == false)
                {
                    SetUnfocusButtonActive(true);
                }
                m_GlossaryClickedCallback();
            }
        }

		/// <summary>
		/// The arrow coroutine starts first but waits 0.4 s, so it reads m_footerHidden after Show
		/// or Hide has already flipped it.
		/// </summary>
		public void ShowHideAction()
		{
			StartCoroutine(FlipShowHideButton());
			
			if (m_footerHidden == true)
			{	
				Show();
            }
            else
            {
				Hide();
            }
		}
        
        /// <summary>
        /// DOKill stops any running slide so two tweens don't fight; the footer returns to x 0 over
        /// 0.7 s and keeps its y.
        /// </summary>
        private void Show()
        {
            if (m_ShowHideFooterClickedCallback != null)
            {
                m_ShowHideFooterClickedCallback.Invoke(true);
            }
            
            m_settingsPanel.m_footerHidden = false;

            RectTransform l_buttonFooter = gameObject.GetComponent<RectTransform>();
            Vector2 l_anchorPosition = l_buttonFooter.anchoredPosition;

            l_buttonFooter.DOKill();
            l_buttonFooter.DOAnchorPos(new Vector2(0, l_anchorPosition.y), 0.7f);

            StartCoroutine(ShowHideButtons());

			m_footerHidden = false;
        }
        
        /// <summary>
        /// Slides the footer left by its width minus the show/hide button's width, leaving only
        /// that button visible. For example, a 1000-wide footer with an 80-wide button ends at x
        /// -920 after 1 s.
        /// </summary>
        private void Hide()
        {
			if (m_ShowHideFooterClickedCallback != null)
			{
				m_ShowHideFooterClickedCallback.Invoke(false);
			}

            m_settingsPanel.m_footerHidden = true;
            HideSettingsPanel();
            
            if (m_glossary != null)
            {
                m_glossary.OnCloseClicked();
            }

            RectTransform l_buttonFooter = gameObject.GetComponent<RectTransform>();
            Vector2 l_anchorPosition = l_buttonFooter.anchoredPosition;

            l_buttonFooter.DOKill();
            l_buttonFooter.DOAnchorPos(new Vector2(-l_buttonFooter.rect.width + m_showHideButtonTransform.rect.width, l_anchorPosition.y), 1f);

            StartCoroutine(ShowHideButtons());

			m_footerHidden = true;
        }
        
        /// <summary>
        /// Does the same slide as Hide() with a duration chosen by the caller, but closes panels
        /// through ClosePanels and leaves the settings panel's m_footerHidden unchanged.
        /// </summary>
        private void Hide(float p_time)
        {
            if (m_ShowHideFooterClickedCallback != null)
            {
                m_ShowHideFooterClickedCallback.Invoke(false);
            }
           
            ClosePanels();
            
            if (m_glossary != null)
            {
                m_glossary.OnCloseClicked();
            }

            RectTransform l_buttonFooter = gameObject.GetComponent<RectTransform>();
            Vector2 l_anchorPosition = l_buttonFooter.anchoredPosition;

            l_buttonFooter.DOKill();
            l_buttonFooter.DOAnchorPos(new Vector2(-l_buttonFooter.rect.width + m_showHideButtonTransform.rect.width, l_anchorPosition.y), p_time);

            StartCoroutine(ShowHideButtons());

            m_footerHidden = true;
        }

		/// <summary>
		/// Waits 0.4 s, then turns the arrow to -180 degrees over 0.4 s when the footer is hidden,
		/// or back to 0 over 0.2 s when it is shown.
		/// </summary>
		IEnumerator FlipShowHideButton()
		{
			yield return new WaitForSeconds(0.4f);
			m_showHideButtonTransform.DOKill();
		
			if (m_footerHidden == true)
	        {
				m_showHideButtonTransform.DORotate(new Vector3(0, 0, -180), 0.4f);
            }
            else 
            {
				m_showHideButtonTransform.DORotate(new Vector3(0, 0, 0), 0.2f);
            }
		}
        
        /// <summary>
        /// Raises the click blocker and then yields. The caller sets m_footerHidden as soon as
        /// StartCoroutine returns, so the check after 0.1 s sees the new state.
        /// </summary>
        IEnumerator ShowHideButtons()
        {
			SetButtonsEnable(false);
            yield return new WaitForSeconds( 0.1f);
            
			if (m_footerHidden == false)
	        {
				// Walks the children from the end. With 6 children, i runs 5..2 and animates
				// children 4, 3, 2 and 1; the last child is left out, and child 0 waits until
				// after the progress bar. The icons rise to local y 0 one every 0.05 s.
				for (int i = this.transform.FindChild("Buttons").transform.childCount-1; i > 1; i--)
				{
					RectTransform l_trans = this.transform.FindChild("Buttons").transform.GetChild(i-1).transform.FindChild("Button").GetComponent<Image>().GetComponent<RectTransform>();
		            yield return new WaitForSeconds( 0.05f);
					l_trans.DOKill();
					l_trans.DOLocalMoveY(0, 0.5f);
				}
				yield return new WaitForSeconds(0.05f);
				m_audioSlider.AnimateProgressBarIn(0.4f, 200);
				yield return new WaitForSeconds(0.15f);
				Image lastIcon = this.transform.FindChild("Buttons").transform.GetChild(0).transform.FindChild("Button").GetComponent<Image>();
				lastIcon.GetComponent<RectTransform>().DOKill();
				lastIcon.GetComponent<RectTransform>().DOLocalMoveY(0, 0.5f);
			}
			
			else
			{
                // Waits 0.8 s into the 1 s slide, then drops every icon except the show/hide
                // button's by 80 at once; the show branch later tweens them back to y 0.
                yield return new WaitForSeconds(0.8f);

                foreach (Transform child in this.transform.FindChild("Buttons").transform)
                {
                    Image buttonIcon = child.FindChild("Button").GetComponent<Image>();
                    // The show/hide button is matched by name, so no other child may share its
                    // object's name.
                    if (buttonIcon.transform.parent.name != m_showHideButtonTransform.gameObject.name)
                    {
						buttonIcon.GetComponent<RectTransform>().localPosition = new Vector3(buttonIcon.GetComponent<RectTransform>().localPosition.x, buttonIcon.GetComponent<RectTransform>().localPosition.y - 80f, 0);
                    }
                }
				m_audioSlider.AnimateProgressBarOut(0.4f,200);
				yield return new WaitForSeconds( 0.4f);            

                // Also closes the glossary singleton, if one exists, once the progress bar has
                // gone out.
                if (GlossaryManager.m_instance != null)
                {
                    GlossaryManager.m_instance.GetComponent<GlossaryManager>().OnCloseClicked();
                }
			}
			SetButtonsEnable(true);
        }

        /// <summary>
        /// Called when the player itself plays or pauses; these two methods only update the sprite
        /// and flags and fire no callbacks, unlike Play and Pause.
        /// </summary>
        public void OnAudioPlayedFromAudioPlayer()
        {
            m_playPauseButton.SwapSprite(false);
            m_audioPaused = false;
			m_audioSlider.m_pausedByUI = false;
        }
        
        public void OnAudioPausedFromAudioPlayer()
        {
            m_playPauseButton.SwapSprite(true);
            m_audioPaused = true;
			m_audioSlider.m_pausedByUI = true;
        }
        
        /// <summary>
        /// Used by Hide(float). Hides the unfocus button and the settings panel, and closes an open
        /// glossary only by firing the glossary callback, so that path needs the callback
        /// registered.
        /// </summary>
        public void ClosePanels()
        {
            SetUnfocusButtonActive(false);

            if (m_settingsPanel.gameObject.activeSelf)
            {
                m_settingsPanel.Hide();
            }
            
            if (m_glossary != null && m_glossary.gameObject.activeSelf && m_GlossaryClickedCallback != null)
            {
                m_GlossaryClickedCallback();
            }
        }

        /// <summary>
        /// Each setter replaces the single stored callback; null turns it off, since every caller
        /// checks for null before invoking.
        /// </summary>
        public void SetPlayClickCallback(PlayClickDelegate p_callback)                  { m_playClickedCallback = p_callback; }
        public void SetPauseClickCallback(PauseClickDelegate p_callback)                { m_pauseClickedCallback = p_callback; }
        public void SetSlowerClickCallback(SlowerClickDelegate p_callback)              { m_slowerClickedCallback = p_callback; }
        public void SetEndPageClickCallback(PauseAfterPageClickDelegate p_callback)     { m_pauseAfterPageClickedCallback = p_callback; }
        public void SetGlossaryClickCallback(GlossaryClickDelegate p_callback)          { m_GlossaryClickedCallback = p_callback; }
		public void SetShowHideFooterCallback(ShowHideFooterClickDelegate p_callback)   { m_ShowHideFooterClickedCallback = p_callback; }
	}
}
