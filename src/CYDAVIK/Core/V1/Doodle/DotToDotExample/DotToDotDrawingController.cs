/*
 * Turns pointer presses and releases on numbered dots into drawn line segments and sends each
 * segment as a command through Facade. In auto-drawing mode, a press on a dot draws the segment
 * from the preceding dot and sends a start command. Otherwise, a press followed by a release on a
 * different dot draws from the pressed dot to the released one and sends an end command. isBlocked
 * stops both paths, and ChangeAutoDrawingState switches between them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample
{
	public class DotToDotDrawingController : DrawingController
	{
		/// <summary>
		/// Hit radius used by FindDot, compared squared: 30 gives 900, so a pointer offset of
		/// (20,20) (800) hits a dot while (20,25) (1025) misses.
		/// </summary>
		float m_colliderDotRadiusInSreenPixel = 30;

		int dotsCounter = 0;

		[SerializeField]
		GameObject m_dotViewContainer;

		DotView[] m_dotViews;

		DotView m_lastDotViewDown;

		protected void Start()
		{
			m_dotViewContainer.transform.SetAsLastSibling();
		}

		/// <summary>
		/// Moving the container to the end of its siblings makes Unity UI draw it above them, and
		/// repeating this every frame keeps it on top of siblings added later.
		/// </summary>
		protected void Update()
		{
			m_dotViewContainer.transform.SetAsLastSibling();
		}

		public void OnDownDotView(DotView dotView, PointerEventData data)
		{
			if(isBlocked)
			{
				return;
			}
			if(isAutoDrawing)
			{
				// The segment ends at the dot under the pointer, not necessarily the one that
				// raised the event; the event's dot is used if no dot lies within the radius.
				DotView findDot = FindDot (data);
				if(findDot == null)
				{
					findDot = dotView;
					Debug.LogError("Dot not found but expected! in posiotn data.position" + data.position);
				}

				// Indexes m_dotViews by dotView.index - 1, so it relies on the cached array order
				// matching dot indices; pressing the dot with index 3 draws from index 2's texture
				// position to the found dot.
				if(dotView.index != 0 && dotsCounter > 0)
				{
					activeTool.startPixel = m_dotViews [dotView.index - 1].positionInTextureCoord;
					activeTool.OnDraw(ConvertScreenToTextureCoord(m_dotViews [findDot.index].positionInScreenCoord));
					Texture2D drawinTexture = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(findDot.positionInScreenCoord));

					if (drawinTexture != null)
					{
						Rect texTectRect = new Rect(0,0, drawinTexture.width, drawinTexture.height);
						Facade.instance.Run(new DotToDotStartDrawingIC(dotView.index, drawinTexture, activeTool.origLayerId, texTectRect, texTectRect));
					}

					dotsCounter++;
					ClearDrawingSurface();
				}
				else if(dotView.index == 0)
				{
					// The first dot has no predecessor, so only the start command is sent and
					// nothing is drawn.
					Facade.instance.Run(new DotToDotStartDrawingIC(dotView.index));
					dotsCounter++;
				}
			}

			// Remembered so that OnUpOnDotView ignores a release that had no matching press.
			m_lastDotViewDown = dotView;
			OnPointerDown(data);
		}

		public void OnDragDotView(DotView unknowDotView, PointerEventData data)
		{
			if(isBlocked)
			{
				return;
			}
			OnDrag(data);

		}

		protected override void DrawWhenDrag(PointerEventData data)
		{
			// In auto mode, dragging draws nothing; segments come only from presses on dots.
			if(!isAutoDrawing)
				base.DrawWhenDrag(data);
		}

		DotView FindDot(PointerEventData data)
		{
			float sqrSearchRadius = m_colliderDotRadiusInSreenPixel * m_colliderDotRadiusInSreenPixel;

			// Lazy cache: dot positions are converted once on the first search and are not
			// refreshed if dots move afterwards.
			if(m_dotViews == null)
			{
				m_dotViews = m_dotViewContainer.GetComponentsInChildren<DotView>();
				foreach(DotView c in m_dotViews)
				{
					c.positionInScreenCoord = ConvertDotPositionToScreen(c.transform.position);
					c.positionInTextureCoord = ConvertScreenToTextureCoord(c.positionInScreenCoord);
				}
			}

			Vector2 cursorPositionInScreenCoord = data.position;

			// Returns the first dot in child order within the radius, so overlapping dots resolve
			// to the earlier child.
			foreach (DotView c in m_dotViews)
			{
				if ((cursorPositionInScreenCoord - c.positionInScreenCoord).sqrMagnitude< sqrSearchRadius)
				{
					return c;
				}
			}
			return null;
		}

		void OnPointerUpEmpty(PointerEventData data)
		{
			ClearDrawingSurface();
		}

		public void OnUpOnDotView(DotView dotViewDown, PointerEventData data)
		{
			if(isBlocked|| isAutoDrawing)
			{
				return;
			}

			if(m_lastDotViewDown == null)
			{
				Debug.Log("2 DTD NOT CONNECT OnDragDotView  unknowDotView= " +
				          dotViewDown.index);
				return;
			}
			DotView findDot = FindDot(data);

			// A release off every dot, or on the pressed dot itself, discards the stroke instead
			// of drawing.
			if(findDot == null || dotViewDown == findDot)
			{
				OnPointerUpEmpty (data);
				return;
			}

			Debug.Log("4 DTD " + findDot.index + "draw line (from center to center) because Up is on dot");

			Vector2 dotViewDownCoord;
			Vector2 dotViewUpScreenCoord;

			{
				dotViewDownCoord = dotViewDown.positionInTextureCoord;
				dotViewUpScreenCoord = findDot.positionInScreenCoord;
			}


			// The line runs between the two dots' cached centres, so the segment snaps to centres
			// whatever path the drag took.
			activeTool.startPixel = dotViewDownCoord;
			activeTool.OnDraw(ConvertScreenToTextureCoord(dotViewUpScreenCoord));
            Texture2D drawingTexture = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(dotViewUpScreenCoord));

			if(drawingTexture != null)
			{
				Rect texTectRect = new Rect(0, 0, drawingTexture.width, drawingTexture.height);
				Facade.instance.Run(new DotToDotEndDrawingIC(dotViewDown.index, findDot.index, drawingTexture, activeTool.origLayerId, texTectRect, texTectRect));
			}
			ClearDrawingSurface();
		}

		protected override void EndDraw(PointerEventData data)
		{
			ClearDrawingSurface();
		}

		bool isAutoDrawing = false;
		public void ChangeAutoDrawingState(bool state)
		{
			isAutoDrawing = state;
		}
	}

}
