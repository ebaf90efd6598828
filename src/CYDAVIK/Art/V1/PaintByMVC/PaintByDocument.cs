/*
 * Drawing document that also carries the current level's info; GetCurrentLevel returns the level
 * property, which stays null until assigned.
 */
using System.Xml.Serialization;

using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByDocument : DrawingDocument
    {
        public PaintByLevelInfo level { get; set; }

        public PaintByLevelInfo GetCurrentLevel()
        {
            return level;
        }
    }
}
