/*
 * Carries the enum of listener kinds, the frame number used by frame events and the name used by
 * timeline events.
 */
namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicAnimationEventParams
    {
        public enum GraphicEventType
        {
            FRAME_EVENT,
            ANIMATION_COMPLETE_EVENT,
            TIME_LINE_EVENT
        }

        public int frameEventValue;
        public string timeLineEventName;
    }
}
