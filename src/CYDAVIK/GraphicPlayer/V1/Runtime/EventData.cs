/*
 * Pairs a named timeline event with the frame at which it fires.
 */
namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class EventData
    {
        public int frame;
        public string Event;
    }
}
