/*
 * Holds one palette entry: an integer id and a Unity Color, plus an optional name and audio path,
 * set through overloaded constructors. The id and name are assigned here but declared on the
 * SerializableObject base.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ColorInfo : SerializableObject
    {
        public ColorInfo()
        {
        }

        public ColorInfo(int id, Color color)
        {
            this.id = id;
            this.color = color;
        }

        public ColorInfo(int id, Color color, string name)
        {
            this.id = id;
            this.color = color;
            this.name = name;
        }

        /// <summary>
        /// Each longer overload repeats the assignments of the shorter ones rather than chaining to
        /// them, so an entry built with fewer arguments leaves audioPath null.
        /// </summary>
        public ColorInfo(int id, Color color, string name, string audioPath)
        {
            this.id = id;
            this.color = color;
            this.name = name;
            this.audioPath = audioPath;
        }

        public Color color { get; set; }
        public string audioPath { get; set; }
    }
}
