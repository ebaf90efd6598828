/*
 * Plain data holder pairing an integer index with one Unity UI button, toggle and background
 * image.
 */
using UnityEngine;
using CYDAVIK.DalneTia.Popups;

namespace CYDAVIK.DalneTia.Popups
{
    internal class LevelSelectionRow
    {
        public int index;
        public UnityEngine.UI.Button confirmationButton;
        public UnityEngine.UI.Toggle toggleButton;
        public UnityEngine.UI.Image backgroundImage;
    }
}
