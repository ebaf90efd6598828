/*
 * Collection of ColorInfo entries that also records which entry id is active; SelectColorIC writes
 * ActiveColorId.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ColorInfoContainer : SerializableContainer<ColorInfo>
    {
        public ColorInfoContainer()
        {
        }

        public int ActiveColorId { get; set; }
    }
}
