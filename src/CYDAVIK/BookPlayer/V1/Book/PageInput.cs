/*
 * Turns pointer input on the open book into page turns and into triggers for on-page animations.
 * Drags, taps and clicks on the outer zones ask PageFlipAnimator to open a flip with
 * OnPageRightClick or OnPageLeftClick, then settle it with FinishPageChange or CancelPageChange.
 * BeginDrag records the start point and sets m_validDrag, Drag turns horizontal movement into a
 * 0..1 progress, and EndDrag picks a quick swipe, a rollback or a finish. m_changing blocks new
 * turns until the animator's callback clears it. Pointer down and click raycast for BookAnimation
 * objects on layer 6, and Update plays hover animations after a 0.8 s hold.
 */
namespace CYDAVIK.BookPlayer.V1.Book {
	using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.EventSystems;
	using System;
  using System.Collections.Generic;
	
	using CYDAVIK.BookPlayer.V1.Audio;
  using CYDAVIK.BookPlayer.V1.Animation;
  using CYDAVIK.BookPlayerUI.V1.UI;
	
	public class PageInput : MonoBehaviour {
		public GameObject m_PageLeft;
		public GameObject m_PageRight;
		public GameObject m_InputGrabber;
		[SerializeField]
    private GameObject m_PageInputRight;
		[SerializeField]
    private GameObject m_PageInputLeft;
    private Vector2 m_beginDragPosition;
		private float m_progress = 0.0f;
		private bool m_validDrag = false;
		private bool m_changing = false;
		private bool m_dragging = false;
    private bool m_canPlayAnimation = true;

    /// <summary>
    /// The audio player, animator and UI are injected through the setters below; most handlers use
    /// them with no null check, so all three must be set before input arrives.
    /// </summary>
    private BookplayerAudioPlayer m_audioPlayer;
    private PageFlipAnimator m_pageFlipAnimator;
    private UIMainManager m_mainUI;
    private float m_value;
    private float m_beginTime;
    private float m_endTime;
    private float m_timePressed;
    private bool m_pressed;
		private List<BookAnimation> m_playList = new List<BookAnimation>();
		private bool playingOnPointerDown;

		public bool Changing{
			get{return m_changing;} 
			set{m_changing = value;}
		}

    public void SetAudioPlayer(BookplayerAudioPlayer p_audioPlayer) {
      m_audioPlayer = p_audioPlayer;
    }
    
    public void SetUI(UIMainManager p_ui) {
      m_mainUI = p_ui;
    }

    public void SetPageFlipAnimator(PageFlipAnimator p_pageFlipAnimator) {
      m_pageFlipAnimator = p_pageFlipAnimator;
    }

		/// <summary>
		/// Gives both input zones the same 1000x520 size and puts each at its anchor, replacing
		/// whatever layout the scene gave them.
		/// </summary>
		public void SetLowEnd() {
			RectTransform rektInputLeft = m_PageInputLeft.transform as RectTransform;
			RectTransform rektInputRight = m_PageInputRight.transform as RectTransform;
			
			rektInputLeft.sizeDelta = new Vector2(1000, 520);
			rektInputRight.sizeDelta = new Vector2(1000, 520);
			
			rektInputLeft.anchoredPosition = Vector2.zero;
			rektInputRight.anchoredPosition = Vector2.zero;
		}

