/*
 * Plays one frame-based sprite animation. LoadAnimation reads a JSON text asset from the shared
 * asset bundle, builds AnimationData and creates sound objects under a Sounds child. Each Update
 * advances elapsed time while playing and maps it to a frame, wrapping when looping and clamping
 * otherwise. It fires listeners when the frame changes, starts sounds whose range covers the
 * frame, and draws each sprite of the frame with Graphics.DrawMesh. State is a time in seconds
 * plus the derived frame: GoToAndPlay and SetLoop edit the time directly, and sound cues keep
 * TimeToPlay and Paused flags across calls.
 */
using System.Collections.Generic;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using CYDAVIK.GraphicPlayer.V1.Util;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicPlayer : MonoBehaviour
    {
        /// <summary>
        /// GraphicManager sets this before each load and LoadAnimation reads it; since it is
        /// static, any player's OnDestroy clears it for all players.
        /// </summary>
        public static AssetBundle m_bundlePackage;

        /// <summary>
        /// Shared counter that GraphicManager increments for each load; the first player gets 1001.
        /// </summary>
        public static int lastID = 1000;

        AnimationData m_animationData;
        JSAnimation m_jsAnimationData;
        bool m_playing;
        float m_currentTime;
        /// <summary>
        /// Frame from the previous Update, so listeners are checked once per frame change rather
        /// than on every Update.
        /// </summary>
        int m_oldCurrentFrame;
        int m_currentFrame;
        bool m_allSoundsPaused = false;

        int m_id;
        int m_layerNumber;

        bool m_useLoop = true;

        public JSAnimation jsAnimationData
        {
            get { return m_jsAnimationData; }
        }

        public bool IsPlaying
        {
            get { return m_playing; }
            set { m_playing = value; }
        }

        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        List<GraphicAnimationEvent> m_attachedEvents = new List<GraphicAnimationEvent>();

        //Deserialize asset
        public void LoadAnimation(string p_jsonPath, int p_layerNumber)
        {
	        TextAsset textAsset = m_bundlePackage.LoadAsset<TextAsset>(System.IO.Path.GetFileNameWithoutExtension(p_jsonPath));
	        
	        JObject jsonObject = JObject.Parse(textAsset.text);

	        //Save some constantes
	        string animationFolder = System.IO.Path.GetDirectoryName(p_jsonPath);
            
            // The animation description sits under the json key of the parsed object.
            m_jsAnimationData = jsonObject["json"].ToObject<JSAnimation>();
            m_animationData = new AnimationData(m_jsAnimationData, animationFolder);
            m_playing = false;
            m_currentTime = 0;
            m_layerNumber = p_layerNumber;

            // Reuses an existing Sounds child if present, so all sound objects share one parent.
            Transform soundTR = transform.FindChild("Sounds");
            if (soundTR == null)
            {
                soundTR = (new GameObject()).transform;
                soundTR.gameObject.name = "Sounds";
                soundTR.parent = this.transform;
            }

            foreach (var ad in m_animationData.AllSounds)
            {
                // Each cue gets its audio object now; the clip preload completes later through
                // AudioUtil's callback.
                AudioUtil.Instance.CreateAudioObject(ad, System.IO.Path.GetDirectoryName(p_jsonPath), soundTR);
            }
        }

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
            // Pauses each source that is sounding and marks its cue Paused.
            PauseSounds();
            foreach (var ad in m_animationData.AllSounds)
            {
                if (!ad.Source.IsPlaying && ad.TimeToPlay && !ad.Paused && !m_playing)
                {
                    ad.TimeToPlay = false;
                }
            }
        }

        public void GoToAndPlay(int p_frameNumber)
        {
            // Converts the frame to seconds; e.g. frame 30 at 24 fps gives 1.25 s, and Update
            // derives the frame again from this time.
            m_currentTime = p_frameNumber*(1f/m_jsAnimationData.frameRate);
            m_currentFrame = p_frameNumber;
            m_playing = true;
        }

        public void GoToAndStop(int p_frameNumber)
        {
            // Seeks, then stops: the time stays on the frame and sounds are paused, and Update
            // still draws that frame because drawing doesn't depend on m_playing.
            GoToAndPlay(p_frameNumber);
            Stop();
        }

        public int GetCurrentFrame()
        {
            return m_currentFrame;
        }

        public int GetTotalFrames()
        {
            return jsAnimationData.totalFrames;
        }
        
        public void ResumeAllSounds()
        {
            m_allSoundsPaused = false;
            // Clears the flag first because PlaySounds returns early while it is set, then starts
            // cues that cover the current frame.
            PlaySounds(m_currentFrame);
        }

        public void PauseAllSounds()
        {
            m_allSoundsPaused = true;
            PauseSounds();
        }

        public float GetTotalTime()
        {
            // E.g. 120 frames at 24 fps gives 5 s; the float cast avoids integer division.
            return jsAnimationData.totalFrames/((float)jsAnimationData.frameRate);
        }

        public GraphicAnimationEvent AddEventListener(GraphicAnimationEventParams.GraphicEventType p_eventType,
            GraphicAnimationEventResponse.EventCallback p_callback, GraphicAnimationEventParams p_params)
        {
            // RemoveEventListener later matches on the ID the constructor assigns.
            GraphicAnimationEvent ev = new GraphicAnimationEvent();
            ev.m_eventType = p_eventType;
            ev.m_params = p_params;
            ev.m_callback = p_callback;
            m_attachedEvents.Add(ev);
            return ev;
        }

        public void RemoveEventListener(GraphicAnimationEvent p_event)
        {
            // Removes only the first listener with the same ID; an unknown event leaves the list
            // unchanged.
            for (int i = 0; i < m_attachedEvents.Count; i++)
            {
                if (m_attachedEvents[i].ID == p_event.ID)
                {
                    m_attachedEvents.RemoveAt(i);
                    break;
                }
            }
        }

        public void SetLoop(bool p_useLoop)
        {
            m_useLoop = p_useLoop;
            // Wraps the time into one cycle of the animation; e.g. 50 frames at 25 fps is 2 s
            // long, so 5.5 s becomes 1.5 s.
            m_currentTime = m_currentTime % (m_animationData.FrameNumber*1f/m_jsAnimationData.frameRate);
        }

        //Update
        void Update()
        {
            //Check if the data is corrent 
            if (m_animationData == null || m_jsAnimationData == null)
                return;

            //Update time if is playing
            if (m_playing)
                m_currentTime += Time.deltaTime;

            //Obtain the frame
            bool endAnimation = false;
            if (m_useLoop)
            {
                // Looping example: 3.5 s at 24 fps is frame 84, and with 40 frames the result is
                // 84 % 40 = 4.
                m_currentFrame = (int) (m_currentTime*m_jsAnimationData.frameRate)%m_animationData.FrameNumber;
            }
            else
            {
                // Without looping the frame holds at the last one; reaching it sets endAnimation
                // so that Stop runs after drawing.
                m_currentFrame =
                    Mathf.Min((int) (m_currentTime*m_jsAnimationData.frameRate), m_animationData.FrameNumber - 1);
                if (m_currentFrame == m_animationData.FrameNumber - 1)
                    endAnimation = true;
            }

            // Listeners are checked only when the frame changed since the previous Update, so a
            // stopped player doesn't fire them again.
            if (m_oldCurrentFrame != m_currentFrame)
                VerifyEvents();
            m_oldCurrentFrame = m_currentFrame;
            //Play sounds if is playing
            if (m_playing)
                PlaySounds(m_currentFrame);
            FrameData data = m_animationData.GetFrameById(m_currentFrame);
            for (int i = 0; i < data.Sprites.Count; i++)
            {
                AnimatedSpriteData sprite = data.Sprites[i];
                // Each later sprite in the list gets a slightly smaller z entry in its matrix (1,
                // 0.9999, 0.9998, and so on) to order overlapping sprites.
                sprite.TRSMatrix.m23 = 1 - i*0.0001f;
                // Each sprite's Opacity must hold an entry for every frame it is drawn on, because
                // the dictionary indexer throws on a missing key.
                sprite.Material.color = new Color(1, 1, 1, sprite.SpriteData.Opacity[m_currentFrame]);
                // The player's own transform is applied over the sprite matrix, so moving the
                // GameObject moves the whole animation.
                Matrix4x4 mTrans = Matrix4x4.TRS(this.transform.position, this.transform.rotation,
                    this.transform.localScale);
                // Drawn on the player's layer, so only a camera that culls that layer renders it.
                Graphics.DrawMesh(sprite.Mesh, mTrans*sprite.TRSMatrix, sprite.Material, m_layerNumber);
            }
            if (endAnimation)
            {
                Stop();
                if (m_useLoop)
                {
                    m_currentTime = 0;
                }
            }
        }

        void VerifyEvents()
        {
            // Iterates a copy, so callbacks can add or remove listeners without disturbing the
            // loop.
            List<GraphicAnimationEvent> events = new List<GraphicAnimationEvent>(m_attachedEvents);
            for (int i = 0; i < events.Count; i++)
            {
                GraphicAnimationEvent ev = events[i];
                switch (ev.m_eventType)
                {
                    case GraphicAnimationEventParams.GraphicEventType.ANIMATION_COMPLETE_EVENT:
                        // Fires whenever the frame becomes the last one; with looping this can
                        // recur every cycle.
                        if (m_currentFrame == m_animationData.FrameNumber - 1)
                        {
                            GraphicAnimationEventResponse response = new GraphicAnimationEventResponse();
                            response.eventType = GraphicAnimationEventParams.GraphicEventType.ANIMATION_COMPLETE_EVENT;
                            ev.m_callback(response);
                        }
                        break;
                    case GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT:
                        // Needs m_params with frameEventValue; it fires only when Update lands
                        // exactly on that frame, so a frame skipped by a long time step fires
                        // nothing.
                        if (m_currentFrame == ev.m_params.frameEventValue)
                        {
                            GraphicAnimationEventResponse response = new GraphicAnimationEventResponse();
                            response.eventType = GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT;
                            ev.m_callback(response);
                        }
                        break;
                    case GraphicAnimationEventParams.GraphicEventType.TIME_LINE_EVENT:
                        // Scans every timeline event and calls back once for each entry whose
                        // frame and name both match.
                        for (int j = 0; j < m_animationData.AllEvents.Length; j++)
                        {
                            if (m_currentFrame == m_animationData.AllEvents[j].frame &&
                                m_animationData.AllEvents[j].Event == ev.m_params.timeLineEventName)
                            {
                                GraphicAnimationEventResponse response = new GraphicAnimationEventResponse();
                                response.eventType = GraphicAnimationEventParams.GraphicEventType.TIME_LINE_EVENT;
                                response.timelineEventName = ev.m_params.timeLineEventName;
                                ev.m_callback(response);
                            }
                        }
                        break;
                }
            }
        }

        void PlaySounds(int p_frameId)
        {
            // While PauseAllSounds is in effect, no cue starts, even during playback.
            if (m_allSoundsPaused)
            {
                return;
            }

            foreach (var ad in m_animationData.AllSounds)
            {
                // Ranges are inclusive; e.g. StartFrame 10 and EndFrame 20 cover frame 20.
                if (p_frameId >= ad.StartFrame && p_frameId <= ad.EndFrame)
                {
                    // Only a source that isn't sounding is started and seeked into the clip; e.g.
                    // frame 34 with StartFrame 10 at 24 fps seeks 1 s in.
                    if (!ad.Source.IsPlaying)
                    {
                        ad.TimeToPlay = true;
                        ad.Source.Play();
                        ad.Source.Time = (p_frameId - ad.StartFrame)/(float) m_jsAnimationData.frameRate;
                        Debug.Log("PLay = " + ad.Source.gameObject.name);
                    }
                }
                else
                {
                    // Outside its range a cue is flagged not due, but a source that is sounding
                    // isn't stopped here.
                    ad.TimeToPlay = false;
                }
            }
        }

        void PauseSounds()
        {
            foreach (var ad in m_animationData.AllSounds)
            {
                // Only sounding sources are paused and flagged, and PlaySounds never clears the
                // Paused flag.
                if (ad.Source.IsPlaying)
                {
                    ad.Source.Pause();
                    ad.Paused = true;
                }
            }
        }

        private void OnDestroy()
        {
            // Clears the shared bundle, so the next LoadAnimation relies on GraphicManager setting
            // it again.
            m_bundlePackage = null;
        }
    }
}
