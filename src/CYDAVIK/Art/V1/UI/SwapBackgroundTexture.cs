using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI {
    /// <summary>
    /// It allow to swap background texture but keep positioning and scaling by default state.
    /// How to use in game:
    /// 1) Call "ReplaceBackground(Transform newParent)" when user start game stage
    /// 2) Call "ChangeBackground(Texture2D texture)" to change background (only with image that has same dimension)
    /// </summary>
    public class SwapBackgroundTexture : MonoBehaviour {
        public static SwapBackgroundTexture instance;
        private Canvas m_canvasToDelete;
        private Image m_image;

        private void Awake() {
            instance = this;
            m_image = GetComponent<Image>();
            m_canvasToDelete = transform.parent.GetComponent<Canvas>();
        }

        public void ReplaceBackground(Transform newParent) {
            this.transform.SetParent(newParent, false);
            transform.SetAsFirstSibling();
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            Destroy(m_canvasToDelete.gameObject);
        }

        public void ChangeBackground(Texture2D texture) {
            if (m_image.sprite != null)
            {
                Destroy(m_image.sprite.texture);
                Destroy(m_image.sprite);
            }
            
            m_image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            
            m_image.sprite.name = "background_" + texture.name;
        }
    }
}
