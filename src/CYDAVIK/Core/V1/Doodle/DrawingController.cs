/*
 * Turns pointer events on the drawing surface into tool strokes. Pointer down converts the screen
 * point to texture coordinates, clones the active layer texture if the tool needs it, finds the
 * mask layer and starts the tool. Drags pass points to the tool. Pointer up ends the stroke and,
 * if the tool returns a texture, runs UpdateLayerTextureIC. Output-command handlers react as
 * follows: UpdateLayerTextureOC clears the overlay and frees the next stroke, StartActivityOC
 * rebuilds the overlay at document size, and the rest set the tool, the colours and input
 * blocking.
 */
using System.Collections;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

namespace CYDAVIK.Core.V1.Doodle
{

	/**
	  @! 1. Record PointerDown 2. DragDraw 3. Record PointerUp
	 **/
	public class DrawingController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IMonoListener<SelectToolOC>, IMonoListener<SelectColorOC>, IMonoListener<BlockDrawingInputOC>, IMonoListener<SetLevelDifficultyOC>, IMonoListener<UpdateLayerTextureOC>, IMonoListener<StartActivityOC>
	{
		[SerializeField] protected GameObject m_backObject;

		protected Image m_drawingImage;
		/// <summary>
		/// Overlay texture sized to the document; the tools receive it, and it is cleared after
		/// each committed stroke.
		/// </summary>
		protected Texture2D m_drawingTexture;
		/// <summary>
		/// Copy of the active layer texture, made at stroke start and set as the view's active
		/// texture, so the stroke edits the copy.
		/// </summary>
		protected Texture2D m_clonedActiveLayerTexture;
		/// <summary>
		/// Pixel buffer matching m_drawingTexture, reused to refill the overlay without a new
		/// allocation.
		/// </summary>
		protected Color32[] m_pixellArrayForDrawing;
		protected bool m_pointerDown;
		protected ActiveToolView m_activeToolView;

		protected LayerView currentMaskLayer;
		protected RenderTexture m_renderTexture;
		/// <summary>
		/// Set at stroke start and cleared when UpdateLayerTextureOC arrives or the tool returns no
		/// texture; while set, StartDraw refuses a new stroke.
		/// </summary>
		private bool m_isDrawing = false;

		public static DrawingController instance { get; private set; }

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			m_pixellArrayForDrawing = null;//recreate for every new document
			activeTool = null;
			m_activeToolView = null;
			m_drawingImage = null;
			m_drawingTexture = null;
			m_clonedActiveLayerTexture = null;
			currentMaskLayer = null;
			m_renderTexture = null;
			instance = null;
		}

		public Tool activeTool { get; set; }
		public Color primaryColor { get; set; }
		public Color secondaryColor { get; set; }
		public bool isBlocked { get; set; }

		public int width { get; protected set; }
		public int height { get; protected set; }
		public RenderTexture renderTexture { get { return m_renderTexture; } }

		public virtual void InitializeForNewDocumentSize(int width, int height)
		{
		}

		/// <summary>
		/// Used by the BlockDrawingInputOC handler to lift the block after a delay.
		/// </summary>
		IEnumerator UnlockDrawing(float interval)
		{
			yield return new WaitForSeconds(interval);
			isBlocked = false;
		}

		public void ClearDrawingSurface()
		{
			// Alpha 0, so the overlay becomes fully transparent.
			FillDrawingSurfaceOneColor(new Color(0.5f, 0.5f, 0.5f, 0f));
		}

		/// <summary>
		/// Needs IniDrawingTexture to have run first, since it creates both the buffer and the
		/// texture.
		/// </summary>
		public Color32[] FillDrawingSurfaceOneColor(Color32 color)
		{
			for (int i = 0; i < m_pixellArrayForDrawing.Length; i++) {
				m_pixellArrayForDrawing[i] = color;
			}
			m_drawingTexture.SetPixels32(m_pixellArrayForDrawing);
			m_drawingTexture.Apply();
			return m_pixellArrayForDrawing;
		}

		private void GenerateBackSurface(DrawingDocument doc){
			Image backImage = m_backObject.GetComponent<Image>();
			Texture2D tex = new Texture2D(doc.width, doc.height);
			Color32[] pixels = tex.GetPixels32();
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = Color.white;
			}
			tex.SetPixels32(pixels);
			tex.Apply();

