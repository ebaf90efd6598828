/*
 * Runs the dot-to-dot activity: it sizes the board, turns presses, drags and releases on numbered
 * dots into drawing commands sent through Facade, and zooms the board onto the next dots. In
 * auto-drawing mode a touch or drag that reaches the next dot issues DotToDotStartAutoDrawingIC.
 * In manual mode the active tool draws a stroke, and reaching the next dot commits it with
 * DotToDotEndDrawingIC. Progress lives in m_lastActivatedDot, m_dotIndexCounter (the next expected
 * dot) and m_continuouslyDrawingDotCounter (dots passed in one drag). HandleOC(StartActivityOC)
 * must run first, and the dot list is gathered lazily and sorted by index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using System;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotDrawingController : DrawingController, IMonoListener<SetLevelDifficultyOC>, IMonoListener<PrepareToChangeActivityTypeOC>
	{
		/// <summary>
		/// Set in Awake, so when several controllers exist the one that awoke last is the instance.
		/// </summary>
		public static DotToDotDrawingController instance { get; private set; }
		public bool isScalingNeededOnTheStart { get; set; }
		/// <summary>
		/// m_previousScaleFactor uses -1 to mean unset, so m_scaleFactor is returned until it holds
		/// another value.
		/// </summary>
		public float scaleFactor { get { return m_previousScaleFactor != -1 ? m_previousScaleFactor : m_scaleFactor; }
		}

		const int BORDER_OFFSET = 10;
		const float TIME_TO_SCALE = 2f;


		[SerializeField] GameObject m_dotViewContainer;
		[SerializeField] GameObject m_backgroundImageOutline;
		[SerializeField] GameObject m_whiteBackground;
		[SerializeField] GameObject m_maskImageObject;

		/// <summary>
		/// Pick radius for FindDot, which compares its square (81) with the squared distance in
		/// world units from the pointer to the dot.
		/// </summary>
		float m_colliderDotRadiusInSreenPixel = 9f;
		[SerializeField] GameObject m_toolMarker;
		DotView[] m_dotViews;
		DotView m_lastActivatedDot;
		DrawingDocument document;
		Camera m_mainCamera;

		bool m_isAutoDrawing = false;
		bool m_timeToScaleOnStartIsOver = false;
		bool m_isWholeActivityHaveScaleOne;


		/// <summary>
		/// Index of the next dot the player must reach; a press on dot 0 while it is 0 moves it to
		/// 1.
		/// </summary>
		int m_dotIndexCounter = 0;
		/// <summary>
		/// Dots passed in the current manual drag, so the next valid dot is the pressed dot's index
		/// plus this plus one.
		/// </summary>
		int m_continuouslyDrawingDotCounter = 0;
		int m_layerIdForSavingDraws;
		float m_textureWidth;
		float m_textureHeight;

		/// <summary>
		/// Set by OnDotCircleMoved and cleared when the start delay in TimeToScale ends; in auto
		/// mode it decides between the auto-drawing command and a tool stroke.
		/// </summary>
		bool m_isDotCircleOnPosition = true;
		float m_scaleFactor = 1f;
		float m_previousScaleFactor = -1f;

		void Awake ()
		{
			instance = this;
		}

		void Start ()
		{
		}

		/// <summary>
		/// Sizes the white background and mask to the document, makes the outline BORDER_OFFSET
		/// larger in each dimension, and gives the mask a fresh texture the size of the board.
		/// </summary>
		public override float HandleOC (StartActivityOC command)
		{
			base.HandleOC (command);
			DrawingDocument drawingDocument = command.document as DrawingDocument;

			// Get Layer for saving
			m_layerIdForSavingDraws = drawingDocument.GetActiveLayer ().id;

			RectTransform outLineRectTransform = m_backgroundImageOutline.GetComponent<RectTransform> ();
			RectTransform whiteRect = m_whiteBackground.GetComponent<RectTransform> ();
			RectTransform maskRectTransform = m_maskImageObject.GetComponent<RectTransform> ();
			Image maskImage = m_maskImageObject.GetComponent<Image> ();
			m_mainCamera = UILayer.Find ().GetComponent<Canvas> ().worldCamera;
			int boardWidth = drawingDocument.width;
			int boardHeight = drawingDocument.height;
			m_textureWidth = drawingDocument.width;
			m_textureHeight = drawingDocument.height;
			int outlineWidth = boardWidth + BORDER_OFFSET;
			int outlineHeight = boardHeight + BORDER_OFFSET;

			whiteRect.sizeDelta = new Vector2 (boardWidth, boardHeight);
			outLineRectTransform.sizeDelta = new Vector2 (outlineWidth, outlineHeight);
			maskRectTransform.sizeDelta = new Vector2 (boardWidth, boardHeight);

			// The previous mask sprite is recognized by the name given below, and it is destroyed
			// together with its texture so that repeated activity starts do not keep old textures.
			if (maskImage.sprite != null && maskImage.sprite.name == "maskImageSprite") {
				Destroy (maskImage.sprite.texture);
				Destroy (maskImage.sprite);
			}
			Texture2D whiteTexture = new Texture2D (boardWidth, boardHeight, TextureFormat.ARGB32, false);	
			maskImage.sprite = Sprite.Create (whiteTexture, new Rect (0f, 0f, whiteTexture.width, whiteTexture.height), new Vector2 (0.5f, 0.5f));
			maskImage.sprite.name = "maskImageSprite";
			maskImage.sprite.texture.name = "maskImageSpriteTex";
			maskImage.color = Color.white;
			document = drawingDocument;

			return 0;
		}

		/// <summary>
		/// Dot 0 becomes the last activated dot if none is set, and base pointer handling runs
		/// before the mode check. After that only auto mode goes on.
		/// </summary>
		public void OnDownDotView (DotView dotView, PointerEventData data)
		{
			if (dotView.index == 0 && m_dotIndexCounter == 0) {
				Facade.instance.Run (new UpdateCurrentCircleAroundDotPositionIC (1));
				m_dotIndexCounter++;
			}

			if (m_lastActivatedDot == null && dotView.index == 0) {
				m_lastActivatedDot = dotView;
			}

			OnPointerDown (data);

			if (isBlocked || !m_isAutoDrawing)
				return;

			// A press on the dot right after the last one moves the chain forward, so the
			// auto-drawing command starts from it.
			if (m_lastActivatedDot != null && m_lastActivatedDot.index + 1 == dotView.index)
				m_lastActivatedDot = dotView;

			if (m_isAutoDrawing && m_isDotCircleOnPosition) {
				Rect boardRect = new Rect (0, 0, document.width, document.height);
				Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
				Rect scaleAndPositionBoard;
				CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);

				Facade.instance.Run (new DotToDotStartAutoDrawingIC (dotView.index, -1, null, m_layerIdForSavingDraws, boardRect, boardRect, scaleAndPositionBoard));

				// Moving the dot to the first sibling makes it render behind the other children of
				// its parent.
				dotView.transform.SetAsFirstSibling ();
				if (dotView.index == m_dotIndexCounter)
					m_dotIndexCounter++;

				// A touch ends the wait before the start-of-level zoom: the flags are cleared and
				// StopAllCoroutines cancels the pending TimeToScale.
				if (!m_timeToScaleOnStartIsOver) {
					(DrawingViewBuilder.instance as DotToDotViewBuilder).isScalingNeeded = false;
					isScalingNeededOnTheStart = false;
					m_timeToScaleOnStartIsOver = true;
					StopAllCoroutines ();
				}

			} else {
				// This runs when auto mode is on and the dot circle is off position: a normal tool
				// stroke begins at the tool hotspot, anchored at the last activated dot.
				data.position = (Vector2)ActiveToolView.instance.hotSpot.position;
				base.StartDraw (data);
				if (m_lastActivatedDot != null) {
					Vector2 pos = (Vector2)m_lastActivatedDot.transform.position;
					activeTool.OnDrawingBegin (ConvertScreenToTextureCoord (pos));
				}
				StopAllCoroutines ();
			}
				
		}

		/// <summary>
		/// Auto mode only acts on the dot that is both next after the last one and equal to
		/// m_dotIndexCounter. Manual mode keeps the stroke going and commits it each time the drag
		/// reaches the next dot of an unbroken chain.
		/// </summary>
		public void OnDragDotView (DotView firstDotView, PointerEventData data)
		{
			if (isBlocked)
				return;

			if (m_isAutoDrawing) {
				DotView dotToDraw = FindDot (data);
				if (dotToDraw == null || firstDotView == dotToDraw || m_lastActivatedDot == dotToDraw || dotToDraw.index != m_dotIndexCounter)
					return;

				Rect boardRect = new Rect (0, 0, m_textureWidth, m_textureHeight);
				Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
				Rect scaleAndPositionBoard;
				CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);

				if (dotToDraw.index == m_lastActivatedDot.index + 1) {
					Facade.instance.Run (new DotToDotStartAutoDrawingIC (m_lastActivatedDot.index, dotToDraw.index, null, activeTool.origLayerId, boardRect, boardRect, scaleAndPositionBoard));
					firstDotView.transform.SetAsFirstSibling ();
					m_dotIndexCounter++;
					m_lastActivatedDot = dotToDraw;
				}
					
				if (!m_timeToScaleOnStartIsOver) {
					(DrawingViewBuilder.instance as DotToDotViewBuilder).isScalingNeeded = false;
					isScalingNeededOnTheStart = false;
					m_timeToScaleOnStartIsOver = true;
					StopAllCoroutines ();
				}
			} 
			// This is not an else branch; m_isAutoDrawing is read again here after the block
			// above.
			if (!m_isAutoDrawing) {
				if (m_lastActivatedDot == null) {
					Debug.Log ("Last dot is not set for " + firstDotView.index);
					return;
				}

				DotView dotToDraw = FindDot (data);
				OnDrag (data);
				if (dotToDraw)
					Debug.Log (dotToDraw.index);
				
				// The chain must be unbroken. For example, with a press on dot 3 the first target
				// is dot 4, and after one commit (counter 1) it is dot 5.
				if (dotToDraw == null || firstDotView == dotToDraw || m_lastActivatedDot == dotToDraw ||
					dotToDraw.index != m_dotIndexCounter || dotToDraw.index != firstDotView.index + m_continuouslyDrawingDotCounter + 1
				   )
					return;		
				
				Rect boardRect = new Rect (0, 0, m_drawingTexture.width, m_drawingTexture.height);
				Vector2 pos = (Vector2)dotToDraw.transform.position;
				activeTool.OnDraw (ConvertScreenToTextureCoord (pos));

				// The live stroke is moved onto the original layer's texture and the drawing
				// texture is cleared before that texture is passed in the end-drawing command.
				Layer.MoveTextureToSecondTextureAndClear (m_drawingTexture, document.layers.GetById (activeTool.origLayerId).texture);

				if (dotToDraw.index == m_lastActivatedDot.index + 1) {
					Facade.instance.Run (new DotToDotEndDrawingIC (m_lastActivatedDot.index, dotToDraw.index, document.layers.GetById (activeTool.origLayerId).texture, activeTool.origLayerId, boardRect, boardRect)); 

					m_lastActivatedDot = dotToDraw;
					m_dotIndexCounter++;
					m_continuouslyDrawingDotCounter++;
				}
			}

		}

		/// <summary>
		/// Manual strokes follow the tool hotspot instead of the raw pointer position; in auto mode
		/// dragging draws nothing here.
		/// </summary>
		protected override void DrawWhenDrag (UnityEngine.EventSystems.PointerEventData data)
		{
			if (!m_isAutoDrawing) {
				data.position = (Vector2)ActiveToolView.instance.hotSpot.position;
				activeTool.OnDraw (ConvertScreenToTextureCoord (data.position));
			}
		}

		/// <summary>
		/// Only the dot at m_lastActivatedDot.index + 1 is tested, and the pointer comes from
		/// Input.mousePosition, not from data. The method returns null when no dot is activated or
		/// the last dot has no successor.
		/// </summary>
		DotView FindDot (PointerEventData data)
		{
			float sqrRadius = m_colliderDotRadiusInSreenPixel * m_colliderDotRadiusInSreenPixel;

			if (m_mainCamera == null)
				m_mainCamera = CYDAVIK.Core.V1.UI.UILayer.Find ().GetComponent<Canvas> ().worldCamera;
			
			Vector2 mousePosToWorld = m_mainCamera.ScreenToWorldPoint (Input.mousePosition);
			float minDistance = float.MaxValue;	
			DotView resultDot = null;

			if (!m_lastActivatedDot || m_dotViews.Count () == 0 || m_lastActivatedDot.index + 1 >= m_dotViews.Count ())
				return null;
			DotView dotView = m_dotViews [m_lastActivatedDot.index + 1];

			Vector2 dotViewPosInScreenCoord = dotView.transform.position;
			Vector2 result = mousePosToWorld - dotViewPosInScreenCoord;
			float distance;
			if (result.sqrMagnitude < sqrRadius) {
				distance = (mousePosToWorld - dotView.positionInTextureCoord).sqrMagnitude;
				if (distance < minDistance) {
					minDistance = distance;	
					resultDot = dotView;
				}
			}
			// Any search also ends the start-of-level zoom wait, the same as a touch on a dot.
			if (!m_timeToScaleOnStartIsOver) {
				(DrawingViewBuilder.instance as DotToDotViewBuilder).isScalingNeeded = false;
				isScalingNeededOnTheStart = false;
				m_timeToScaleOnStartIsOver = true;
				StopAllCoroutines ();
			}

			return resultDot;
		}

		/// <summary>
		/// Runs once, while m_dotViews is null. Screen and texture coordinates are computed first,
		/// then the array is sorted by index, so m_dotViews[k] is the dot with index k when indices
		/// run from zero without gaps, which FindDot and the scaling windows depend on.
		/// </summary>
		void InitializeDotsViewPositionsAndLayers ()
		{
			if (m_dotViews == null) {
				m_dotViews = m_dotViewContainer.GetComponentsInChildren<DotView> ();

				foreach (var dotView in m_dotViews) {
					dotView.positionInScreenCoord = ConvertDotPositionToScreen (dotView.transform.position);
					dotView.positionInTextureCoord = (Vector2)ConvertDotTextureCoord (dotView.positionInScreenCoord);
				}
				List<DotView> sortedDotViews = m_dotViews.ToList ();
				sortedDotViews.Sort ((x, y) => x.index.CompareTo (y.index));
				m_dotViews = sortedDotViews.ToArray ();
			}
		}

		/// <summary>
		/// The local point is measured from the drawing image's pivot; adding half the rect size
		/// moves the origin to the lower-left corner when the pivot is centered. For example, with
		/// an 800x600 rect, local (-400, -300) becomes (0, 0).
		/// </summary>
		Vector3 ConvertDotTextureCoord (Vector3 screenPos)
		{
			Vector2 v2Pos = new Vector2 (screenPos.x, screenPos.y);
			if (m_drawingImage == null) {
				Debug.LogError ("Screen point is out of DrawingSurface");
			}
			Vector2 coord;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle (m_drawingImage.rectTransform, v2Pos, Camera.main, out coord)) {
				Debug.LogError ("Screen point is out of DrawingSurface");
				// On a miss the zero point becomes the middle of the surface after the half-size
				// offset.
				coord = Vector2.zero;
			}
			return coord + new Vector2 (m_drawingImage.rectTransform.rect.width / 2f, m_drawingImage.rectTransform.rect.height / 2f);
		}

		/// <summary>
		/// Drops the unfinished stroke and resets the chain. When the last activated dot is the
		/// most recently reached one (counter minus one), the board zooms to the next window of
		/// dots.
		/// </summary>
		void OnPointerUpEmpty (int dotDownIndex)
		{
			
			ClearDrawingSurface ();
			m_continuouslyDrawingDotCounter = 0;

			if (m_dotIndexCounter - 1 == m_lastActivatedDot.index) {
				ScaleBoardOnPointerUp ();
			}

		}

		void ScaleBoardOnPointerUp ()
		{
			Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
			Rect scaleAndPositionBoard = new Rect ();
			CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);
			Facade.instance.Run (new ScaleAndPositionBoardIC (scaleAndPositionBoard, false, false));
		}

		/// <summary>
		/// Manual mode only. A release on the next expected dot ends the tool stroke there, and the
		/// stroke is committed and the board zoomed only when the stroke texture exists and the dot
		/// continues the chain from the pressed dot. The surface is cleared in every case that gets
		/// past the early returns.
		/// </summary>
		public void OnUpOnDotView (DotView dotViewDown, PointerEventData data)
		{
			if (isBlocked || m_isAutoDrawing)
				return;

			// The first release on dot 0 only starts the chain.
			if (m_lastActivatedDot == null && dotViewDown.index == 0) {
				m_lastActivatedDot = dotViewDown;
				return;
			}

			if (m_lastActivatedDot == null) {
				return;
			}

			DotView dotViewUp = FindDot (data);
			if (dotViewUp == null) {
				OnPointerUpEmpty (dotViewDown.index);

				return;
			}
				
			if (dotViewUp.index != m_dotIndexCounter || dotViewDown == dotViewUp) {
				OnPointerUpEmpty (dotViewDown.index);
				return;
			}

			Vector2 pos = dotViewUp.positionInScreenCoord;

			Texture2D newTex = activeTool.OnDrawingEnd (ConvertScreenToTextureCoord (pos));


			if (newTex != null && dotViewUp.index == dotViewDown.index + m_continuouslyDrawingDotCounter + 1) {
				Rect boardRect = new Rect (0, 0, newTex.width, newTex.height);

				Facade.instance.Run (new DotToDotEndDrawingIC (dotViewDown.index, dotViewUp.index, newTex, activeTool.origLayerId, boardRect, boardRect));

				Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
				Rect scaleAndPositionBoard = new Rect ();
				CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);

				Facade.instance.Run (new ScaleAndPositionBoardIC (scaleAndPositionBoard, false, false));

				m_lastActivatedDot = dotViewUp;
				m_continuouslyDrawingDotCounter = 0;
			}

			ClearDrawingSurface ();
		}

		/// <summary>
		/// Auto mode starts no stroke here. In manual mode, stopping coroutines cancels any pending
		/// start zoom or delayed clear.
		/// </summary>
		protected override void StartDraw (PointerEventData data)
		{
			if (!m_isAutoDrawing) {

				InitializeDotsViewPositionsAndLayers ();
				StopAllCoroutines ();
				data.position = (Vector2)ActiveToolView.instance.hotSpot.position;
				activeTool.OnDrawingBegin (ConvertScreenToTextureCoord (data.position));

				base.StartDraw (data);
			}
		}

		/// <summary>
		/// Only clears the surface and does not call the base implementation, so committing a
		/// stroke is left to the dot handlers.
		/// </summary>
		protected override void EndDraw (PointerEventData data)
		{
			ClearDrawingSurface ();
		}

		/// <summary>
		/// Averages the positions, and returns Vector3.zero for a null or empty array or for more
		/// than five entries.
		/// </summary>
		Vector3 MiddlePointOfDotsArray (Vector3[] dotsPositions)
		{
			Vector3 result = Vector3.zero;
			if (dotsPositions == null || dotsPositions.Length == 0) {
				Debug.LogError ("Vector array is empty!");
				return result;
			}

			if (dotsPositions.Length > 5) {
				Debug.LogWarning ("Too many dots in array! It's should be 5");
				return result;
			}

			foreach (Vector3 dotPosition in dotsPositions) {
				result += dotPosition;
			}

			return result / dotsPositions.Length;
		}

		/// <summary>
		/// Zoom target for the next dots: x,y is the board position that brings the center of the
		/// dots' bounding box to the middle, width and height the scale (at least 1) at which that
		/// box, with a margin, fills the visible board.
		/// </summary>
		void CalculateBoardScaleAndRect (Vector3[] dotLocalPositions, out Rect result)
		{
			// A null or empty input leaves the default rect (0, 0, 1, 1).
			result = new Rect (0, 0, 1, 1);
			if (dotLocalPositions == null || dotLocalPositions.Length == 0)
				return;

			Vector2 min = dotLocalPositions [0];
			Vector2 max = dotLocalPositions [0];
			foreach (Vector3 p in dotLocalPositions) {
				min = new Vector2 (Mathf.Min (min.x, p.x), Mathf.Min (min.y, p.y));
				max = new Vector2 (Mathf.Max (max.x, p.x), Mathf.Max (max.y, p.y));
			}

			float visibleWidth = document != null ? document.width : 1f;
			float visibleHeight = document != null ? document.height : 1f;
			const float MARGIN = 1.5f;
			const float MAX_SCALE = 2.5f;
			// The box is at least 1, so coincident dots cannot cause a division by zero. For
			// example, with dots spanning x 100..200 and y 0..100 on an 800x600 document, the box
			// is 150x150, min(5.33, 4) = 4 is clamped to 2.5, the center is (150, 50), and the
			// result is (-375, -125, 2.5, 2.5).
			float boxWidth = Mathf.Max (1f, (max.x - min.x) * MARGIN);
			float boxHeight = Mathf.Max (1f, (max.y - min.y) * MARGIN);
			float scale = Mathf.Clamp (Mathf.Min (visibleWidth / boxWidth, visibleHeight / boxHeight), 1f, MAX_SCALE);
			Vector2 center = (min + max) * 0.5f;
			result = new Rect (-center.x * scale, -center.y * scale, scale, scale);
		}

		/// <summary>
		/// Same zoom as after a committed stroke, but the command gets true as its second argument.
		/// </summary>
		public void SetNewBoardScaleAndRect ()
		{
			Rect scaleAndPositionBoard = new Rect ();
			Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
			CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);
			Facade.instance.Run (new ScaleAndPositionBoardIC (scaleAndPositionBoard, true, false));
		}

		/// <summary>
		/// Five texture coordinates starting at the last activated dot, or the final five dots when
		/// fewer than five remain from it; m_lastActivatedDot is dereferenced here.
		/// </summary>
		Vector3[] GetDotsTexturePositionsForScaling ()
		{
			if (m_dotViews == null)
				InitializeDotsViewPositionsAndLayers ();
			
			Vector3[] result = new Vector3[5];
			if (m_dotViews.Length - 5 >= m_lastActivatedDot.index) {
				for (int i = m_lastActivatedDot.index, j = 0; i < m_lastActivatedDot.index + 5; i++, j++) {
					result [j] = (Vector3)m_dotViews [i].positionInTextureCoord;
				}
			} else {
				for (int i = m_dotViews.Length - 5, j = 0; i < m_dotViews.Length; i++, j++) {
					result [j] = (Vector3)m_dotViews [i].positionInTextureCoord;
				}
			}

			return result;
		}

		/// <summary>
		/// Window of five local positions that the zoom is fitted to. It starts at the last
		/// activated dot, or at dot 0 if none. For example, with 12 dots and the last at index 9, 7
		/// &lt; 9, so indices 7 to 11 are used.
		/// </summary>
		public Vector3[] GetDotsWorldPositionsForScaling ()
		{
			if (m_dotViews == null)
				InitializeDotsViewPositionsAndLayers ();

			Vector3[] result = new Vector3[5];

			int arrayStartIndex = 0;
			if (m_lastActivatedDot != null) {
				arrayStartIndex = m_lastActivatedDot.index;
			}

			if (m_dotViews.Length - 5 >= arrayStartIndex) {
				for (int i = arrayStartIndex, j = 0; i < arrayStartIndex + 5; i++, j++) {
					result [j] = m_dotViews [i].transform.localPosition;
				}
			} else {
				for (int i = m_dotViews.Length - 5, j = 0; i < m_dotViews.Length; i++, j++) {
					result [j] = m_dotViews [i].transform.localPosition;
				}
			}
			return result;
		}

		public void ChangeAutoDrawingState (bool state)
		{
			m_isAutoDrawing = state;
		}

		public void OnDotCircleMoved (bool state)
		{
			m_isDotCircleOnPosition = state;
		}

		public void DeactivateToolMarker ()
		{
			m_toolMarker.SetActive (false);
		}

		/// <summary>
		/// Schedules the start-of-level zoom after TIME_TO_SCALE seconds. Touching or finding a dot
		/// first clears isScalingNeededOnTheStart and stops the coroutine.
		/// </summary>
		public void ScaleBoardOnLevelBegin ()
		{
			if (isScalingNeededOnTheStart) {
				StartCoroutine (TimeToScale (OnTimeToScaleOnLevelBegin));
			}
		}

		/// <summary>
		/// Reparenting appends the outline as the last child of the LayerViewSet, so it draws over
		/// the layers; the mask image and mask are switched off with it.
		/// </summary>
		public void SetCanvasOutlineAsLast ()
		{
			var layerViewSet = FindObjectOfType<LayerViewSet> ();
			m_backgroundImageOutline.transform.SetParent (layerViewSet.transform);
			var maskImage = m_maskImageObject.GetComponent<Image> ();
			var mask = m_maskImageObject.GetComponent<Mask> ();
			maskImage.enabled = false;
			mask.enabled = false;
		}

		IEnumerator TimeToScale (Action callback = null)
		{
			yield return new WaitForSeconds (TIME_TO_SCALE);
			m_isDotCircleOnPosition = false;
			m_timeToScaleOnStartIsOver = true;

			// The flag is checked again after the wait because a touch during the delay clears it.
			if (callback != null && isScalingNeededOnTheStart) {
				callback ();
			}
		}

		void OnTimeToScaleOnLevelBegin ()
		{
			Vector3[] dotsPositions = GetDotsWorldPositionsForScaling ();
			Rect scaleAndPositionBoard = new Rect ();
			CalculateBoardScaleAndRect (dotsPositions, out scaleAndPositionBoard);

			Facade.instance.Run (new ScaleAndPositionBoardIC (scaleAndPositionBoard, true, m_isWholeActivityHaveScaleOne));
			ScalerButton.instance.OnScaleComplete (true); 

		}

		public float HandleOC (PrepareToChangeActivityTypeOC command)
		{
			DeactivateToolMarker ();
			return 0f;
		}

		/// <summary>
		/// Resets progress so the next level starts from dot 0 with the zoom wait armed again; the
		/// cached m_dotViews is kept.
		/// </summary>
		public override float HandleOC (SetLevelDifficultyOC command)
		{
			base.HandleOC (command);
			m_lastActivatedDot = null;
			ScalerButton.instance.OnScaleComplete (false);
			m_timeToScaleOnStartIsOver = false;
			m_dotIndexCounter = 0;

			return 0;
		}

		/// <summary>
		/// Clears the drawing surface after the next fixed update. A StopAllCoroutines call in this
		/// class before then cancels the clear.
		/// </summary>
		public override float HandleOC (UpdateLayerTextureOC command)
		{
			StartCoroutine (WaitBeforeClear ());
			return 0f;
		}

		IEnumerator WaitBeforeClear ()
		{
			yield return new WaitForFixedUpdate ();
			ClearDrawingSurface ();
		}
	}

}
