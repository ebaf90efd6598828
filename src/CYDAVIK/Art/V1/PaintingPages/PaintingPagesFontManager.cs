/*
 * A scene singleton that exposes a font and a font texture assigned in the inspector. Each getter
 * logs an error and returns null when its asset is unset, and the static instance is cleared when
 * the object is destroyed.
 */
using UnityEngine;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesFontManager : MonoBehaviour
    {
        public static PaintingPagesFontManager instance;

        [SerializeField]
        private Font m_font;

        [SerializeField]
        private Texture2D m_fontTexture;

        private void Awake()
        {
            // The last instance to wake becomes the shared one.
            instance = this;
        }

        public Font GetFont()
        {
            if (m_font != null)
            {
                return m_font;
            }

            Debug.LogError("Font was not set!");
            return null;
        }

        public Texture2D GetFontTexture()
        {
            if(m_fontTexture != null)
            {
                return m_fontTexture;
            }

            Debug.LogError("Font texture was not set!");
            return null;
        }

        private void OnDestroy()
        {
            instance = null;
        }
    }
}