    /// <summary>
    /// Starts a drag turn. Positive local x opens a forward flip on the right page, anything else a
    /// backward flip on the left. m_validDrag is set only when the animator accepts the flip, and
    /// Drag and EndDrag ignore the gesture without it.
    /// </summary>
    public void BeginDrag(BaseEventData bed) {
      if(!BookPlayer.PageFlipEnabled) {
        return;
      }
      
      // The page container's mask and image are switched on before any early return, so they are
      // on even for drags that end up rejected.
      m_pageFlipAnimator.m_pageContainer.GetComponent<Mask>().enabled = true;
      m_pageFlipAnimator.m_pageContainer.GetComponent<Image>().enabled = true;
      
      // Read again in EndDrag, where a press shorter than 0.05 s counts as a quick swipe.
      m_beginTime = Time.timeSinceLevelLoad;
      
      PointerEventData ped = bed as PointerEventData;
      // Set before the pointer check, so IsDragging reports true even for pointers this handler
      // then ignores.
      m_dragging = true;
      // Only handle left mouse button.
      if(ped.pointerId > 0) {
        return;
      }

      if(m_pageFlipAnimator.m_isFlipping){
        m_validDrag = false;
        return;
      }

      // Convert the beginDragPosition to be in the local space of the page.
      RectTransform rekt = m_InputGrabber.GetComponent<RectTransform>();
      Vector2 dragPosition;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(rekt, ped.position, ped.pressEventCamera, out dragPosition);
      m_beginDragPosition = dragPosition;

      m_validDrag = false;

      // The footer buttons stay disabled until EndDrag turns them back on. The slider value is
      // read here for the download check below.
      if(!m_changing && m_audioPlayer != null) {
				m_mainUI.m_footer.SetButtonsEnable(false);
				m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider> ().value;
        m_audioPlayer.Pause(false);
        
        // Activating the valid flag if the drag event began within correct ranges.
        if(m_beginDragPosition.x > 0.0f) {
					// Forward turns need the playback position to sit at least 0.1 behind the
					// downloaded progress, or the download to be complete. Example: downloaded
					// 0.7, slider 0.5 gives 0.5 <= 0.6, so the turn is allowed; slider 0.65 is
					// refused.
					if((m_audioPlayer != null && m_audioPlayer.CurrentAudioInfo != null &&
						m_value <= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f) || 
						(m_audioPlayer.CurrentAudioInfo != null &&
						 m_audioPlayer.CurrentAudioInfo.DownloadedProgress >= 1f)) {

						if (m_pageFlipAnimator.OnPageRightClick () == true) {
							m_validDrag = true;
							// Blocks click animations until EnablePlayAnimation runs after the
							// drag ends.
							m_canPlayAnimation = false;
						}
					}
					else{
            // A refused forward drag resumes the audio, and m_validDrag stays false.
            m_audioPlayer.Play();
          }
				}
				else {
					if (m_pageFlipAnimator.OnPageLeftClick () == true) {
          m_validDrag = true;
          m_canPlayAnimation = false;
        }
      }
    }
		}

    public void Drag(BaseEventData bed) {
      if(!BookPlayer.PageFlipEnabled) {
        return;
      }
      
      PointerEventData ped = bed as PointerEventData;

      // Don't process event if the drag event failed, or if we have the incorrect mouse button data.
      if(!m_validDrag || ped.pointerId > 0 || m_pageFlipAnimator.m_isFlipping) {
        return;
      }

      // Convert the beginDragPosition to be in the local space of the page.
      RectTransform rekt = m_InputGrabber.GetComponent<RectTransform>();
      Vector2 dragPosition;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(rekt, ped.position, ped.pressEventCamera, out dragPosition);

      // Calculate the progress based on the X-position delta.
      m_progress = (dragPosition - m_beginDragPosition).x / (rekt.sizeDelta.x);
      if(m_beginDragPosition.x > 0.0f)
        m_progress = m_progress * -1;
      m_progress = m_progress * 2;
      m_progress = Mathf.Clamp01(m_progress);
      m_pageFlipAnimator.UpdateProgress(m_progress);
    }

    // Called after Drag, i.e. mouse up event.
    public void EndDrag() {
      if(!BookPlayer.PageFlipEnabled) {
        return;
      }
      
      // pointerId 1 fails the pointer check in the overload, so the call only re-enables the
      // footer, clears m_dragging and stamps the end time.
      PointerEventData ped = new PointerEventData(null);
      ped.pointerId = 1;

      EndDrag(ped);
    }

