/*
 * Objects that come out of asset bundles can carry their own copies of fonts. RestoreFonts points
 * every Text under the object back at the app's font of the same name (the given list, or the
 * fonts registered on this component), and uses the fallback font where no name matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Fonts.V1
{
    public class RuntimeFontRestorer : MonoBehaviour
    {
        [SerializeField]
        private List<Font> m_fonts = new List<Font>();

        public static RuntimeFontRestorer instance
        {
            get;
            private set;
        }

        void Awake()
        {
            instance = this;
        }

        public void RestoreFonts(GameObject root, Font fallbackFont, List<Font> fonts)
        {
            if (root == null)
            {
                return;
            }

            List<Font> knownFonts = fonts ?? m_fonts;
            foreach (Text text in root.GetComponentsInChildren<Text>(true))
            {
                Font match = null;
                if (text.font != null && knownFonts != null)
                {
                    match = knownFonts.Find(font => font != null && font.name == text.font.name);
                }

                if (match != null)
                {
                    text.font = match;
                }
                else if (fallbackFont != null)
                {
                    text.font = fallbackFont;
                }
            }
        }
    }
}
