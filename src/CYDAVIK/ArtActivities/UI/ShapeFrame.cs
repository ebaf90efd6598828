/*
 * Provides an on-screen frame for placing a shape tool's outline on a drawing surface, moved by
 * dragging and resized and rotated through ScaleController and RotationController buttons. Create
 * instantiates the prefab, and Init must run next: it picks the enabled DrawingController,
 * reparents the frame onto the layer view and subscribes to both controllers. Every drag, scale or
 * rotate step calls Draw, which sends the frame centre and a derived corner point to the surface
 * as a preview stroke. At the end of each gesture the frame is pushed and shrunk so its rotated
 * corners stay inside the surface borders. The set button commits the stroke, and the delete
 * button or any UpdateLayerTextureOC clears the surface and destroys the frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using CYDAVIK.ArtActivities.UI;

namespace CYDAVIK.ArtActivities.UI
{
	public class ShapeFrame : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler,
		IMonoListener<SelectToolOC>, IMonoListener<UpdateLayerTextureOC>
	{
		public delegate void ButtonActionDelegate();
		/// <summary>
		/// Raised after the set button has committed the shape through EndDrawInTextureCoord; the
		/// frame stays alive.
		/// </summary>
		public event ButtonActionDelegate ButtonSet;
		/// <summary>
		/// Raised by the delete button before Delete runs, so subscribers still see the frame.
		/// </summary>
		public event ButtonActionDelegate ButtonDelete;
		/// <summary>
		/// Raised inside Delete for both button and layer-update deletions, just before the
		/// GameObject is destroyed.
		/// </summary>
		public event ButtonActionDelegate OnDeleteFrame;

		/// <summary>
		/// Find looks the frame up by this name through GameObject.Find, so Create must keep naming
		/// instances with it.
		/// </summary>
		private const string PREFAB_NAME = "ShapeFrame";
		private const string CONTAINER_NAME = "ShapeFrame";

		/// <summary>
		/// Matched against command.activeTool.id in HandleOC(SelectToolOC) to choose the offset
		/// pair Draw uses.
		/// </summary>
		private const int SQUARE_TOOL_ID = 0;
		private const int RECTANGLE_TOOL_ID = 1;
		private const int CIRCLE_TOOL_ID = 2;
		private const int OVAL_TOOL_ID = 3;
		private const int RHOMB_TOOL_ID = 4;
		private const int TRIANGLE_TOOL_ID = 5;
		private const int TRAPEZE_TOOL_ID = 6;
		private const int STAR_TOOL_ID = 7;
		private const int ROUNDED_STAR_TOOL_ID = 8;
		private const int BIG_STAR_TOOL_ID = 9;
		private const int FLOWER_BIG_PETALS__TOOL_ID = 10;

		[SerializeField] private Button m_buttonSet;
		[SerializeField] private Button m_buttonDelete;
		[SerializeField] private Button m_buttonRotate;
		[SerializeField] private Button m_buttonScale;
		[SerializeField] private RectTransform m_frame;
		private ScaleController m_scaleController;

		DrawingController m_drawingSurface;
		RotationController m_rotationController;
		private float m_widthFrame;
		private float m_heightFrame;
		private float m_widthSurface;
		private float m_heightSurface;
		private Vector2 m_bottomRight = Vector2.zero;
		private Vector2 m_centerOfShape = Vector2.zero;
		private float m_offsetSurface = 2; //offset between border in editing canvas and hot zone for moving ShapeFrame

		private float m_sizeButton = 20; //size of buttons on corners of ShapeFrame

		/// <summary>
		/// Axis-aligned box around the four rotated frame corners, rebuilt by CalculateFramePoints
		/// before each restriction.
		/// </summary>
		private Bounds m_bounds;
		private Vector2 m_topLeftFrame = Vector2.zero;
		private Vector2 m_bottomLeftFrame = Vector2.zero;
		private Vector2 m_topRightFrame = Vector2.zero;
		private Vector2 m_bottomRightFrame = Vector2.zero;

		/// <summary>
		/// Set in Init from the surface size inset by m_offsetSurface, in coordinates centred on
		/// the surface; a 400-wide surface gives left -198 and right 198.
		/// </summary>
		private float leftSurfaceBorder;
		private float rightSurfaceBorder;
		private float bottomSurfaceBorder;
		private float topSurfaceBorder;

		/// <summary>
		/// Last pointer position in world space; OnDrag moves the frame by the change since this
		/// point and then replaces it.
		/// </summary>
		private Vector3 startDragInputPos;

		/// <summary>
		/// Index 0 feeds the width term and index 1 the height term in Draw.
		/// </summary>
		private float[] CIRCLE_OFFSET = new float[] {20, 20};
		private float[] OVAL_OFFSET = new float[] {37, 37};
		private float[] SQUARE_OFFSET = new float[] {2, 2};
		private float[] RECTANGLE_OFFSET = new float[] {20, 20};
		private float[] TRIANGLE_OFFSET = new float[] {20, 20};
		private float[] STAR_TOOL_OFFSET = new float[] {21, 21};
		private float[] TRAPEZE_TOOL_OFFSET = new float[] {20, 20};
		private float[] RHOMB_TOOL_OFFSET = new float[] {20, 20};
		private float[] ROUNDED_STAR_TOOL_OFFSET = new float[] {20, 20};
		private float[] BIG_STAR_TOOL_OFFSET = new float[] {20, 20};
		private float[] FLOWER_BIG_PETALS_OFFSET = new float[] {20, 20};
		/// <summary>
		/// Stays {0, 0} until a tool is selected; HandleOC assigns the chosen shape's array itself,
		/// not a copy.
		/// </summary>
		private float[] CURRENT_SHAPE_OFFSET = new float[2];

		/// <summary>
		/// Create a new shape frame object given a parent object for it.
		/// </summary>
		public static ShapeFrame Create(Transform parent, GameObject shapeObject = null)
		{
			// Without a prefab nothing is instantiated and callers receive null.
			if (shapeObject == null)
			{
				return null;
			}

			GameObject frameInst = Instantiate(shapeObject);
			frameInst.transform.SetParent(parent, false);

			frameInst.name = PREFAB_NAME;
			// Returns null when the prefab has no ShapeFrame component.
			ShapeFrame shapeFrame = frameInst.GetComponent<ShapeFrame>();

			return shapeFrame;
		}

		/// <summary>
		/// Attaches the frame to the active drawing surface and hooks up the scale and rotation controllers.
		/// </summary>
		public void Init()
		{
			// Each enabled controller overwrites the previous choice, so the last enabled one
			// found wins; disabled DrawingController components are destroyed, not their
			// GameObjects.
			DrawingController[] drawingControllers = FindObjectsOfType<DrawingController>();
			foreach (DrawingController drawingController in drawingControllers)
			{
				if (drawingController.enabled == true)
				{
					m_drawingSurface = drawingController;
				}
				else
				{
					Destroy(drawingController);
				}
			}

			//activate shape layer
			if (m_drawingSurface != null)
			{
				m_drawingSurface.isBlocked = true;

				transform.SetParent(LayerViewSet.instance.gameObject.transform, false);
				transform.SetAsLastSibling();

				// Defers the first Draw to the end of the frame instead of drawing immediately.
				StartCoroutine(DrawC());

				RectTransform rectSurface = m_drawingSurface.GetComponent<RectTransform>();
				if (rectSurface != null)
				{
					// These sizes feed the border computation below; without a RectTransform they
					// stay 0 and the borders collapse to ±m_offsetSurface.
					m_widthSurface = rectSurface.sizeDelta.x;
					m_heightSurface = rectSurface.sizeDelta.y;
				}
			}
			else
			{
				Debug.LogError("DrawingController was not found. Shape layer was not created.");
			}

			m_scaleController = m_buttonScale.GetComponent<ScaleController>();
			if (m_scaleController != null)
			{
				m_scaleController.OnScale += new ScaleController.ActionDelegate(Draw);
				m_scaleController.OnEndScale += new ScaleController.ActionDelegate(EndScale);
			}
			else
			{
				Debug.LogError("ScaleController was not found.");
			}

			m_rotationController = m_buttonRotate.GetComponent<RotationController>();
			if (m_rotationController != null)
			{
				m_rotationController.OnRotate += new RotationController.ActionRotateDelegate(RotatePoint);
				m_rotationController.OnEndRotate += new RotationController.ActionEndRotateDelegate(EndRotate);
			}
			else
			{
				Debug.LogError("RotationController was not found.");
			}

			//initial size of sprite frame for drawing
			m_widthFrame = m_frame.sizeDelta.x;
			m_heightFrame = m_frame.sizeDelta.y;

			leftSurfaceBorder = -m_widthSurface / 2 + m_offsetSurface;
			rightSurfaceBorder = m_widthSurface / 2 - m_offsetSurface;
			bottomSurfaceBorder = -m_heightSurface / 2 + m_offsetSurface;
			topSurfaceBorder = m_heightSurface / 2 - m_offsetSurface;

			UpdateShape();
		}

		/// <summary>
		/// Finds an active shape frame object in the scene if one exists.
		/// </summary>
		/// <returns></returns>
		public static ShapeFrame Find()
		{
			// GameObject.Find only returns active objects, so an inactive frame yields null.
			GameObject shapeFrameGameObject = GameObject.Find(PREFAB_NAME);
			ShapeFrame shapeFrame = null;
			if (shapeFrameGameObject != null)
			{
				shapeFrame = shapeFrameGameObject.GetComponent<ShapeFrame>();
			}

			return shapeFrame;
		}

		/// <summary>
		/// Deletes the current ShapeFrame frame.
		/// </summary>
		public void Delete()
		{
			// Resetting the polygon tool's rotation makes the next shape start unrotated.
			m_drawingSurface.ClearDrawingSurface();
			FreePoligoneShapeTool poligoneShape = m_drawingSurface.activeTool as FreePoligoneShapeTool;
			if (poligoneShape != null)
			{
				poligoneShape.currentRotation = 0;
			}

			if (OnDeleteFrame != null)
			{
				OnDeleteFrame();
			}

			Destroy(gameObject);
		}

		#region MonoBehaviours

		private void Start()
		{
			// Button listeners are wired in Start, not Init.
			m_buttonSet.onClick.AddListener(
				delegate()
				{
					buttonSetAction();
				});

			m_buttonDelete.onClick.AddListener(
				delegate()
				{
					buttonDeleteAction();
				});
		}

		private IEnumerator DrawC()
		{
			// WaitForEndOfFrame delays Draw until the end of the current frame.
			yield return new WaitForEndOfFrame();
			Draw();
		}

		#endregion

		#region Listeners

		public void OnBeginDrag(PointerEventData eventDelta)
		{
			// Reads Input.mousePosition rather than the event data and converts it through the
			// activity camera.
			Camera rendCamera = ActivityCameraController.Find().getCamera;
			Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
			Vector3 newPos = rendCamera.ScreenToWorldPoint(screenPoint);

			this.startDragInputPos = newPos;
		}

		public void OnDrag(PointerEventData eventData)
		{
			Camera rendCamera = ActivityCameraController.Find().getCamera;
			Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
			Vector3 newPos = rendCamera.ScreenToWorldPoint(screenPoint);

			// Incremental delta: storing newPos makes each event move only by the distance since
			// the previous one; clamping happens only in OnEndDrag.
			Vector3 delta = newPos - startDragInputPos;
			startDragInputPos = newPos;

			m_frame.transform.position += delta;

			Draw();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			//check for restricted area for frame position
			RestrictShapeMove();

			//check for restricted area for frame scale
			RestrictShapeScale();

			Draw();
		}


		/// <summary>
		/// Any layer texture update deletes the frame, whatever layer it names.
		/// </summary>
		public float HandleOC(UpdateLayerTextureOC command)
		{
			Delete();
			return 0.0f;
		}

		/// <summary>
		/// An id with no case leaves the previous offset in place.
		/// </summary>
		public virtual float HandleOC(SelectToolOC command)
		{
			//change offset
			switch (command.activeTool.id)
			{
				case CIRCLE_TOOL_ID:
					CURRENT_SHAPE_OFFSET = CIRCLE_OFFSET;
					break;
				case OVAL_TOOL_ID:
					CURRENT_SHAPE_OFFSET = OVAL_OFFSET;
					break;
				case SQUARE_TOOL_ID:
					CURRENT_SHAPE_OFFSET = SQUARE_OFFSET;
					break;
				case RECTANGLE_TOOL_ID:
					CURRENT_SHAPE_OFFSET = RECTANGLE_OFFSET;
					break;
				case TRIANGLE_TOOL_ID:
					CURRENT_SHAPE_OFFSET = TRIANGLE_OFFSET;
					break;
				case STAR_TOOL_ID:
					CURRENT_SHAPE_OFFSET = STAR_TOOL_OFFSET;
					break;
				case TRAPEZE_TOOL_ID:
					CURRENT_SHAPE_OFFSET = TRAPEZE_TOOL_OFFSET;
					break;
				case RHOMB_TOOL_ID:
					CURRENT_SHAPE_OFFSET = RHOMB_TOOL_OFFSET;
					break;
				case ROUNDED_STAR_TOOL_ID:
					CURRENT_SHAPE_OFFSET = ROUNDED_STAR_TOOL_OFFSET;
					break;
				case BIG_STAR_TOOL_ID:
					CURRENT_SHAPE_OFFSET = BIG_STAR_TOOL_OFFSET;
					break;
				case FLOWER_BIG_PETALS__TOOL_ID:
					CURRENT_SHAPE_OFFSET = FLOWER_BIG_PETALS_OFFSET;
					break;
			}

			return 0.0f;
		}

		#endregion

		#region Public methods

		public void Draw()
		{
			if (m_drawingSurface != null)
			{
				RectTransform rectSurface = m_drawingSurface.GetComponent<RectTransform>();
				// Adds half the surface size to the frame's anchored position; on a 400x300
				// surface, anchored (10, -20) gives (210, 130).
				m_centerOfShape = new Vector2(rectSurface.sizeDelta.x / 2 + m_frame.anchoredPosition.x,
					rectSurface.sizeDelta.y / 2 + m_frame.anchoredPosition.y);

				float radius = 0;
				// The radius is half the smaller side of the frame.
				if (m_frame.sizeDelta.x / 2 <= m_frame.sizeDelta.y / 2)
				{
					radius = m_frame.sizeDelta.x / 2;
				}
				else
				{
					radius = m_frame.sizeDelta.y / 2;
				}

				// The offset scales with the current size against the reference size; a circle
				// (offset 20) at reference width 100 and radius 50 gives 20*50*2/100 - 1 = 19, so
				// the corner lies 31 units right and up from the centre.
				float offsetWidth = CURRENT_SHAPE_OFFSET[0] * radius * 2 / m_widthFrame - 1;
				float offsetHeight = CURRENT_SHAPE_OFFSET[1] * radius * 2 / m_heightFrame - 1;

				m_bottomRight = new Vector2(m_centerOfShape.x + radius - offsetWidth,
					m_centerOfShape.y + radius - offsetHeight);

				// The centre is sent as the stroke start and the derived corner as the drag point.
				m_drawingSurface.StartDrawInTextureCoord(m_centerOfShape);
				m_drawingSurface.DragDrawInTextureCoord(m_bottomRight);
			}
		}

		public void UpdateShape()
		{
			// Returns the frame to the surface centre, its reference size and zero rotation.
			m_frame.anchoredPosition = new Vector2(0, 0);
			m_frame.sizeDelta = new Vector2(m_widthFrame, m_heightFrame);
			m_rotationController.RotateShapeFrame(0);
		}

		#endregion

		/// <summary>
		/// Stores the angle on the active polygon tool and defers the redraw by a frame.
		/// </summary>
		private void RotatePoint(float angle)
		{
			if (m_drawingSurface != null)
			{
				FreePoligoneShapeTool poligoneShape = m_drawingSurface.activeTool as FreePoligoneShapeTool;
				if (poligoneShape != null)
				{
					poligoneShape.currentRotation = angle;
				}

				StartCoroutine(DrawC());
			}
		}

		private void EndRotate()
		{
			RestrictShapeMove();
			RestrictShapeScale();

			Draw();
		}

		private void EndScale()
		{
			RestrictShapeMove();
			RestrictShapeScale();
			Draw();
		}

		private void RestrictShapeScale()
		{
			CalculateFramePoints();

			// Smallest distance from the frame centre to any border inset by m_sizeButton; with
			// left border -198, button 20 and x 0 this gives 178.
			float extendedScale = Mathf.Abs(leftSurfaceBorder + m_sizeButton - m_frame.anchoredPosition.x);
			extendedScale = Mathf.Min(extendedScale,
				Mathf.Abs(rightSurfaceBorder - m_sizeButton - m_frame.anchoredPosition.x));
			extendedScale = Mathf.Min(extendedScale,
				Mathf.Abs(topSurfaceBorder - m_sizeButton - m_frame.anchoredPosition.y));
			extendedScale = Mathf.Min(extendedScale,
				Mathf.Abs(bottomSurfaceBorder + m_sizeButton - m_frame.anchoredPosition.y));

			// Half width of the rotated bounds; relativeScale is capped at 1, so this can only
			// shrink the frame, e.g. extents 100 and room 78 give 0.78.
			float radius = m_bounds.extents.x;

			float relativeScale = Mathf.Min(extendedScale / radius, 1);

			// Both sides get curSize, so the result is square, and it never drops below
			// minSizeFrame.x.
			float curSize = m_frame.sizeDelta.x * relativeScale;
			curSize = Mathf.Max(curSize, m_scaleController.minSizeFrame.x);
			m_frame.sizeDelta = new Vector2(curSize, curSize);
		}

		private void RestrictShapeMove()
		{
			CalculateFramePoints();

			// Each side pushes the frame back by its overshoot past the inset border; a bounds
			// min.x of -190 against -198 + 20 moves it right by 12.
			float dx = Mathf.Max(leftSurfaceBorder + m_sizeButton - m_bounds.min.x, 0);
			m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x + dx, m_frame.anchoredPosition.y);

			dx = Mathf.Max(m_bounds.max.x - rightSurfaceBorder + m_sizeButton, 0);
			m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x - dx, m_frame.anchoredPosition.y);

			dx = Mathf.Max(bottomSurfaceBorder + m_sizeButton - m_bounds.min.y, 0);
			m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x, m_frame.anchoredPosition.y + dx);

			dx = Mathf.Max(m_bounds.max.y - topSurfaceBorder + m_sizeButton, 0);
			m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x, m_frame.anchoredPosition.y - dx);
		}

		private void CalculateFramePoints()
		{
			//calculate base euler angle for frame with regard to its current angle
			float angle = m_frame.transform.eulerAngles.z * Mathf.PI / 180;
			angle = -angle;

			Vector2 topLeft = new Vector2(-m_frame.sizeDelta.x / 2, m_frame.sizeDelta.y / 2); //top left coordinate
			m_topLeftFrame = RotatePoint(topLeft, angle) + m_frame.anchoredPosition;
			Vector2 bottomLeft = new Vector2(-m_frame.sizeDelta.x / 2, -m_frame.sizeDelta.y / 2); //bottom left coordinate
			m_bottomLeftFrame = RotatePoint(bottomLeft, angle) + m_frame.anchoredPosition;
			Vector2 topRight = new Vector2(m_frame.sizeDelta.x / 2, m_frame.sizeDelta.y / 2); //top right coordinate
			m_topRightFrame = RotatePoint(topRight, angle) + m_frame.anchoredPosition;
			Vector2 bottomRight = new Vector2(m_frame.sizeDelta.x / 2, -m_frame.sizeDelta.y / 2); //bottom right coordinate
			m_bottomRightFrame = RotatePoint(bottomRight, angle) + m_frame.anchoredPosition;

			// Corners are rotated about the frame centre and then shifted by its anchored
			// position.
			Vector2[] framePoints = new Vector2[] {m_bottomLeftFrame, m_bottomRightFrame, m_topLeftFrame, m_topRightFrame};

			//calculate max and min points of shapeframe for zoom and move restrictions 

			m_bounds = new Bounds(m_frame.anchoredPosition, Vector3.zero);
			foreach (Vector2 point in framePoints)
			{
				m_bounds.Encapsulate(point);
			}
		}

		private Vector2 RotatePoint(Vector2 point, float angle)
		{
			// Clockwise rotation by angle: (1, 0) with angle -90° gives (0, 1).
			float x = point.x * Mathf.Cos(angle) + point.y * Mathf.Sin(angle);
			float y = -point.x * Mathf.Sin(angle) + point.y * Mathf.Cos(angle);
			return new Vector2(x, y);
		}

		private void buttonSetAction()
		{
			// Commits using the corner from the most recent Draw; the frame itself is not
			// destroyed here.
			m_drawingSurface.EndDrawInTextureCoord(m_bottomRight);

			// trigger event
			if (ButtonSet != null)
			{
				ButtonSet();
			}
		}

		private void buttonDeleteAction()
		{
			// add a trigger event if anyone is subscribe
			if (ButtonDelete != null)
			{
				// ButtonDelete fires first; OnDeleteFrame then fires inside Delete.
				ButtonDelete();
			}

			Delete();
		}
	}
}
