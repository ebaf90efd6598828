/*
 * Drives the page-flip shadows by writing scale, position and size onto UI elements assigned in
 * the Inspector, and keeps no flip state of its own. Callers pass the current flip index and
 * progress on every call. The bottom shadows stretch with the page during a forward or backward
 * flip. The outer edge shadows thicken and then thin out over the flip. GoToFinalPosition snaps
 * the bottom shadows to their resting scales once a flip ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class ShadowAnimator : MonoBehaviour
	{
		public Image      m_bottomShadowLeft;
		public Image      m_bottomShadowRight;
		                  
		public RectTransform m_leftShadowSide;
		public RectTransform m_leftShadowDown;
		public RectTransform m_leftShadowCorner;
		                     
		public RectTransform m_rightShadowSide;
		public RectTransform m_rightShadowDown;
		public RectTransform m_rightShadowCorner;

		public GameObject m_innerShadow;
		public GameObject m_leftCoverShadow;
		public GameObject m_rightCoverShadow;



		/// <summary>
		/// Only the x scale changes and y is kept. On flip 1 the left shadow is mirrored by
		/// negating newPageScaleAux, and on any other flip the right shadow takes scaleAux
		/// unchanged.
		/// </summary>
		public void UpdateBottomShadowFowardProgress(int p_currentFlip, float scaleAux, float newPageScaleAux)
		{
			if (p_currentFlip == 1)
			{
				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (-newPageScaleAux, m_bottomShadowLeft.rectTransform.localScale.y);
			}
			else
			{
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (scaleAux, m_bottomShadowRight.rectTransform.localScale.y);
			}
		}



		/// <summary>
		/// Mirror of the forward case: on flip 0 the left shadow takes the negated scaleAux, and on
		/// any other flip the right shadow takes newPageScaleAux.
		/// </summary>
		public void UpdateBottomShadowBackwardProgress(int m_currentFlip, float scaleAux, float newPageScaleAux)
		{
			if (m_currentFlip == 0)
			{
				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (-scaleAux, m_bottomShadowLeft.rectTransform.localScale.y);
			}
			else
			{
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (newPageScaleAux, m_bottomShadowRight.rectTransform.localScale.y);
			}
		}



		private float GetOuterShadowSize(float p_progress)
		{
			// Tent function peaking at mid-flip: progress 0 or 1 gives 0, 0.5 gives 1, and 0.25
			// gives 0.5, which becomes a thickness of 5. Input outside 0..1 yields a negative
			// thickness.
			float progress = (0.5f - Mathf.Abs(p_progress - 0.5f)) * 2.0f;
			float sizeDelta = progress * 10;
			return sizeDelta;
		}

		
		
		public void UpdateLeftPageOuterShadow(float p_progress)
		{
			float sizeDelta = GetOuterShadowSize(p_progress);
            // Fixed page width and book height. The side strip sits half a page width out and
            // spans the book height, the down strip sits at the bottom edge, and the corner square
            // joins them.
            float initW = 380f;
            float bookH = 520f;
			
			m_leftShadowSide.anchoredPosition = new Vector2(initW / 2, 0);
			m_leftShadowSide.sizeDelta = new Vector2(bookH, sizeDelta);

			m_leftShadowDown.anchoredPosition = new Vector2(0, -bookH / 2);
			m_leftShadowDown.sizeDelta = new Vector2(initW, sizeDelta);

			m_leftShadowCorner.anchoredPosition = new Vector2(initW / 2, -bookH / 2);
			m_leftShadowCorner.sizeDelta = new Vector2(sizeDelta, sizeDelta);
		}



		public void UpdateRightPageOuterShadow(float p_progress)
		{
			float sizeDelta = GetOuterShadowSize(p_progress);
            float initW = 380f;
            float bookH = 520f;
			
			// Same layout as the left page with x positions negated, so the shadows sit on the
			// opposite side.
			m_rightShadowSide.anchoredPosition = new Vector2(-initW / 2, 0);
			m_rightShadowSide.sizeDelta = new Vector2(bookH, sizeDelta);

			m_rightShadowDown.anchoredPosition = new Vector2(0, -bookH / 2);
			m_rightShadowDown.sizeDelta = new Vector2(initW, sizeDelta);

			m_rightShadowCorner.anchoredPosition = new Vector2(-initW / 2, -bookH / 2);
			m_rightShadowCorner.sizeDelta = new Vector2(sizeDelta, sizeDelta);
		}



		/// <summary>
		/// First flip (0) collapses the left shadow and shows the right one, the last flip does the
		/// reverse, and any middle flip shows both, with the left one mirrored at -1. If
		/// p_totalFlips is 0, the first branch wins.
		/// </summary>
		public void GoToFinalPosition(int p_currentFlip, int p_totalFlips)
		{
			if (p_currentFlip == 0)
			{
				m_bottomShadowLeft.rectTransform.localScale = new Vector2(0, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale  = new Vector2(1, m_bottomShadowRight.rectTransform.localScale.y);
			}
			else if (p_currentFlip == p_totalFlips)
			{
				m_bottomShadowLeft.rectTransform.localScale  = new Vector2(-1, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale = new Vector2(0, m_bottomShadowRight.rectTransform.localScale.y);
			}
			else
			{
				m_bottomShadowLeft.rectTransform.localScale  = new Vector2(-1, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale = new Vector2( 1, m_bottomShadowRight.rectTransform.localScale.y);
			}
		}
	}
}
