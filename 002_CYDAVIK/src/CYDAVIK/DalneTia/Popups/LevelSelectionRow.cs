using UnityEngine;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.DataController;
using CYDAVIK.DalneTia.ContentData;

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
