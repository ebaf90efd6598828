/*
 * Full-screen transition overlay. Its Image takes a given sprite or a centred sprite built from a
 * whole texture, and Show toggles visibility by enabling or disabling the Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Scenes
{
    public class TransitionScreen : MonoBehaviour
    {
        public Image m_overlayImage;

        public void SetOverlay(Texture2D setToTexture)
        {
            Sprite overlaySprite = Sprite.Create(setToTexture, new Rect(0.0f, 0.0f, setToTexture.width, setToTexture.height), new Vector2(0.5f, 0.5f));

            m_overlayImage.sprite = overlaySprite;
        }

        public void SetOverlay(Sprite setToSprite)
        {
            m_overlayImage.sprite = setToSprite;
        }

        public void Show(bool state)
        {
            m_overlayImage.enabled = state;
        }
    }
}