    /// <summary>
    /// Handles a tap that was not a drag. A tap on the right half while CurrentFlip is 0, or left
    /// of x 25 at the last spread, runs a whole turn at once.
    /// </summary>
    public void OnTap(BaseEventData bed) {
      // Passed to FinishPageChange as the starting progress; it is 1 when page-flip dragging is
      // disabled.
      float finishTime = 0.0f;
      
      if(!BookPlayer.PageFlipEnabled) {
        finishTime = 1.0f;
      }
      
      PointerEventData ped = bed as PointerEventData;

      // Convert the beginDragPosition to be in the local space of the page.
      RectTransform rekt = m_InputGrabber.GetComponent<RectTransform>();
      Vector2 dragPosition;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(rekt, ped.position, ped.pressEventCamera, out dragPosition);
      
      if(!m_validDrag && !ped.dragging && !m_changing) {
        m_beginDragPosition = dragPosition;
        
				if(m_beginDragPosition.x > 0.0f && m_pageFlipAnimator.CurrentFlip == 0) {
					m_mainUI.m_footer.SetButtonsEnable(false);
					m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider> ().value;
          m_audioPlayer.Pause(false);
					if((m_audioPlayer != null && m_audioPlayer.CurrentAudioInfo != null &&
						m_value <= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f) 
						|| (m_audioPlayer.CurrentAudioInfo != null &&
						m_audioPlayer.CurrentAudioInfo.DownloadedProgress >= 1f)){

						if(m_pageFlipAnimator.OnPageRightClick() == true)
            {
							Debug.Log ("OnTap (OnPageRightClick)");
							m_canPlayAnimation = false;
							m_changing = true;
							m_pageFlipAnimator.FinishPageChange(finishTime, () => {
								m_changing = false;
								m_mainUI.m_footer.SetButtonsEnable(true);
							});
						}

					}
					
				}
				else if(m_pageFlipAnimator.CurrentFlip == m_pageFlipAnimator.m_bookData.Pages.Length/2 && m_beginDragPosition.x < 25.0f) {

					m_mainUI.m_footer.SetButtonsEnable(false);
					m_beginDragPosition = dragPosition;
					m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider> ().value;
          m_audioPlayer.Pause(false);
					if(m_pageFlipAnimator.OnPageLeftClick() == true){
						Debug.Log ("OnTap (OnPageLeftClick)");
						m_canPlayAnimation = false;
						m_changing = true;
						m_pageFlipAnimator.FinishPageChange(finishTime, () => {
              m_changing = false;
							m_mainUI.m_footer.SetButtonsEnable(true);
							});

					}
				}
      }
    }

    /// <summary>
    /// When Unity passes true, drag state is cleared and EndDrag() runs.
    /// </summary>
    void OnApplicationFocus(bool p_inBackground) {
      // On Android we need to properly hide the left and right drag zones when the app goes
      // to the home screen using the Android back button, otherwise they will sometimes stay
      // visible after you've reopened the app.
      if(p_inBackground) {
        m_dragging = false;
        m_validDrag = false;
        EndDrag();
      }
    }

