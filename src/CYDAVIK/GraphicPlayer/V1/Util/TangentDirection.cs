/*
 * Picks which tangent, left or right, is meant.
 */
namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public enum TangentDirection
    {
        Left,
        Right
    }
}
