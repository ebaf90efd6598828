/*
 * Stand-in for Unity's GraphicRaycaster, written from the app's callers (enabled, Raycast(pointer,
 * results), and EventSystem.RaycastAll through it): finds the active graphics of its canvas that are
 * raycast targets, not under a CanvasGroup that lets rays through, and whose rect holds the pointer's
 * screen position; the last drawn comes first.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

		[SerializeField]
		private bool m_IgnoreReversedGraphics = true;
		[SerializeField]
		private BlockingObjects m_BlockingObjects = BlockingObjects.None;

		public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
		public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }

		private Canvas canvas
		{
			get { return GetComponent<Canvas>(); }
		}

		public override int sortOrderPriority
		{
			get
			{
				Canvas c = canvas;
				return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority;
			}
		}

		public override Camera eventCamera
		{
			get
			{
				Canvas c = canvas;
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
				{
					return null;
				}
				return c.worldCamera != null ? c.worldCamera : Camera.main;
			}
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas c = canvas;
			if (c == null)
			{
				return;
			}
			Camera cam = eventCamera;
			Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
			List<RaycastResult> hits = new List<RaycastResult>();
			for (int i = 0; i < graphics.Length; i++)
			{
				Graphic graphic = graphics[i];
				if (graphic == null || !graphic.raycastTarget || graphic.rectTransform == null)
				{
					continue;
				}
				if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, cam))
				{
					continue;
				}
				if (!graphic.Raycast(eventData.position, cam))
				{
					continue;
				}
				RaycastResult result = new RaycastResult();
				result.gameObject = graphic.gameObject;
				result.module = this;
				result.distance = 0f;
				result.screenPosition = eventData.position;
				result.index = 0;
				result.depth = i;
				result.sortingLayer = 0;
				result.sortingOrder = c.sortingOrder;
				hits.Add(result);
			}
			hits.Sort((a, b) => b.depth.CompareTo(a.depth));
			for (int i = 0; i < hits.Count; i++)
			{
				RaycastResult result = hits[i];
				result.index = resultAppendList.Count;
				resultAppendList.Add(result);
			}
		}
	}
}
