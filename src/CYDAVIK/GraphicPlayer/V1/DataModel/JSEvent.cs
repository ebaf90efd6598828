/*
 * Pairs a frame number with an event name, as used in the event lists of animations and sprites.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSEvent
    {
        public int frame;
        public string Event;

        public override bool Equals(object obj)
        {
            return true;
        }
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
