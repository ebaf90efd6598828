/*
 * Switches the first Image found on this object or its children between two sprites:
 * SwapSprite(true) shows the play sprite and false shows the pause sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    public class UIPlayPauseButton : MonoBehaviour
    {
        public Sprite m_playSprite;
        public Sprite m_pauseSprite;


        public void SwapSprite (bool p_swap)
        {
            if (p_swap)
                GetComponentInChildren<Image>().sprite = m_playSprite;
            else
                GetComponentInChildren<Image>().sprite = m_pauseSprite;
        }
    }
}
