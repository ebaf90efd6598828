/*
 * Holds the footer's buttons and background images as public references, so
 * UIFooterManager.UpdateFooterUI can copy each control's sprite onto its own matching control. The
 * constructor takes one sprite per control and puts it on that control's image, in the same order
 * as the fields are declared.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalPageFooter : MonoBehaviour
{
    #region PRIVATE PARAMS
    #endregion

    #region PUBLIC PARAMS

    /// <summary>
    /// Public so another component can read each button's current image sprite.
    /// </summary>
    public Button m_animationButton, m_factsButton, m_soundsButton, m_bookButton, m_gamesButton, m_artActivitiesButton, m_puzzlesButton, m_musicButton,
        m_backArrow, m_forwardArrow;

    public Image m_animalSignBGImage;
    public Image m_footerBGImage;

    #endregion

    /// <summary>
    /// Every referenced button and image must already be assigned, since each line dereferences one
    /// of them.
    /// </summary>
    public AnimalPageFooter(Sprite animationSprite, Sprite factSprite, Sprite soundsSprite, Sprite bookSprite, Sprite gamesSprite, Sprite artActivitiesSprite, Sprite puzzlesSprite
        , Sprite musicSprite, Sprite backArrowSprite, Sprite forwardArrowSprite, Sprite animalSignSprite, Sprite footerBGSprite)
    {
        m_animationButton.image.sprite = animationSprite;
        m_factsButton.image.sprite = factSprite;
        m_soundsButton.image.sprite = soundsSprite;
        m_bookButton.image.sprite = bookSprite;
        m_gamesButton.image.sprite = gamesSprite;
        m_artActivitiesButton.image.sprite = artActivitiesSprite;
        m_puzzlesButton.image.sprite = puzzlesSprite;
        m_musicButton.image.sprite = musicSprite;
        m_backArrow.image.sprite = backArrowSprite;
        m_forwardArrow.image.sprite = forwardArrowSprite;
        m_animalSignBGImage.sprite = animalSignSprite;
        m_footerBGImage.sprite = footerBGSprite;
    }

}
