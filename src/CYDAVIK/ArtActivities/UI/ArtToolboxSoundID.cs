/*
 * String keys for toolbox voiceovers, covering handedness, colouring modes, actions, drawing tools
 * and colour names.
 */
using System;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Only const members are declared, and consts are never serialized, so serializing an instance
    /// stores no data.
    /// </summary>
    [Serializable]
    public class ArtToolboxSoundID
    {
        public const string LEFTHANDED = "lefthanded";
        public const string RIGHTHANDED = "righthanded";
        public const string FREECOLORING = "freecoloring";
        public const string WITHINTHELINES = "colorwithinthelines";
        /// <summary>
        /// The constant name and its key differ: WITHINTHELINES maps to "colorwithinthelines".
        /// </summary>
        public const string COLORFILL = "colorfill";
        public const string BLACKANDWHITE = "blackandwhite";
        public const string ALLCOLORS = "allcolors";
        public const string CLEAR = "clear";
        public const string UNDO = "undo";
        public const string DONE = "done";
        public const string BRUSH = "brush";
        public const string CRAYON = "crayon";
        /// <summary>
        /// Referenced as EREASER, while the key itself is "eraser".
        /// </summary>
        public const string EREASER = "eraser";
        public const string FELTTIP = "felttip";
        public const string MARKER = "marker";
        public const string PENCIL = "pencil";
        public const string RED = "red";
        public const string ORANGE = "orange";
        public const string YELLOW = "yellow";
        public const string GREEN = "green";
        public const string BLUE = "blue";
        public const string PURPLE = "purple";
        public const string BROWN = "brown";
        public const string BEIGE = "beige";

    }
}
