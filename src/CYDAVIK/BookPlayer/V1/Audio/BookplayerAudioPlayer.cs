/*
 * Drives narrated playback for a book: it loads a track's clip, starts it, and on each frame turns
 * the audio's sample position into a time on the normal-speed timeline that steers highlights,
 * page flips and animations. Callers call SetBookData, SetFooterUI, Initialize and SetTrack before
 * Update does any work, because Update reads the book data and the footer without null checks.
 * SetSlowerAudio swaps between a normal and a slow clip while keeping the same relative position.
 * The clip's finished callback routes into FinishBook, which pins the audio at its end and fires
 * the book-finished callback.
 */
using System;
using UnityEngine;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.BookPlayer.V1.Book;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Audio
{
	public class BookplayerAudioPlayer : MonoBehaviour
	{
		public bool m_highlightEnabled = true;

		private HighlightPlayer m_HighlightPlayer;
		private AnimationManager m_AnimationManager;
		private PageFlipAnimator m_pageFlipAnimator;
		private UIFooterManager m_footerUI;
		private JsonSnd m_snd;
		private JsonBook m_bookData;
		private AudioInfo m_currentAudioInfo;
		private AudioInfo m_slowAudioInfo;
		private AudioInfo m_normalSpeedAudioInfo;
		private AudioInfo m_IncompletedSlowAudioInfo;
		private AudioInfo m_IncompletedNormalSpeedAudioInfo;
		private bool m_playbackIsFinished = false;
		private bool m_changingAudio = false;
		private bool m_afterSleep = false;
		/// <summary>
		/// Static, so one value is shared by every instance. SetTrack sets it from whether the
		/// current track has a slow file.
		/// </summary>
		public static bool m_canUseSlower = true;
		public bool m_useSlowerAudio = false;
		public bool m_disablePauseAfterPage = false;
		[HideInInspector]
		public bool m_pausedByButton = false;
		[HideInInspector]
		public float m_originalAudioTotalTime = 0.0f;
		[HideInInspector]
		public float m_slowerAudioTotalTime = 0.0f;
		public bool m_bookIsFinished;

		[HideInInspector]
		public bool m_pausedByPageFlip = true;
		
		public AudioInfo CurrentAudioInfo
		{
			get { return m_currentAudioInfo; }
		}
		
		public HighlightPlayer HighlightPlayer
		{
			get { return m_HighlightPlayer; }
			set { m_HighlightPlayer = value; }
		}

		public AnimationManager AnimationManager
		{
			get { return m_AnimationManager; }
			set { m_AnimationManager = value; }
		}

		public PageFlipAnimator PageFlipAnimator
		{
			get { return m_pageFlipAnimator; }
			set { m_pageFlipAnimator = value; }
		}

		public bool ChangingAudio
		{
			get { return m_changingAudio; }
		}

		public bool PlaybackIsFinished
		{
			get { return m_playbackIsFinished; }
		}
		
		/// <summary>
		/// Update does nothing until Initialize sets this.
		/// </summary>
		private bool m_initialized = false;
		/// <summary>
		/// Seconds per sample, so a sample position times this gives seconds. For example, 88200
		/// samples at 44100 Hz gives 2 s.
		/// </summary>
		private float m_inverseSamplingRate;
		private System.Action m_bookFinishedCallback;

		public void Initialize()
		{
			m_initialized = true;
			// Resets the guard so the finished callback can fire once more for the newly
			// initialized book.
			m_isTicketMachinePopped = false;
		}

		public void SetFooterUI( UIFooterManager p_footer )
		{
			this.m_footerUI = p_footer;
		}

		public void SetBookData( JsonBook p_bookData )
		{
			this.m_bookData = p_bookData;
		}

		public void SetTrack(JsonSnd p_jsonSnd)
		{
			m_snd = p_jsonSnd;
			// Slow playback is offered only when the track names a slow file.
			if (!String.IsNullOrEmpty(m_snd.SlowFile))
			{
				m_canUseSlower = true;
			}
			else
			{
				m_canUseSlower = false;
			}
			// Load Audio Clip
			BookContentManager.instance.GetAudioClip( m_snd.FileName.Replace( ".mp4", ".mp3" ), OnLoadedAudioClip);
		}

		private void OnLoadedAudioClip( AudioInfo p_audioInfo )
		{
			// Keeps the normal-speed duration as the reference timeline. Slow playback positions
			// are rescaled to it.
			m_originalAudioTotalTime = UnityAudioPlayerController.instance.GetTimeDuration(p_audioInfo.Id);
			m_inverseSamplingRate = 1f / UnityAudioPlayerController.instance.GetSamplingRate(p_audioInfo.Id);
			m_currentAudioInfo = p_audioInfo;
			m_normalSpeedAudioInfo = p_audioInfo;

			// Hooks the clip's end-of-playback event so that FinishBook runs when the narration
			// ends.
			UnityAudioPlayerController.instance.GetSound2D(m_currentAudioInfo.Id).m_finishedPlayingCallback += OnFinishedAudio;
			StartCoroutine(WaitAndPlayAudio());
		}

		private System.Collections.IEnumerator WaitAndPlayAudio()
		{
			// Waits one second before starting playback and hiding the loading spinner.
			yield return new WaitForSeconds(1.0f);
			Play();
			LoadingSpinner.Hide();
		}

		public void SetSlowerAudio( bool p_showUseSlowerAudio )
		{
			// Converts the sample position to seconds so animations can be frozen at the exact
			// frame before the clip is stopped.
			float currentRelativePosition = UnityAudioPlayerController.instance.GetTimeAsSamples( m_currentAudioInfo.Id ) * m_inverseSamplingRate;
			AnimationManager.UpdateTime(currentRelativePosition, false);
			AnimationManager.PauseAllAnimations();
			// While true, Update skips highlight, animation and book-finished updates until
			// SetSlowAudioAfterDownloaded clears it.
			m_changingAudio = true;
			// If no slow file exists, the flag keeps its old value, and the else branch below
			// loads the normal file.
			if ( !String.IsNullOrEmpty(m_snd.SlowFile) )
			{
				this.m_useSlowerAudio = p_showUseSlowerAudio;
			}
			// Taken before stopping, so the new clip can resume at the same fraction even though
			// its length differs.
			float timePercentage = GetRelativePosition();
			string audioFile;
			if (p_showUseSlowerAudio && !String.IsNullOrEmpty(m_snd.SlowFile))
			{
				audioFile = m_snd.SlowFile;
			}
			else
			{
				audioFile = m_snd.FileName.Replace( ".mp4", ".mp3" );
			}
			bool audioIsPlaying = UnityAudioPlayerController.instance.IsPlaying(m_currentAudioInfo.Id);
			UnityAudioPlayerController.instance.StopAllSounds();
			LoadingSpinner.Show();
			if (!m_useSlowerAudio)
			{
				// A clip counts as fully downloaded at 0.9999 or more and is reused. Otherwise it
				// is requested again.
				if (m_normalSpeedAudioInfo != null && m_normalSpeedAudioInfo.DownloadedProgress >= 0.9999f)
				{
					StartCoroutine(SetSlowAudioAfterDownloaded(false, timePercentage, audioIsPlaying, m_normalSpeedAudioInfo));
				}
				else
				{
					BookContentManager.instance.GetAudioClip( audioFile, ( AudioInfo p_slowAudioInfo ) =>
					{
						StartCoroutine(SetSlowAudioAfterDownloaded(false, timePercentage, audioIsPlaying, p_slowAudioInfo));
					});
				}
			}
			else
			{
				if (m_slowAudioInfo != null && m_slowAudioInfo.DownloadedProgress >= 0.9999f)
				{
					StartCoroutine(SetSlowAudioAfterDownloaded(true, timePercentage, audioIsPlaying, m_slowAudioInfo));
				}
				else
				{
					BookContentManager.instance.GetAudioClip( audioFile, ( AudioInfo p_slowAudioInfo ) =>
					{
						StartCoroutine(SetSlowAudioAfterDownloaded(true, timePercentage, audioIsPlaying, p_slowAudioInfo));
					});
				}
			}
		}

		/// <summary>
		/// Finishes a speed switch. It makes the clip current, waits for enough data, restores the
		/// position, replaces the cached clip for that speed and resumes playback if it was
		/// playing.
		/// </summary>
		private System.Collections.IEnumerator SetSlowAudioAfterDownloaded(bool p_showUseSlowerAudio, float p_timePercentage, bool p_audioIsPlaying, AudioInfo p_slowClip)
		{
			m_currentAudioInfo = p_slowClip;
			if ( p_showUseSlowerAudio && !String.IsNullOrEmpty(m_snd.SlowFile) )
			{
				// The slow clip's length becomes the divisor that maps slow positions back to the
				// normal timeline.
				m_slowerAudioTotalTime = m_currentAudioInfo.Length;
			}
			
			// Waits until the download is at least 10% past the target position, with a cap at
			// 0.9999. For example, resuming at 0.5 waits for 0.6, and resuming at 0.95 waits for
			// 0.9999.
			while (m_currentAudioInfo.DownloadedProgress < Mathf.Min(0.9999f, p_timePercentage + 0.1f))
			{
				yield return null;
			}
			
			SetRelativePosition(p_timePercentage);
			
			// Frees the previous normal-speed clip when a different one has replaced it. It
			// unregisters the clip from the controller before destroying its AudioClip.
			if (!p_showUseSlowerAudio && m_normalSpeedAudioInfo != p_slowClip)
			{
				if (m_normalSpeedAudioInfo != null)
				{
					Sound2D incompletedSound2D = UnityAudioPlayerController.instance.GetSound2D( m_normalSpeedAudioInfo.Id );
					if (incompletedSound2D != null)
					{
						AudioClip incompletedAudioClip = incompletedSound2D.audioClip;
						UnityAudioPlayerController.instance.ReleaseById(m_normalSpeedAudioInfo.Id);
						if (incompletedAudioClip != null)
						{
							Destroy(incompletedAudioClip);
						}
					}
				}
				m_normalSpeedAudioInfo = p_slowClip;
				if ( UnityAudioPlayerController.instance.GetSound2D( p_slowClip.Id ) != null )
				{
					UnityAudioPlayerController.instance.GetSound2D( p_slowClip.Id ).m_finishedPlayingCallback += OnFinishedAudio;
				}
				// Forces collection after the released clip is destroyed.
				System.GC.Collect();
			}
			else if (p_showUseSlowerAudio && m_slowAudioInfo != p_slowClip)
			{
				if (m_slowAudioInfo != null)
				{
					Sound2D incompletedSound2D = UnityAudioPlayerController.instance.GetSound2D( m_slowAudioInfo.Id );
					if (incompletedSound2D != null)
					{
						AudioClip incompletedAudioClip = incompletedSound2D.audioClip;
						UnityAudioPlayerController.instance.ReleaseById(m_slowAudioInfo.Id);
						if (incompletedAudioClip != null)
						{
							Destroy(incompletedAudioClip);
						}
					}
				}
				m_slowAudioInfo = p_slowClip;
				if ( UnityAudioPlayerController.instance.GetSound2D( p_slowClip.Id ) != null )
				{
					UnityAudioPlayerController.instance.GetSound2D( p_slowClip.Id ).m_finishedPlayingCallback += OnFinishedAudio;
				}
				System.GC.Collect();
			}

			// Does not auto-resume when the app came back from the background during the switch.
			// OnApplicationPause sets m_afterSleep in that case.
			if (p_audioIsPlaying && !m_afterSleep)
			{
				UnityAudioPlayerController.instance.PlaySoundById( p_slowClip.Id );
			}
			m_changingAudio = false;
			m_afterSleep = false;
			LoadingSpinner.Hide();
		}

		public float GetRelativePosition()
		{
			// Fraction of the clip already played. For example, 30 s of 120 s gives 0.25.
			return m_currentAudioInfo.Time / m_currentAudioInfo.Length;
		}

		public void SetRelativePosition(float percent)
		{
			m_currentAudioInfo.Time = percent * m_currentAudioInfo.Length;
		}

		public bool IsAudioPlaying()
		{
			return UnityAudioPlayerController.instance.IsPlaying(m_currentAudioInfo.Id);
		}

		//para la time line, posicion [0..1]
		public void SetMusicPosition(float pos)
		{
			if ( m_currentAudioInfo != null )
			{
				// Scales by 0.9999 so that a slider at 1.0 lands just before the end. For example,
				// a 120 s clip gives 119.988 s.
				m_currentAudioInfo.Time = pos * m_currentAudioInfo.Length * 0.9999f;
			}
		}
		//set the time of the music in seconds
		public void setAudioTime( float p_time )
		{
			UnityAudioPlayerController.instance.SetTimeAsSeconds( m_currentAudioInfo.Id, p_time );
		}

		public void Play()
		{
			// Clears the button-pause and finished flags, so Update resumes tracking after the
			// book ended.
			m_pausedByButton = false;
			m_playbackIsFinished = false;

			UnityAudioPlayerController.instance.PlaySoundById(m_currentAudioInfo.Id);
			if ( m_footerUI != null )
			{
				m_footerUI.OnAudioPlayedFromAudioPlayer();
			}
		}

		public void Pause( bool p_fromUIButton = false )
		{
			if ( p_fromUIButton )
			{
				m_pausedByButton = true;
			}
			UnityAudioPlayerController.instance.PauseSound(m_currentAudioInfo.Id);
			if ( m_footerUI != null )
			{
				m_footerUI.OnAudioPausedFromAudioPlayer();
			}
		}

		/// <summary>
		/// Pauses without setting m_pausedByButton or notifying the footer.
		/// </summary>
		public void Pause2()
		{
			UnityAudioPlayerController.instance.PauseSound(m_currentAudioInfo.Id);
		}

		public float GetLenght()
		{
			return m_currentAudioInfo.Length;
		}

		public void EnableHighlight()
		{
			m_highlightEnabled = true;
			if ( m_currentAudioInfo != null && !UnityAudioPlayerController.instance.IsPlaying(m_currentAudioInfo.Id) )
			{
				// Refreshes highlights immediately while paused, because Update only advances them
				// on its throttled cycle.
				float currentAudioLengthNormalized = UnityAudioPlayerController.instance.GetTimeAsSamples( m_currentAudioInfo.Id ) * m_inverseSamplingRate;
				if (this.m_useSlowerAudio)
				{
					// Maps a slow-clip time onto the normal timeline. For example, 60 s into a 150
					// s slow clip with a 100 s original gives 40 s.
					currentAudioLengthNormalized *= m_originalAudioTotalTime / m_slowerAudioTotalTime;
				}
				HighlightPlayer.UpdateHighlights(currentAudioLengthNormalized);
			}
		}

		public void DisableHighlight()
		{
			m_highlightEnabled = false;
		}

		public bool isPlaying
		{
			get
			{
				// Unlike IsAudioPlaying, this returns false instead of dereferencing a missing
				// clip.
				if ( m_currentAudioInfo == null )
				{
					return false;
				}
				return UnityAudioPlayerController.instance.IsPlaying(m_currentAudioInfo.Id);
			}
		}

		public float GetCurrentAudioTime()
		{
			if ( m_currentAudioInfo != null && m_currentAudioInfo.Id != null )
			{
				return m_currentAudioInfo.Time;
			}
			return 0;
		}

		public float GetCurrentTimeLength()
		{
			if ( m_currentAudioInfo != null && m_currentAudioInfo.Id != null )
			{
				return m_currentAudioInfo.Length;
			}
			return 0;
		}

		/// <summary>
		/// Accumulates frame time so highlights update at most about every 0.05 s.
		/// </summary>
		private float m_highlightTimer = 0f;
		void Update()
		{
			if ( !m_initialized || m_playbackIsFinished || m_currentAudioInfo == null )
			{
				return;
			}

			float currentAudioLengthNormalized = UnityAudioPlayerController.instance.GetTimeAsSamples( m_currentAudioInfo.Id ) * m_inverseSamplingRate;
         
			// Nudges the time ahead by 0.25%, so that 40 s becomes 40.1 s.
			currentAudioLengthNormalized += currentAudioLengthNormalized * 0.0025f;
	
			if (this.m_useSlowerAudio)
			{
				currentAudioLengthNormalized *= m_originalAudioTotalTime / m_slowerAudioTotalTime;
			}
	  
			// The book counts as finished once the time reaches the break position of the
			// second-to-last page, except during a speed switch.
			if( m_bookData.Pages[m_bookData.Pages.Length - 2].BreakPos != null && currentAudioLengthNormalized >= m_bookData.Pages[m_bookData.Pages.Length - 2].BreakPos && !m_changingAudio )
			{
				m_bookIsFinished = true;
			}
			else
			{
            	m_bookIsFinished = false;
			}

			// Mirrored from the footer on every frame.
			m_disablePauseAfterPage = m_footerUI.m_disablePauseAfterPage;

			// The download bar is shown while progress is strictly between 0 and 1 and hidden at
			// 1. It is left as is at 0.
			if( BookContentManager.instance.CurrentAudioDownloadProgress > 0.0f )
			{
				if ( BookContentManager.instance.CurrentAudioDownloadProgress < 1.0f )
				{
					m_footerUI.m_audioSlider.SetDownloadedProgress( BookContentManager.instance.CurrentAudioDownloadProgress );
					m_footerUI.m_audioSlider.SetDownloadedProgressBarVisibility(true);
				}
				else
				{
					m_footerUI.m_audioSlider.SetDownloadedProgressBarVisibility(false);
				}
			}

			m_highlightTimer += Time.deltaTime;

			if( HighlightPlayer != null && m_highlightEnabled && !m_pageFlipAnimator.PageInput.IsDragging() && !m_changingAudio && m_highlightTimer > 0.05f )
			{
				// Each flip shows two pages, so flip n starts at page index 2n.
				int pageFlipIndex = m_pageFlipAnimator.CurrentFlip * 2;
				if(pageFlipIndex < m_bookData.Pages.Length && m_bookData.Pages[pageFlipIndex].BreakPos != null)
				{
					// Highlights stop just short of that page's break, at 0.999 of it. For
					// example, a break at 30 s stops them at 29.97 s, so text on the next spread
					// is not highlighted before the flip.
					float y = m_bookData.Pages[pageFlipIndex].BreakPos.Value * 0.999f;
					if ( currentAudioLengthNormalized < y )
					{
						HighlightPlayer.UpdateHighlights(currentAudioLengthNormalized);
					}
				}
				else
				{
					HighlightPlayer.UpdateHighlights(currentAudioLengthNormalized);	
				}

				m_highlightTimer = 0.0f;
			}
			
			// Page flips and animations advance only while audio actually plays and no clip swap
			// is in progress.
			if ( UnityAudioPlayerController.instance.IsPlaying( m_currentAudioInfo.Id ) && !m_changingAudio )
			{
				if ( PageFlipAnimator != null )
				{
					PageFlipAnimator.UpdateTime(currentAudioLengthNormalized, true);
				}
				if ( AnimationManager != null )
				{
					AnimationManager.UpdateTime(currentAudioLengthNormalized);
				}
			}
		}
		
		private void OnApplicationPause(bool pauseStatus)
		{
			// On returning from the background, playback is paused. A pending speed switch is
			// marked so it won't auto-play.
			if (!pauseStatus)
			{
				if (m_changingAudio)
				{
					m_afterSleep = true;
				}
				Pause(false);
			}
		}

		private bool m_isTicketMachinePopped = false;
		private void FinishBook()
		{
			Debug.Log("finishBook, PageFlipAnimator.PageInput.isDragging()" + PageFlipAnimator.PageInput.IsDragging());
			// Ignores the end event while the user is scrubbing or dragging a page.
			if (m_footerUI.m_audioSlider.m_changingScrubber || PageFlipAnimator.PageInput.IsDragging()) {
				return;
			}

			float totalLength = m_originalAudioTotalTime;
			if (this.m_useSlowerAudio)
			{
				totalLength = m_slowerAudioTotalTime;
			}
			m_footerUI.Pause();
			UnityAudioPlayerController.instance.PauseSound(m_currentAudioInfo.Id);

			// VE-2098. Cap audio time to full.
			float duration = UnityAudioPlayerController.instance.GetTimeDuration(m_currentAudioInfo.Id);
			// Places the clip just before its duration rather than at it.
			UnityAudioPlayerController.instance.SetTimeAsSeconds(m_currentAudioInfo.Id, duration - 0.001f);

			// Stops Update's per-frame work until Play clears the flag.
			m_playbackIsFinished = true;
			m_footerUI.m_audioSlider.gameObject.GetComponent<Slider>().value = 1.0f;
			// The slider shows the total length of whichever clip is active.
			m_footerUI.m_audioSlider.UpdateTime(totalLength);
			m_footerUI.m_audioSlider.CanContinue = true;
			// Fires the book-finished callback only once per Initialize.
			if (!m_isTicketMachinePopped) {
				m_isTicketMachinePopped = true;
				m_bookFinishedCallback();
			}
		}
    
		public void SetBookFinishedCallback( System.Action callback )
		{
			m_bookFinishedCallback = callback;
		}

		public void OnFinishedAudio( string audioID )
		{
			FinishBook();
		}
	}
}