    // Called after Drag, i.e. mouse up event.
    public void EndDrag(BaseEventData bed) {
      PointerEventData ped = bed as PointerEventData;
      m_mainUI.m_footer.SetButtonsEnable(true);
      
      m_dragging = false;
      m_endTime = Time.timeSinceLevelLoad;
      
      // Don't process event if the drag event failed, or if we have the incorrect mouse button data.
      if(!m_validDrag || ped.pointerId > 0 || m_pageFlipAnimator.m_isFlipping) {
        return;
      }

      // Stays true until the animator's callback runs. EnablePlayAnimation is invoked by name 0.1
      // s later to allow click animations again.
      m_changing = true;
      Invoke("EnablePlayAnimation", 0.1f);
      // Convert the beginDragPosition to be in the local space of the page.
      RectTransform rekt = m_InputGrabber.GetComponent<RectTransform>();
      Vector2 dragPosition;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(rekt, ped.position, ped.pressEventCamera, out dragPosition);

      // A release within 0.05 s, outside a cover flip, becomes a quick swipe. Its direction comes
      // only from whether the pointer ended left or right of where it started.
      if(m_endTime - m_beginTime < 0.05f && !m_pageFlipAnimator.m_isCoverFlip) {
        m_progress = (dragPosition - m_beginDragPosition).x / (rekt.sizeDelta.x);
        if(m_beginDragPosition.x > dragPosition.x) {
          // Quick drag move, swap page.
          HandleQuickSwipe(true);
        } else {
          // Quick drag move, swap page.
          HandleQuickSwipe(false);
        }
        return;
      }

      // Calculate the progress based on the X-position delta.
      if(!m_pageFlipAnimator.m_isCoverFlip) {
        m_progress = (dragPosition - m_beginDragPosition).x / (rekt.sizeDelta.x);
        if(m_beginDragPosition.x > 0.0f)
          m_progress = m_progress * -1;
        m_progress = m_progress * 2;
        m_progress = Mathf.Clamp01(m_progress);
      }

      // Page has been dragged over enough, we're executing and finishing the flip.
      if(m_progress < 0.3f && !m_pageFlipAnimator.m_isCoverFlip) {
        m_pageFlipAnimator.CancelPageChange(m_progress, () =>{
          m_changing = false;
          m_validDrag = false;
        });
      } else {
        m_pageFlipAnimator.FinishPageChange(m_progress, () =>{
          m_changing = false;
          m_validDrag = false;
        }
		);
      }

			// Stops hover animations still running and resets the press-hold state, so Update does
			// not fire queued animations after a turn.
			foreach(BookAnimation p_animation in m_audioPlayer.AnimationManager.AnimationList){
				if(p_animation.JsonAnimation.playOnHover &&
					p_animation.IsPlaying ()) {
					p_animation.OnStop ();
				}
			}

			m_pressed = false;
			m_timePressed = 0f;
			m_playList.Clear ();
    }

    /// <summary>
    /// Rolls the partial flip back from 0.01, then in the rollback callback reopens a flip on the
    /// same side and finishes it, so a short flick still makes a full turn. m_changing is cleared
    /// only by the innermost callback.
    /// </summary>
    private void HandleQuickSwipe(bool p_isFowardSwipe) {
      m_progress = 0.01f;
      if(p_isFowardSwipe) {
        // Make sure the page gets back to its original pos.
        m_pageFlipAnimator.CancelPageChange(m_progress, () =>{
          m_pageFlipAnimator.OnPageRightClick();
          m_pageFlipAnimator.FinishPageChange(m_progress, () =>{
            m_changing = false;
            m_validDrag = false;
          });
        });
      } else {
        // Make sure the page gets back to its original pos.
        m_pageFlipAnimator.CancelPageChange(m_progress, () =>{
          m_pageFlipAnimator.OnPageLeftClick();
          m_pageFlipAnimator.FinishPageChange(m_progress, () =>{
            m_changing = false;
            m_validDrag = false;
          });
        });
      }
    }

    public bool IsDragging() {
      return m_dragging;
    }

    /// <summary>
    /// Turns back one page at once. It ignores non-primary pointers, a running flip, slider
    /// scrubbing and the case with no current audio.
    /// </summary>
    public void OnOutLeftPointerClick(BaseEventData bed) {
      PointerEventData ped = bed as PointerEventData;
      
      if(ped.pointerId > 0) {
        return;
      }
      
      if(m_pageFlipAnimator.m_isFlipping) {
        return;
      }
      
      if(m_mainUI.m_footer.m_audioSlider.m_changingScrubber) {
				return;
			}

			if(m_audioPlayer.CurrentAudioInfo == null){
				
				return;
			}

      // FinishPageChange starts from progress 0 and takes an extra true argument that the drag
      // paths do not pass.
      if(!m_changing && m_pageFlipAnimator.OnPageLeftClick() == true) {
        m_changing = true;
        m_pageFlipAnimator.FinishPageChange(0.0f, () => {
          m_changing = false;
         }, true);
      }
    }

