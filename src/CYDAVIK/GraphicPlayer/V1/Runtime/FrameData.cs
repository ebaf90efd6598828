/*
 * Lists the sprites drawn on one frame; list order sets their depth in GraphicPlayer.Update.
 */
using System.Collections.Generic;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class FrameData
    {
        public List<AnimatedSpriteData> Sprites = new List<AnimatedSpriteData>();
    }
}
