/*
 * Holds a width and height and compares and hashes by those two values; JSSpkSprite keeps an array
 * of these.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSSpk
    {
        public int width;
        public int height;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(JSSpk))
            {
                return false;
            }
            JSSpk other = (JSSpk)obj;
            return width == other.width && height == other.height;
        }
        public override int GetHashCode()
        {
            // The hash is the XOR of the two ints, so 100 by 50 and 50 by 100 share a hash, and
            // square sizes hash to 0.
            return width.GetHashCode() ^ height.GetHashCode();
        }
    }
}
