/*
 * Shows the current fact's text and swaps the play button's sprite between the play and pause
 * looks. Start captures both sprites from the two buttons before any swap happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFactPlayer : MonoBehaviour
{
    #region PRIVATE PARAMS

    [SerializeField]
    private Text m_factText;
    [SerializeField]
    private Button m_playButton, m_pauseButton;
    private Sprite m_pauseSprite, m_playSprite;

    #endregion

    #region PUBLIC PARAMS

    #endregion

    void Start()
    {
        m_pauseSprite = m_pauseButton.image.sprite;
        m_playSprite = m_playButton.image.sprite;
    }

    /// <summary>
    /// The sprite follows FactPlayer.instance.IsPlaying() at call time, so the pause sprite shows
    /// while audio plays.
    /// </summary>
    public void SetPlayPauseButtonSprite(bool isPlaying)
    {
        if (FactPlayer.instance.IsPlaying())
        {
            m_playButton.image.sprite = m_pauseSprite;
        }
        else
        {
            m_playButton.image.sprite = m_playSprite;

        }
    }

    public void SetFactText(string text)
    {
        m_factText.text = text;
    }
}