			// Destroys the previous sprite and its texture before replacing them.
			if(backImage != null && backImage.sprite != null){
				Destroy(backImage.sprite.texture);
				Destroy(backImage.sprite);
			}

			Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(doc.width/2f, doc.height/2f));
			sprite.name = "BackSprite";
			backImage.sprite = sprite;
			backImage.color = Color.white;
		}

		/// <summary>
		/// Wraps tex in a sprite covering width x height and sizes the RectTransform to match, so
		/// one texture pixel maps to one UI unit. A null tex is replaced by a blank ARGB32 texture
		/// of that size.
		/// </summary>
		public static Texture2D AdjustImageSize(GameObject obj , Texture2D tex, int width, int height)
		{
			if (tex == null) {
				tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
			}
			Image image = obj.GetComponent<Image>();
			if (image == null) {
				Debug.LogError(obj.name + " Image component not found");
			}
			Rect rect = new Rect(0, 0, width, height);
			image.sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
			image.sprite.name = "sprite_adjust_image_size" + obj.name;
			image.rectTransform.sizeDelta = rect.size;
			return tex;
		}

		public Vector2 ConvertScreenToTextureCoord(Vector3 pointerPosition)
		{
			Vector2 localPointerPosition = new Vector2(pointerPosition.x, pointerPosition.y);
			if (m_drawingImage == null) {
				Debug.LogError("Screen point is out of DrawingSurface");
			}
			Vector2 output;
			// Gives a point relative to the rect's pivot; outside points fall back to local zero.
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_drawingImage.rectTransform, localPointerPosition, null, out output)) {
				Debug.LogError("Screen point is out of DrawingSurface");
				output = Vector2.zero;
			}
			// Adding half the size moves the origin to the bottom-left for a centred pivot; for
			// example, local (-320,-240) on a 640x480 image becomes (0,0).
			return output + new Vector2(m_drawingImage.rectTransform.rect.width / 2, m_drawingImage.rectTransform.rect.height / 2);
		}

		public Vector2 ConvertDotPositionToScreen(Vector3 dotPosition)
		{
			Vector2 localPointerPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, dotPosition);
			return localPointerPosition;
		}

		public void StartDrawInTextureCoord(Vector2 positionIntexture)
		{
			m_pointerDown = true;
			LayerView activeLayerView = LayerViewSet.instance.GetActiveLayerView();
			// Only tools that ask for the active layer get a fresh clone.
			if (activeTool.DoesNeedActiveLayerForDraw()) {
				m_clonedActiveLayerTexture = Instantiate<Texture2D>(activeLayerView.texture);
				m_clonedActiveLayerTexture.name = "clonedActiveLayerTexture";
				LayerViewSet.instance.SetActiveTexture(m_clonedActiveLayerTexture);
			}
			LayerView currentLayer = LayerViewSet.instance.GetActiveLayerView();
			// The mask layer is chosen from the touch position within the current layer.
			currentMaskLayer = currentLayer.GetMaskingLayer(positionIntexture);
			activeTool.InitDrawingTool(positionIntexture, m_drawingTexture, m_clonedActiveLayerTexture, currentLayer, currentMaskLayer, LayerViewSet.instance.activeLayerId, primaryColor, secondaryColor, currentLayer.rect);
			activeTool.OnDrawingBegin(positionIntexture);
		}

		protected virtual void StartDraw(PointerEventData data)
		{
			// Prevents a new stroke while the previous one still waits for its texture update.
			if (m_isDrawing) {
				return;
			}
			m_isDrawing = true;
			Vector2 positionIntexture = ConvertScreenToTextureCoord(data.position);
			StartDrawInTextureCoord(positionIntexture);
		}

		protected virtual void DrawWhenDrag(PointerEventData data)
		{
			// Drags with no stroke in progress are ignored.
			if (!m_pointerDown) {
				return;
			}
			Vector2 positionIntexture = ConvertScreenToTextureCoord(data.position);
			DragDrawInTextureCoord(positionIntexture);
		}

		public virtual void DragDrawInTextureCoord(Vector2 positionIntexture)
		{
			activeTool.OnDraw(positionIntexture);
		}

		protected virtual void EndDraw(PointerEventData data)
		{
			Vector2 positionIntexture = ConvertScreenToTextureCoord(data.position);
			EndDrawInTextureCoord(positionIntexture);
		}

		public void EndDrawInTextureCoord(Vector3 positionIntexture)
		{
			if (!m_pointerDown) {
				return;
			}
			m_pointerDown = false;
			// The tool returns the finished layer texture, or null when there is nothing to
			// commit.
			Texture2D layerTextureForUpdate = activeTool.OnDrawingEnd(positionIntexture);         
			if(layerTextureForUpdate != null){
				Rect rect = new Rect(0,0, layerTextureForUpdate.width, layerTextureForUpdate.height);
				// The same full-texture rect is passed as both rects; m_isDrawing stays true until
				// HandleOC(UpdateLayerTextureOC) clears it.
				Facade.instance.Run(new UpdateLayerTextureIC(layerTextureForUpdate, activeTool.origLayerId, rect, rect));
			} else {
				// Nothing to commit, so the next stroke may start at once.
				m_isDrawing = false;
			}
		}

		public virtual float HandleOC(UpdateLayerTextureOC command)
		{
			ClearDrawingSurface();
			m_isDrawing = false;
			return 0;
		}

		public virtual float HandleOC(SelectToolOC command)
		{
			activeTool = command.activeTool;
			return 0;
		}

		public virtual float HandleOC(SetLevelDifficultyOC command)
		{
			isBlocked = false;
			return 0;
		}

		public virtual float HandleOC(SelectColorOC command)
		{
			// Index 0 sets the primary colour; any other index sets the secondary.
			if (command.colorIndex == 0) {
				primaryColor = command.newColor;
			}else {
				secondaryColor = command.newColor;
			}
			return 0;
		}

		public virtual float HandleOC(BlockDrawingInputOC command)
		{
			isBlocked = command.isBlocked;
			// A positive interval schedules an automatic unblock; zero or less leaves the block
			// until another command changes it.
			if (command.interval > 0) {
				StartCoroutine(UnlockDrawing(command.interval));
			}
			return 0;
		}

		/// <summary>
		/// Frees the previous sprite and texture, then builds new ones at document size; the pixel
		/// buffer is taken from the new texture so its length matches.
		/// </summary>
		public void IniDrawingTexture(DrawingDocument doc)
		{
			width = doc.width;
			height = doc.height;
			if (m_drawingTexture != null) {
				Image oldImage = gameObject.GetComponent<Image>();
				if (oldImage != null && oldImage.sprite != null) {
					Destroy(oldImage.sprite);
				}
				Destroy(m_drawingTexture);
			}
			m_drawingTexture = Layer.CreateMonoColorTexture(width, height, default(Color));
			m_pixellArrayForDrawing = m_drawingTexture.GetPixels32();
			AdjustImageSize(gameObject, m_drawingTexture, width, height);
			m_drawingImage = gameObject.GetComponent<Image>();
		}

		public virtual float HandleOC(StartActivityOC command)
		{
			// The as cast yields null if the document is not a DrawingDocument.
			DrawingDocument doc = command.document as DrawingDocument;
			IniDrawingTexture(doc);

			if (m_activeToolView == null) {
				m_activeToolView = View.instance.GetComponentInChildren<ActiveToolView>();
			}
			InitializeForNewDocumentSize(width, height);
			return 0;
		}

		public void OnPointerDown(PointerEventData data)
		{
			// Blocked input skips both the tool view and the stroke.
			if (isBlocked) {
				return;
			}
			if (m_activeToolView == null) {
				// Falls back to the static instance when StartActivityOC has not found the view
				// yet.
				m_activeToolView = ActiveToolView.instance;
			}
			if (m_activeToolView) {
				m_activeToolView.OnPointerDown(data);
			}
			StartDraw(data);
		}

		public void OnDrag(PointerEventData data)
		{
			if (isBlocked) {
				return;
			}
			if (m_activeToolView) {
				m_activeToolView.OnDrag(data);
			}
			DrawWhenDrag(data);
		}

		public void OnPointerUp(PointerEventData data)
		{
			if (isBlocked) {
				return;
			}
			if (m_activeToolView) {
				m_activeToolView.OnPointerUp(data);
			}
			EndDraw(data);
		}
	}
}
