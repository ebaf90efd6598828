using UnityEngine;
using DG.Tweening;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// Scales the book (the page flip animator) to the space its container leaves above the footer:
	/// the whole container when the footer is hidden, the container less the footer height when shown.
	/// </summary>
	public class BookResizer : MonoBehaviour
	{
		private const float RESIZE_DURATION = 0.4f;

		/// <summary>
		/// The book's container (RootContainer_Bookplayer), set by PageFlipAnimator.Create.
		/// </summary>
		public GameObject m_parent;

		/// <summary>
		/// Height of the footer, in the container's units.
		/// </summary>
		public float m_footerHeight = 150f;

		/// <summary>
		/// Space kept free around the book, in the container's units.
		/// </summary>
		public float m_margin = 20f;

		public void UpdatePageFlipSize(bool p_footerVisible)
		{
			RectTransform l_book = transform as RectTransform;
			RectTransform l_container = m_parent != null ? m_parent.transform as RectTransform : null;
			if (l_book == null || l_container == null)
			{
				return;
			}

			Vector2 l_bookSize = l_book.rect.size;
			Vector2 l_space = l_container.rect.size;
			if (l_bookSize.x <= 0f || l_bookSize.y <= 0f || l_space.x <= 0f || l_space.y <= 0f)
			{
				return;
			}

			float l_footer = p_footerVisible ? m_footerHeight : 0f;
			float l_width = l_space.x - 2f * m_margin;
			float l_height = l_space.y - l_footer - 2f * m_margin;
			float l_scale = Mathf.Max(0f, Mathf.Min(l_width / l_bookSize.x, l_height / l_bookSize.y));

			l_book.DOKill();
			l_book.DOScale(new Vector3(l_scale, l_scale, 1f), RESIZE_DURATION);
			l_book.DOAnchorPos(new Vector2(l_book.anchoredPosition.x, l_footer * 0.5f), RESIZE_DURATION);
		}
	}
}
