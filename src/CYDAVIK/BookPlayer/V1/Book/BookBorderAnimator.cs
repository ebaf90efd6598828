/*
 * Sizes, positions and toggles the book's six border pieces through their RectTransforms: the left
 * and right side borders, the two bottom strips and the two corners. Start shows only the right
 * side border. Width and height setters change one sizeDelta axis and keep the other. The
 * bottom-height methods also place the matching corner under its strip and size it to reach the
 * page's bottom edge. Every setter fetches RectTransform again, so each border object needs one.
 */
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class BookBorderAnimator : MonoBehaviour
	{
		/// <summary>
		/// Border objects set from outside; no method checks them for null, so an unassigned one
		/// throws when its setter runs.
		/// </summary>
		public GameObject m_borderLeft;
		public GameObject m_borderRight;
		public GameObject m_borderBottomLeft;
		public GameObject m_borderBottomRight;
		public GameObject m_borderCornerLeft;
		public GameObject m_borderCornerRight;
		
		
		// Use this for initialization
		void Start ()
		{
			// Right border starts visible and left hidden until SetLeftVisible changes it.
			m_borderRight.SetActive (true);
			m_borderLeft.SetActive (false);
		}

		/// <summary>
		/// Strip and corner are toggled together, so a left corner never shows without its strip.
		/// </summary>
		public void SetBottomLeftVisible (bool p_visibility)
		{
			m_borderBottomLeft.SetActive (p_visibility);
			m_borderCornerLeft.SetActive (p_visibility);
		}

		public void SetBottomLeftWidth (float p_width)
		{
			m_borderBottomLeft.GetComponent<RectTransform> ().sizeDelta = new Vector2 (p_width, m_borderBottomLeft.GetComponent<RectTransform> ().sizeDelta.y);
		}

		public void SetBottomLeftWidthFromRight (float p_originalX, float p_originalSize, float p_percentage)
		{
			// Example: originalSize 200 and percentage 0.25 give width 50 and newX = originalX -
			// 150, so the anchored x moves by exactly the width removed.
			float newSize = p_originalSize * p_percentage;
			m_borderBottomLeft.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newSize, m_borderBottomLeft.GetComponent<RectTransform> ().sizeDelta.y);

			float newX = p_originalX - (p_originalSize - newSize);
			m_borderBottomLeft.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (newX, m_borderBottomLeft.GetComponent<RectTransform> ().anchoredPosition.y);
		}
		
		public void SetBottomRightWidthFromLeft (float p_originalX, float p_originalSize, float p_percentage)
		{
			// Same formula as SetBottomLeftWidthFromRight, applied to the right strip: percentage
			// 1 restores originalX and originalSize, while percentage 0 gives width 0 at originalX
			// - originalSize.
			float newSize = p_originalSize * p_percentage;
			m_borderBottomRight.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newSize, m_borderBottomRight.GetComponent<RectTransform> ().sizeDelta.y);
			
			float newX = p_originalX - (p_originalSize - newSize);
			m_borderBottomRight.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (newX, m_borderBottomRight.GetComponent<RectTransform> ().anchoredPosition.y);
		}

		public void SetBottomLeftHeight (float p_height, GameObject p_page, float cornerHeight = -1)
		{
			RectTransform borderRect = m_borderBottomLeft.GetComponent<RectTransform> ();
			borderRect.sizeDelta = new Vector2 (borderRect.sizeDelta.x, p_height);

			RectTransform cornerRect = m_borderCornerLeft.GetComponent<RectTransform>();
			// Corner y becomes the strip's anchored y minus its height, so this must follow the
			// sizeDelta change above or it uses the old height.
			cornerRect.anchoredPosition = new Vector2(cornerRect.anchoredPosition.x, borderRect.anchoredPosition.y - borderRect.sizeDelta.y);


			// HACK: SetParent es lento, pero la manera de calcular la posición de la página es horrible. Debido a que el border y la página
			// que lo contiene tienen distinto pivot
			Transform parent = p_page.transform.parent;
			// Parent and sibling index are saved so the page goes back exactly where it was,
			// keeping its draw order among siblings.
			int siblingIndex = p_page.transform.GetSiblingIndex();

			// With worldPositionStays true the page stays put on screen while its anchoredPosition
			// is re-expressed in the corner's parent space, making it comparable with cornerRect.
			p_page.transform.SetParent(m_borderCornerLeft.transform.parent, true);

			Vector2 pagePos = p_page.GetComponent<RectTransform>().anchoredPosition;
			// Treats the page's anchored y as its centre and subtracts half of the 520 height, so
			// a centre at 100 gives a bottom of -160.
			float pagebottom = pagePos.y - BookConstants.PAGE_SIZE_HEIGHT/2;
			p_page.transform.SetParent(parent, true);
			p_page.transform.SetSiblingIndex(siblingIndex);

			float hackCornerHeight;
			// A non-negative cornerHeight overrides the measurement. The default -1 measures from
			// the corner's new y to the page bottom instead: pagebottom -100 and corner y -160
			// give a height of 60.
			if (cornerHeight >= 0)
				hackCornerHeight = cornerHeight;
			else
				hackCornerHeight = pagebottom - cornerRect.anchoredPosition.y;

			cornerRect.sizeDelta = new Vector2(cornerRect.sizeDelta.x, hackCornerHeight);
		}

		public void SetBottomRightVisible (bool p_visibility)
		{
			m_borderBottomRight.SetActive (p_visibility);
			m_borderCornerRight.SetActive (p_visibility);
		}

		public void SetBottomRightWidth (float p_width)
		{
			m_borderBottomRight.GetComponent<RectTransform> ().sizeDelta = new Vector2 (p_width, m_borderBottomRight.GetComponent<RectTransform> ().sizeDelta.y);
		}

		/// <summary>
		/// Mirror of SetBottomLeftHeight for the right strip and corner, with the same temporary
		/// reparenting of p_page.
		/// </summary>
		public void SetBottomRightHeight (float p_height, GameObject p_page, float cornerHeight = -1)
		{
			RectTransform borderRect = m_borderBottomRight.GetComponent<RectTransform> ();
			borderRect.sizeDelta = new Vector2 (borderRect.sizeDelta.x, p_height);

			RectTransform cornerRect = m_borderCornerRight.GetComponent<RectTransform>();
			cornerRect.anchoredPosition = new Vector2(cornerRect.anchoredPosition.x, borderRect.anchoredPosition.y - borderRect.sizeDelta.y);


			// HACK: SetParent es lento, pero la manera de calcular la posición de la página es horrible. Debido a que el border y la página
			// que lo contiene tienen distinto pivot
			Transform parent = p_page.transform.parent;
			int siblingIndex = p_page.transform.GetSiblingIndex();

			p_page.transform.SetParent(m_borderCornerRight.transform.parent, true);
			
			Vector2 pagePos = p_page.GetComponent<RectTransform>().anchoredPosition;
			float pagebottom = pagePos.y - BookConstants.PAGE_SIZE_HEIGHT/2;
			p_page.transform.SetParent(parent, true);
			p_page.transform.SetSiblingIndex(siblingIndex);
			
			float hackCornerHeight;
			if (cornerHeight >= 0)
				hackCornerHeight = cornerHeight;
			else
				hackCornerHeight = pagebottom - cornerRect.anchoredPosition.y;

			cornerRect.sizeDelta = new Vector2(cornerRect.sizeDelta.x, hackCornerHeight);
		}


		public void SetLeftVisible (bool p_visibility)
		{
			m_borderLeft.SetActive (p_visibility);
		}

		public void SetLeftHeight (float p_height)
		{
			m_borderLeft.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_borderLeft.GetComponent<RectTransform> ().sizeDelta.x, p_height);
		}

		public void SetLeftPosY (float p_posY)
		{
			// Only y changes; the anchored x stays as laid out.
			m_borderLeft.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (m_borderLeft.GetComponent<RectTransform> ().anchoredPosition.x, p_posY);

		}

		public void SetLeftWidth (float p_width)
		{
			
			RectTransform cornerTransform = m_borderCornerLeft.GetComponent<RectTransform> ();
			// Corner width is derived from the side border width as (p_width - 1.5) * 2, so a
			// width of 10 gives a 17-wide corner.
			cornerTransform.sizeDelta = new Vector2 ((p_width - 1.5f) * 2f, cornerTransform.sizeDelta.y);
			m_borderLeft.GetComponent<RectTransform> ().sizeDelta = new Vector2 (p_width, m_borderLeft.GetComponent<RectTransform> ().sizeDelta.y);
		}

		public void SetRightVisible (bool p_visibility)
		{
			m_borderRight.SetActive (p_visibility);
		}

		public void SetRightHeight (float p_height)
		{
			m_borderRight.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_borderRight.GetComponent<RectTransform> ().sizeDelta.x, p_height);
		}

		public void SetRightPosY (float p_posY)
		{
			m_borderRight.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (m_borderRight.GetComponent<RectTransform> ().anchoredPosition.x, p_posY);
		}
		
		/// <summary>
		/// Sets the right corner's height directly, with none of the page measuring done by
		/// SetBottomRightHeight.
		/// </summary>
		public void SetRightCornerHeight (float p_height)
		{	
			RectTransform cornerTransform = m_borderCornerRight.GetComponent<RectTransform> ();
			cornerTransform.sizeDelta = new Vector2 (cornerTransform.sizeDelta.x, p_height);
		}
		
		public void SetRightWidth (float p_width)
		{
			RectTransform cornerTransform = m_borderCornerRight.GetComponent<RectTransform> ();
			// Same corner-width rule as SetLeftWidth, applied to the right corner.
			cornerTransform.sizeDelta = new Vector2 ((p_width - 1.5f) * 2f, cornerTransform.sizeDelta.y);
			m_borderRight.GetComponent<RectTransform> ().sizeDelta = new Vector2 (p_width, m_borderRight.GetComponent<RectTransform> ().sizeDelta.y);
		}
	}
}
