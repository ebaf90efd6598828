/*
 * Drives the painting-pages drawing surface. Pointer positions are replaced by the active tool's
 * hotspot before they reach the base drawing logic. A finished stroke is committed through
 * PaintingPagesEndDrawingIC, and the surface is cleared afterwards. ResizeDrawingSurface moves the
 * surface into a text-input area and back again, keeping the original placement and texture in the
 * saved fields between the two calls. When an activity starts, the background outline is sized to
 * the document plus a border.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine.EventSystems;

namespace CYDAVIK.Art.V1.PaintingPages {
	public class PaintingPagesDrawingController : DrawingController, IMonoListener<SelectDrawingModeOC> {
		/// <summary>
		/// Added to both dimensions of the outline: an 800 x 600 document gets an 810 x 610
		/// outline.
		/// </summary>
		private const int BORDER_OFFSET = 10;

		[SerializeField]
		private GameObject m_backgroundImageOutline;

		private Texture2D m_savedTexture2D;
		private Vector3 m_savedPos;
		private Vector2 m_savedSize;
		private Vector3 m_savedScale;
		private Transform m_savedParent;
		private int m_savedToolContainerId;

		public static PaintingPagesDrawingController instance {
			get;
			private set; 
		}


		void Awake() {
			instance = this;
		}

		public void SetCanvasOutlineAsLast() {
			var layerViewSet 	= GameObject.FindObjectOfType<LayerViewSet>();
			// SetParent appends the outline as the last child of the layer view set, so it renders
			// after the layers.
			m_backgroundImageOutline.transform.SetParent(layerViewSet.transform);
		}

		/// <summary>
		/// Must be called with toTextInput true before it is called with false. The false branch
		/// restores from the saved fields, and only the true branch fills them.
		/// </summary>
		public void ResizeDrawingSurface(RectTransform targetRect, bool toTextInput, int rasterizedLayerId, int defaultLayerId) {
			var drawSurfRect	= gameObject.GetComponent<RectTransform>();
			var canvasGroup		= gameObject.GetComponent<CanvasGroup>();

			if (toTextInput) {
				m_savedPos = drawSurfRect.transform.position;
				m_savedSize = new Vector2(drawSurfRect.rect.width, drawSurfRect.rect.height);
				m_savedScale = drawSurfRect.localScale;
				m_savedParent = transform.parent;
				// Only the reference is kept, so the restore branch can reuse the canvas texture.
				m_savedTexture2D = m_drawingTexture;

				Facade.instance.Run(new SelectLayerIC(rasterizedLayerId));
				Facade.instance.Run(new SelectDrawingModeIC(DrawingMode.NORMAL, -1));
				
				drawSurfRect.SetParent(targetRect);
				drawSurfRect.SetAsFirstSibling();
				drawSurfRect.localScale = Vector3.one;

				canvasGroup.interactable = false;
				canvasGroup.blocksRaycasts = true;

				// A fully transparent texture sized to the target rect, with sizes truncated to
				// whole pixels: a 400.7 x 100 rect gives 400 x 100.
				m_drawingTexture = CYDAVIK.Core.V1.Doodle.Layer.CreateMonoColorTexture((int)targetRect.rect.width, (int)targetRect.rect.height, new Color(0, 0, 0, 0f));
				// The pixel buffer matches the new texture: 400 x 100 gives 40000 entries.
				m_pixellArrayForDrawing = new Color32[m_drawingTexture.width * m_drawingTexture.height];

				AdjustImageSize(gameObject, m_drawingTexture, (int)(targetRect.rect.width), (int)(targetRect.rect.height));

				drawSurfRect.sizeDelta = new Vector2(targetRect.rect.width, targetRect.rect.height);
				drawSurfRect.transform.localPosition = Vector3.zero;
			}
			else {
				Facade.instance.Run(new SelectLayerIC(defaultLayerId));

				drawSurfRect.sizeDelta = m_savedSize;
				drawSurfRect.transform.position = m_savedPos;
				drawSurfRect.SetParent(m_savedParent);
				drawSurfRect.SetAsFirstSibling();
				drawSurfRect.localScale = m_savedScale;

				// Destroys only the temporary text texture, never the saved canvas texture.
				if (m_drawingTexture != m_savedTexture2D) {
					Destroy(m_drawingTexture);
				}
				m_drawingTexture = m_savedTexture2D;
				m_pixellArrayForDrawing = new Color32[m_drawingTexture.width * m_drawingTexture.height];
				AdjustImageSize(gameObject, m_drawingTexture, (int)m_savedSize.x, (int)m_savedSize.y);

				canvasGroup.interactable = true;
				canvasGroup.blocksRaycasts = true;
			}
		}

		protected override void StartDraw(PointerEventData data) {
			// Strokes follow the tool hotspot, not the raw pointer.
			data.position = ActiveToolView.instance.hotSpot.position;
			base.StartDraw(data);
		}
		
		protected override void DrawWhenDrag(PointerEventData data) {
			data.position = ActiveToolView.instance.hotSpot.position;
			base.DrawWhenDrag(data);
		}

		protected override void EndDraw(PointerEventData data) {
			// Ignores a release with no matching press, so each stroke is committed once.
			if (m_pointerDown == false) {
				return;
			}

			m_pointerDown = false;

			// A null texture from the tool means nothing is committed, but the surface is still
			// cleared.
			Texture2D drawLayer = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(ActiveToolView.instance.hotSpot.position));
			int maskLayerId = currentMaskLayer != null ? currentMaskLayer.id : -1;

			if (drawLayer != null) {
				Rect drawingArea = new Rect(0, 0, drawLayer.width, drawLayer.height);
				Facade.instance.Run(new PaintingPagesEndDrawingIC (drawLayer, activeTool.origLayerId, maskLayerId, drawingArea, drawingArea));
			}

			ClearDrawingSurface();
		}

		public void OnStartDraw(PointerEventData data) {
			// Sets the flag that EndDraw checks, so strokes started here can be committed.
			m_pointerDown = true;
			OnPointerDown(data);
		}

		public void OnDraw(PointerEventData data) {
			OnDrag(data);
		}

		public void OnEndDrawing(PointerEventData data) {
			OnPointerUp(data);
		}

		public void OnArtToolboxCreated() {
			if (m_activeToolView == null) {
				m_activeToolView = View.instance.GetComponentInChildren<ActiveToolView>();
			}
		}

		public float HandleOC(SelectDrawingModeOC command) {
			return 0f;
		}

		/// <summary>
		/// Runs the base handling first, then sizes the outline from the document; command.document
		/// must be a DrawingDocument or the size reads fail.
		/// </summary>
		public override float HandleOC(StartActivityOC command) {

			base.HandleOC(command);

			var document = command.document as DrawingDocument;

			var outlineRectTransform = m_backgroundImageOutline.GetComponent<RectTransform>();

			var backgroundImageWidth = document.width;
			var backgroundImageHeight = document.height;
			
			var backgroundImageWidthWithOffset = (backgroundImageWidth + BORDER_OFFSET);
			var backgroundImageHeightWithOffset = (backgroundImageHeight + BORDER_OFFSET);

			outlineRectTransform.sizeDelta = new Vector2(backgroundImageWidthWithOffset, backgroundImageHeightWithOffset);
			
			return 0f;
		}
	}
}
