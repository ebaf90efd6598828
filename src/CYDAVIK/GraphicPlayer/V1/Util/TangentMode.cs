/*
 * Tangent modes: editable, smooth, linear or stepped; Editable is member 0, the default.
 */
namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public enum TangentMode
    {
        Editable,
        Smooth,
        Linear,
        Stepped
    }
}
