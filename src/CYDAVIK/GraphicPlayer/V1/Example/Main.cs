/*
 * Drives a demo scene through GraphicManager. Start initializes the manager, loads one animation,
 * renders it into m_renderTexture, and registers a completion listener and a frame-12 listener.
 * The UI handlers then play, pause, jump to a typed frame, pause or resume sounds, stop looping,
 * load a random animation or a whole batch, destroy the current animation, or clear all. Each load
 * replaces the anim field, so later button actions apply only to the most recently loaded
 * animation. Update copies that animation's current frame into the text field while it plays.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using UnityEngine;
using UnityEngine.UI;
namespace CYDAVIK.GraphicPlayer.V1.Example
{
    public class Main : MonoBehaviour
    {
        public InputField m_currentFrameTextfield;
        public RenderTexture m_renderTexture;
        private GraphicAnimation anim;
        /// <summary>
        /// Resource paths used by OnAddNewAnimationClick and OnLoadBatchClick. The random pick's
        /// upper bound of 5 must stay equal to this array's length.
        /// </summary>
        private string[] animations = new string[]
        {
            "TestAnimations/carnivalacts_aff1/carnivalacts_aff1",
            "TestAnimations/tchr_caucasian_classroom3_test/tchr_caucasian_classroom3_test",
            "TestAnimations/bongosbongobeats_affirmations_03/bongosbongobeats_affirmations_03",
            "TestAnimations/spk_test_16frame/spk_test_16frame",
            "TestAnimations/spk_test_16frame_3/spk_test_16frame_3"
        };
        public void Start()
        {
            var test = "TestAnimations/spk_test_16frame_3/spk_test_16frame_3";
            // The manager is initialized before LoadAnimation is called on it.
            GraphicManager.Initialize(8);
            GraphicManager.SetCameraActive(false);
            anim = GraphicManager.LoadAnimation(test, null);
            anim.SetRenderToTexture(this.m_renderTexture, 8);
            // add some animation event
            // animation complet event
            anim.AddEventListener(GraphicAnimationEventParams.GraphicEventType.ANIMATION_COMPLETE_EVENT, new GraphicAnimationEventResponse.EventCallback(finishAnimationCallback), null);
            // frame event
            var frameEvent = new GraphicAnimationEventParams();
            // Only the frame value is set here; the FRAME_EVENT listener below pairs this value
            // with frame12Callback.
            frameEvent.frameEventValue = 12;
            anim.AddEventListener(GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT, new GraphicAnimationEventResponse.EventCallback(frame12Callback), frameEvent);
            // event FROM FLASH anime (event that setup on mouseflash)
            var timeLineEvent = new GraphicAnimationEventParams();
            timeLineEvent.timeLineEventName = "test_event";
        }
        private void frame12Callback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("frame12Callback");
        }
        private void finishAnimationCallback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("AnimCompleted");
        }
        private void eventFromToolCallback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("eventFromToolCallback");
        }
        public void Update()
        {
            if (null != anim && anim.IsPlaying())
            {
                // The field is written only while the animation plays, so it keeps its last value
                // when playback stops and can be edited for OnChangeCurrentFrame.
                m_currentFrameTextfield.text = anim.GetCurrenFrame().ToString();
            }
        }

        /// Play
        public void OnPlayClick()
        {
            anim.Play();
        }
        /// Pause
        public void OnPauseClick()
        {
            anim.Stop();
        }


        public void OnClearAllClick()
        {
            Debug.Log("OnClearAllClick");
            GraphicManager.ClearAll();
        }

        public void OnAddNewAnimationClick()
        {
            Debug.Log("OnAddNewAnimationClick");
            // The int overload of Random.Range excludes its upper bound, so this gives indexes 0
            // to 4.
            string path = this.animations[UnityEngine.Random.Range(0, 5)];
            anim = GraphicManager.LoadAnimation(path, null);
            anim.SetRenderToTexture(this.m_renderTexture, 8);
        }
        public void OnLoadBatchClick()
        {
            Debug.Log("OnLoadBatchClick");
            List<GraphicAnimation> animationsResponse = GraphicManager.LoadBatch(animations, null);
            // Only the first loaded animation becomes the one the buttons control; an empty result
            // list would throw here.
            anim = animationsResponse[0];
            Debug.Log("OnLoadBatchClick, animationsResponse  = " + animationsResponse);
        }

        // textfiels
        public void OnChangeCurrentFrame(string p_currentFrame)
        {
            Debug.Log("OnChangeCurrentFrame, m_currentFrameTextfield.text.ToInt() = " + this.m_currentFrameTextfield.text.ToInt());
            if (null != anim)
            {
                // Reads the text field's text rather than the p_currentFrame argument, and
                // converts it with ToInt.
                anim.GoToAndStop(this.m_currentFrameTextfield.text.ToInt());
            }
        }

        /// /////////////// /// AUDIOS /// ///////////
        public void OnPauseSoundsClick()
        {
            Debug.Log("OnPauseSoundsClick");
            if (null != anim)
            {
                anim.PauseAllSounds();
            }
        }
        public void OnResumeSoundsClick()
        {
            Debug.Log("OnResumeSoundsClick");
            if (null != anim)
            {
                anim.ResumeAllSounds();
            }
        }
        public void OnDestroyLastAnimation()
        {
            if (null != anim)
            {
                GraphicManager.DestroyAnimation(anim);
            }
        }

        /**
         * Do not use complicated animation for loop example "TestAnimations/tchr_caucasian_classroom3_test/tchr_caucasian_classroom3_test"
         */
        public void OnStopLoop()
        {
            if (null != anim)
            {
                anim.SetLoop(false);
            }
        }
    }
}
