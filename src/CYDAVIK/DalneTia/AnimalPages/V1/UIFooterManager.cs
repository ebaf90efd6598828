/*
 * Restyles this footer to match an AnimalPageFooter. Its own buttons and images are set through
 * serialized private fields, and UpdateFooterUI copies the sprite of each control in the given
 * footer onto the matching control here, one to one. Only sprites change; click listeners and
 * other state stay as they were.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.AnimalPages.V1
{
    public class UIFooterManager : MonoBehaviour
    {
        #region PRIVATE PARAMS
        [SerializeField]
        private Button m_animationButton, m_factsButton, m_soundsButton, m_bookButton, m_gamesButton, m_artActivitiesButton, m_puzzlesButton, m_musicButton,
            m_backArrow, m_forwardArrow;
        [SerializeField]
        private Image m_animalSignBGImage;
        [SerializeField]
        private Image m_footerBGImage;

        #endregion

        #region PUBLIC PARAMS

        #endregion
        /// <summary>
        /// All twelve targets here and all twelve controls on the footer argument must be assigned.
        /// Sprites are read at call time, so later changes to the footer show up only after another
        /// call.
        /// </summary>
        public void UpdateFooterUI(AnimalPageFooter footer)
        {
            m_animationButton.image.sprite = footer.m_animationButton.image.sprite;
            m_factsButton.image.sprite = footer.m_factsButton.image.sprite;
            m_soundsButton.image.sprite = footer.m_soundsButton.image.sprite;
            m_bookButton.image.sprite = footer.m_bookButton.image.sprite;
            m_gamesButton.image.sprite = footer.m_gamesButton.image.sprite;
            m_artActivitiesButton.image.sprite = footer.m_artActivitiesButton.image.sprite;
            m_puzzlesButton.image.sprite = footer.m_puzzlesButton.image.sprite;
            m_musicButton.image.sprite = footer.m_musicButton.image.sprite;
            m_backArrow.image.sprite = footer.m_backArrow.image.sprite;
            m_forwardArrow.image.sprite = footer.m_forwardArrow.image.sprite;
            m_animalSignBGImage.sprite = footer.m_animalSignBGImage.sprite;
            m_footerBGImage.sprite = footer.m_footerBGImage.sprite;
        }


    }
}
