/*
 * Extends the drawing document with Dot-To-Dot state: the dots, which dot comes next, the base
 * layer id, the active level settings and the dot shape.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// This class contains Dot-To-Dot level data.
    /// </summary>
    public class DotToDotDocument : DrawingDocument
    {
        public enum DotShapes
        {
            DOT,
            STAR
        }
        public DotToDotDocument()
        {
        }

        public DotInfoContainer dots { get; set; }
        public int currentDotIndex { get; set; }
        public int baseLayerID { get; set; }
        public LevelInfo levelInfo { get; set; }
        public DotShapes dotShapes { get; set; }

        public void ResetCurrentDotIndex()
        {
            // Restarts the sequence from the dots container's minimum id.
            currentDotIndex = dots.GetMinId();
        }
    }
}
