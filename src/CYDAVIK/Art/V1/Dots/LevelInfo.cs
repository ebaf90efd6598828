/*
 * Per-level settings keyed by the inherited id. isClickNeeded feeds the controller's auto-drawing
 * state, and isVisibleDotHelper feeds the dot helper circle command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class LevelInfo : SerializableObject
    {
        public LevelInfo()
        {
        }
        public LevelInfo(int id, bool isClickNeeded, bool isVisibleDotHelper)
        {
            this.id = id;
            this.isClickNeeded = isClickNeeded;
            this.isVisibleDotHelper = isVisibleDotHelper;
        }
        public bool isClickNeeded { get; set; }
        public bool isVisibleDotHelper { get; set; }
    }
}