    /// <summary>
    /// Turns forward one page at once, with the same guards as the left zone plus the download
    /// check.
    /// </summary>
    public void OnOutRightPointerClick(BaseEventData bed) {
      PointerEventData ped = bed as PointerEventData;
      
      if(ped.pointerId > 0) {
        return;
      }
      
      if(m_pageFlipAnimator.m_isFlipping) {
        return;
      }
      
      if(m_mainUI.m_footer.m_audioSlider.m_changingScrubber) {
				return;
			}

			if(m_audioPlayer.CurrentAudioInfo == null){

				return;
			}

			m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider> ().value;
			// Refuses the turn while the slider is within 0.1 of an unfinished download. Example:
			// downloaded 0.5, slider 0.45 gives 0.45 >= 0.4, so nothing happens.
			if(m_audioPlayer.CurrentAudioInfo != null &&
				m_value >= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f &&
				m_audioPlayer.CurrentAudioInfo.DownloadedProgress < 1f){

				return;
			}

      if(!m_changing && m_pageFlipAnimator.OnPageRightClick() == true) {
        m_changing = true;
        m_pageFlipAnimator.FinishPageChange(0.0f, () => {
          m_changing = false;
         }, true);
      }
    }

    
    private void EnablePlayAnimation() {
      m_canPlayAnimation = true;
    }

    /// <summary>
    /// Cancels any pending press-hold. If the book has animations and audio is silent, it stops
    /// hover animations that are playing under the pointer and plays click animations.
    /// </summary>
    public void OnAnimationClicked(BaseEventData bed) {
      PointerEventData ped = bed as PointerEventData;
      
			m_pressed = false;
			m_timePressed = 0f;
			m_playList.Clear ();

			if(m_audioPlayer.AnimationManager.AnimationList.Count > 0 && !m_audioPlayer.isPlaying){



        List<RaycastResult> raycastList = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, raycastList);

        for (int i = 0; i < raycastList.Count; i++)
        {

          RaycastResult r = raycastList[i];
          BookAnimation p_animation = r.gameObject.GetComponent<BookAnimation>();

          if (raycastList[i].gameObject.layer == 6 && p_animation != null)
          {

            if (p_animation.JsonAnimation.playOnHover && p_animation.IsPlaying())
            {
              p_animation.OnStop();
            }
            else if (p_animation.JsonAnimation.playOnClick)
            {
              // Click animations are allowed after a drag's cooldown, or when progress stayed
              // under 0.01 and audio was not playing at pointer down.
              if (m_canPlayAnimation || (m_progress < 0.01f && !playingOnPointerDown))
              {
                p_animation.OnClick();
              }
            }
          }
        }
      }
    }

		/// <summary>
		/// Starts the press-hold timer and clears the animator's stop flag. While audio is silent
		/// and animations are allowed, it queues the idle hover animations under the pointer.
		/// </summary>
		public void OnPointerDown(BaseEventData bed){
			PointerEventData ped = bed as PointerEventData;
			playingOnPointerDown = m_audioPlayer.isPlaying;

			m_pressed = true;
			m_pageFlipAnimator.m_stopAnims = false;
			if(m_audioPlayer.AnimationManager.AnimationList.Count > 0 && m_canPlayAnimation && !m_audioPlayer.isPlaying)
      {

				// The raycast uses the current mouse position, not the event's own position.
				ped.position = Input.mousePosition;
				
				List<RaycastResult> raycastList = new List<RaycastResult>();
				EventSystem.current.RaycastAll(ped, raycastList);



				for(int i=0; i < raycastList.Count; i++){

					RaycastResult r = raycastList[i];
					BookAnimation p_animation = r.gameObject.GetComponent<BookAnimation>();
					if(raycastList[i].gameObject.layer == 6 && p_animation != null){

						if(p_animation.JsonAnimation.playOnHover &&
							!p_animation.IsPlaying ()){
							m_playList.Add (p_animation);
						}
					}
				}
			}
		}
		/// <summary>
		/// While pressed, time accumulates. A stop request from the animator empties the queue.
		/// After 0.8 s the queued animations play unless audio is changing, and the queue is
		/// cleared, so each plays at most once per press.
		/// </summary>
		private void Update(){

			if(m_pressed){	

        if (m_pageFlipAnimator.m_stopAnims == true)
        {
          m_playList.Clear();
        }

        m_timePressed += Time.deltaTime;
				if(m_timePressed > 0.8f){
					foreach(BookAnimation p_animation in m_playList){
						if (m_audioPlayer.ChangingAudio == false)
						{
							p_animation.OnClick();
						}

          }
					m_playList.Clear ();
				}
			}

		}
	}
}
