/*
 * The footer's narration timeline. Create puts the slider prefab into the footer's slider
 * container. The slider follows the player's relative position, playing or paused; when
 * the user drags or clicks it, m_changingScrubber is set and the registered callback gets the new
 * position (0..1). It also shows how much of the streamed narration is downloaded and the time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;
using CYDAVIK.BookPlayer.V1.Audio;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	public class AudioSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public const string PREFAB_NAME = "audioslider_prefab_bookplayerUI";
		public const string INSTANCE_NAME = "AudioSlider";
		private const string SLIDER_CONTAINER_NAME = "SliderContainer";
		private const string DOWNLOAD_PROGRESS_NAME = "DownloadProgress";
		private const string TIME_TEXT_NAME = "TimeText";

		public delegate void AudioPositionClicked(float p_position);

		/// <summary>
		/// True while the user holds the slider.
		/// </summary>
		public bool m_changingScrubber;

		/// <summary>
		/// Set when playback was started from the footer; the footer clears it.
		/// </summary>
		public bool m_playFromSlider;

		/// <summary>
		/// True while the narration is paused from the footer.
		/// </summary>
		public bool m_pausedByUI;

		private Slider m_slider;
		private BookplayerAudioPlayer m_audioPlayer;
		private AudioPositionClicked m_positionClickedCallback;
		private Image m_downloadProgress;
		private GameObject m_downloadProgressObject;
		private TextMeshProUGUI m_timeTextPro;
		private Text m_timeText;
		private bool m_settingValue;
		private Vector2 m_shownPosition;

		public bool CanUpdateSlider
		{
			get { return !m_changingScrubber && !m_pausedByUI; }
		}

		/// <summary>
		/// Set once the narration reached its end.
		/// </summary>
		public bool CanContinue { get; set; }

		public static AudioSlider Create(UIFooterManager p_footer)
		{
			GameObject l_newInstance = (Instantiate(UIMainManager.m_uiPrefabs.m_uiAudioSlider) as GameObject);

			Transform l_parent = FindDescendant(p_footer.transform, SLIDER_CONTAINER_NAME);
			if (l_parent == null)
			{
				l_parent = p_footer.transform;
			}

			l_newInstance.transform.SetParent(l_parent, false);
			l_newInstance.name = INSTANCE_NAME;

			return l_newInstance.GetComponent<AudioSlider>();
		}

		private void Awake()
		{
			m_slider = GetComponent<Slider>();
			if (m_slider != null)
			{
				m_slider.onValueChanged.AddListener(OnSliderValueChanged);
			}

			Transform l_progress = FindDescendant(transform, DOWNLOAD_PROGRESS_NAME);
			if (l_progress != null)
			{
				m_downloadProgressObject = l_progress.gameObject;
				m_downloadProgress = l_progress.GetComponent<Image>();
			}

			Transform l_time = FindDescendant(transform, TIME_TEXT_NAME);
			if (l_time != null)
			{
				m_timeTextPro = l_time.GetComponent<TextMeshProUGUI>();
				m_timeText = l_time.GetComponent<Text>();
			}

			RectTransform l_rect = transform as RectTransform;
			if (l_rect != null)
			{
				m_shownPosition = l_rect.anchoredPosition;
			}
		}

		private void Update()
		{
			if (m_audioPlayer == null || m_audioPlayer.CurrentAudioInfo == null || m_slider == null || m_changingScrubber)
			{
				return;
			}

			if (m_audioPlayer.GetCurrentTimeLength() > 0f)
			{
				SetValue(m_audioPlayer.GetRelativePosition());
				ShowTime(m_audioPlayer.GetCurrentAudioTime());
			}
		}

		public void SetAudioPlayer(BookplayerAudioPlayer p_audioPlayer)
		{
			m_audioPlayer = p_audioPlayer;
		}

		public void SetAudioPositionClickedCallback(AudioPositionClicked p_callback)
		{
			m_positionClickedCallback = p_callback;
		}

		/// <summary>
		/// Shows the time and moves the slider to it.
		/// </summary>
		public void UpdateTime(float p_seconds)
		{
			if (m_audioPlayer != null && m_audioPlayer.m_originalAudioTotalTime > 0f)
			{
				SetValue(Mathf.Clamp01(p_seconds / m_audioPlayer.m_originalAudioTotalTime));
			}
			ShowTime(p_seconds);
		}

		public void SetDownloadedProgress(float p_progress)
		{
			if (m_downloadProgress != null)
			{
				m_downloadProgress.fillAmount = Mathf.Clamp01(p_progress);
			}
		}

		public void SetDownloadedProgressBarVisibility(bool p_visible)
		{
			if (m_downloadProgressObject != null && m_downloadProgressObject.activeSelf != p_visible)
			{
				m_downloadProgressObject.SetActive(p_visible);
			}
		}

		/// <summary>
		/// Slides the slider up into view from p_distance below.
		/// </summary>
		public void AnimateProgressBarIn(float p_duration, int p_distance)
		{
			RectTransform l_rect = transform as RectTransform;
			if (l_rect == null)
			{
				return;
			}

			l_rect.DOKill();
			l_rect.anchoredPosition = new Vector2(m_shownPosition.x, m_shownPosition.y - p_distance);
			l_rect.DOAnchorPos(m_shownPosition, p_duration);
		}

		/// <summary>
		/// Slides the slider p_distance down, out of view.
		/// </summary>
		public void AnimateProgressBarOut(float p_duration, int p_distance)
		{
			RectTransform l_rect = transform as RectTransform;
			if (l_rect == null)
			{
				return;
			}

			l_rect.DOKill();
			l_rect.DOAnchorPos(new Vector2(m_shownPosition.x, m_shownPosition.y - p_distance), p_duration);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_changingScrubber = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			m_changingScrubber = false;
			if (m_slider != null)
			{
				NotifyPosition(m_slider.value);
			}
		}

		private void OnSliderValueChanged(float p_value)
		{
			if (m_settingValue)
			{
				return;
			}

			NotifyPosition(p_value);
		}

		private void NotifyPosition(float p_value)
		{
			if (m_positionClickedCallback != null)
			{
				m_positionClickedCallback(p_value);
			}
		}

		private void SetValue(float p_value)
		{
			if (m_slider == null)
			{
				return;
			}

			m_settingValue = true;
			m_slider.value = p_value;
			m_settingValue = false;
		}

		private void ShowTime(float p_seconds)
		{
			int l_total = Mathf.Max(0, Mathf.FloorToInt(p_seconds));
			string l_text = string.Format("{0}:{1:00}", l_total / 60, l_total % 60);

			if (m_timeTextPro != null)
			{
				m_timeTextPro.text = l_text;
			}
			else if (m_timeText != null)
			{
				m_timeText.text = l_text;
			}
		}

		private static Transform FindDescendant(Transform p_root, string p_name)
		{
			foreach (Transform l_child in p_root.GetComponentsInChildren<Transform>(true))
			{
				if (l_child.name == p_name)
				{
					return l_child;
				}
			}
			return null;
		}
	}
}
