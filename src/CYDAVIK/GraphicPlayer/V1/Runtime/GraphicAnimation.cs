/*
 * Wraps one GraphicPlayer component as the handle GraphicManager returns, forwarding playback,
 * sound, listener and query calls to it. The ID is copied from the player when the wrapper is
 * built, and GraphicManager.DestroyAnimation matches players by it. SetRenderToTexture adds a
 * dedicated camera under the player and moves the player along x by its ID, so animations rendered
 * this way sit apart from each other.
 */
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicAnimation
    {
        GraphicPlayer m_gp;

        public GraphicAnimation(GraphicPlayer p_gp)
        {
            m_gp = p_gp;
            // The player's ID must already be set, as GraphicManager does before building this
            // wrapper.
            m_id = p_gp.ID;
        }

        int m_id;

        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public void SetRenderToTexture(RenderTexture p_renderTexture, int p_layerNumber)
        {
            GraphicCamera cam = GraphicCamera.Create(p_layerNumber);
            cam.transform.SetParent(m_gp.transform);
            cam.GetComponent<Camera>().targetTexture = p_renderTexture;
            (m_gp.transform.position) = new Vector3(m_id * 100, m_gp.transform.position.y,
                m_gp.transform.position.z);
        }

        public void Play()
        {
            m_gp.Play();
        }

        public void Stop()
        {
            m_gp.Stop();
        }

        public bool IsPlaying()
        {
            return m_gp.IsPlaying;
        }

        public int GetCurrenFrame()
        {
            // Yields -1 when no player is held.
            if (m_gp != null)
            {
                return m_gp.GetCurrentFrame();
            }
            else
            {
                return -1;
            }
        }

        public void GoToAndStop(int p_frameNumber)
        {
            m_gp.GoToAndStop(p_frameNumber);
        }
        
        public void ResumeAllSounds()
        {
            m_gp.ResumeAllSounds();
        }

        public void PauseAllSounds()
        {
            m_gp.PauseAllSounds();
        }

        public int GetTotalFrames()
        {
            return m_gp.GetTotalFrames();
        }
        
        public float GetTotalTime()
        {
            return m_gp.GetTotalTime();
        }

        public void DestroyMe()
        {
            // Destroys the player's GameObject; GraphicManager.DestroyAnimation drops it from its
            // list before calling this.
            Object.Destroy(m_gp.gameObject);
        }

        public GraphicAnimationEvent AddEventListener(GraphicAnimationEventParams.GraphicEventType p_eventType,
            GraphicAnimationEventResponse.EventCallback p_callback, GraphicAnimationEventParams p_params = null)
        {
            return m_gp.AddEventListener(p_eventType, p_callback, p_params);
        }

        public void RemoveEventListener(GraphicAnimationEvent p_event)
        {
            m_gp.RemoveEventListener(p_event); 
        }

        public void SetLoop(bool p_useLoop)
        {
            m_gp.SetLoop(p_useLoop);
        }

        public Camera GetCamera()
        {
            // The child is found by the name GraphicCamera.Create gives it and is attached under
            // the player by SetRenderToTexture.
            return m_gp.transform.FindChild("GraphicPlayerCamera").GetComponent<Camera>();
        }
        
        public Vector2 GetSize()
        {
            return new Vector2(m_gp.jsAnimationData.width, m_gp.jsAnimationData.height);
        }
        
        public int GetFrameRate()
        {
            return m_gp.jsAnimationData.frameRate;
        }
    }
}
