/*
 * Passed to listener callbacks to say which kind of event fired and, for timeline events, its
 * name.
 */
namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicAnimationEventResponse
    {
        public delegate void EventCallback(GraphicAnimationEventResponse p_eventObject);

        public GraphicAnimationEventParams.GraphicEventType eventType;

        public string timelineEventName;
    }
}
