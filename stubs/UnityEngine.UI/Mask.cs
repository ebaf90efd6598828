/*
 * Stand-in for Unity's UI Mask, written from the app's callers (enabled, showMaskGraphic). No
 * clipping is drawn headless.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		[SerializeField]
		private bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set { m_ShowMaskGraphic = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public Graphic graphic
		{
			get { return GetComponent<Graphic>(); }
		}
	}
}
