/*
 * Records one listener registration: its event type, parameters and callback, tagged with an ID
 * from a shared static counter.
 */
namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicAnimationEvent
    {
        public static int lastID = 0;

        public GraphicAnimationEventParams.GraphicEventType m_eventType;
        public GraphicAnimationEventParams m_params;
        public GraphicAnimationEventResponse.EventCallback m_callback;
        public int ID;

        public GraphicAnimationEvent()
        {
            // Post-increment, so the first event gets 0 and the next 1; RemoveEventListener
            // matches on this ID.
            ID = lastID++;
        }
    }
}
