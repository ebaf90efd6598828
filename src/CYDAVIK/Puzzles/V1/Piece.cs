/*
 * Base of the puzzle pieces. A piece has two drag items: its preview in the tray (dragged out onto
 * the board) and the piece itself on the board (dragged around, or back into the tray).
 */
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Puzzles.V1.Jigsaw;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	[RequireComponent(typeof(RectTransform))]
	public class Piece : MonoBehaviour, IPointerClickHandler
	{
		protected Board m_ownerBoard;
		protected bool m_isPlaced;
		protected bool m_isInChunk;
		protected float m_pieceWidth;
		protected float m_pieceHeight;
		protected DragItem m_previewDragItem;
		protected DragItem m_gameDragItem;
		protected RectTransform m_rectTransform;
		protected Shadow m_shadow;
		protected bool m_clickToSnap;
		protected float m_amountToSnap;
		protected GameController m_gameControl;
		protected UILayer m_uiLayer;
		protected PuzzleToolBox m_toolBox;

		public bool isInChunk
		{
			get { return m_isInChunk; }
			set { m_isInChunk = value; }
		}

		public float pieceWidth
		{
			get { return m_pieceWidth; }
		}

		public float pieceHeight
		{
			get { return m_pieceHeight; }
		}

		public DragItem previewDragItem
		{
			get { return m_previewDragItem; }
		}

		public GameController gameControl
		{
			get { return m_gameControl; }
		}

		public bool isPlaced
		{
			get { return m_isPlaced; }
		}

		/// <summary>A placed piece sits where it belongs.</summary>
		public bool isInCorrectPlace
		{
			get { return m_isPlaced; }
		}

		/// <summary>Ties the piece to its board, its game and the game's UI.</summary>
		protected void SetupPiece(Board board, float width, float height)
		{
			m_ownerBoard = board;
			m_pieceWidth = width;
			m_pieceHeight = height;
			m_rectTransform = GetComponent<RectTransform>();
			m_gameControl = GameController.instance;
			m_uiLayer = m_gameControl != null ? m_gameControl.uiLayer : UILayer.Find();
			m_toolBox = m_gameControl != null ? m_gameControl.toolBox : null;
			m_clickToSnap = board.clickToPlace;
		}

		/// <summary>Makes the preview drag item (in the tray) and the game drag item (this piece).</summary>
		protected void SetupDragItems(GameObject previewContainer, GameObject dragIcon)
		{
			m_previewDragItem = previewContainer.GetComponent<DragItem>();
			if (m_previewDragItem == null)
			{
				m_previewDragItem = previewContainer.AddComponent<DragItem>();
			}
			m_previewDragItem.m_dragIcon = dragIcon;
			m_previewDragItem.m_successInsideDropZone = false;
			m_previewDragItem.m_dropZone = m_toolBox != null ? m_toolBox.GetComponent<RectTransform>() : null;
			m_previewDragItem.BeginDrag += OnStartDrag;
			m_previewDragItem.DropFail += OnDropPreviewItemFail;
			m_previewDragItem.Click += OnPreviewItemClick;

			m_gameDragItem = gameObject.GetComponent<DragItem>();
			if (m_gameDragItem == null)
			{
				m_gameDragItem = gameObject.AddComponent<DragItem>();
			}
			m_gameDragItem.m_dragIcon = gameObject;
			m_gameDragItem.m_successInsideDropZone = true;
			m_gameDragItem.m_dropZone = m_previewDragItem.m_dropZone;
			m_gameDragItem.BeginDrag += OnStartGameDrag;
			m_gameDragItem.DropSuccess += OnDropGameItemSuccess;
			m_gameDragItem.DropFail += OnDropGameItemFail;
		}

		public void PlacePieceOnTop()
		{
			transform.SetAsLastSibling();
		}

		/// <summary>The piece's area, in world units.</summary>
		public float GetArea()
		{
			Vector3 scale = transform.lossyScale;
			return m_pieceWidth * Mathf.Abs(scale.x) * m_pieceHeight * Mathf.Abs(scale.y);
		}

		/// <summary>How much of the piece, where it is now, would cover it if it stood at the given world position.</summary>
		public float GetOverlapWithPosition(Vector2 position)
		{
			Vector3 scale = transform.lossyScale;
			float width = m_pieceWidth * Mathf.Abs(scale.x);
			float height = m_pieceHeight * Mathf.Abs(scale.y);
			Vector2 current = transform.position;
			float overlapX = Mathf.Max(0f, width - Mathf.Abs(current.x - position.x));
			float overlapY = Mathf.Max(0f, height - Mathf.Abs(current.y - position.y));
			return overlapX * overlapY;
		}

		public virtual void OnPointerClick(PointerEventData pointerEventData)
		{
		}

		/// <summary>The preview is taken out of the tray: its slot empties while it is dragged.</summary>
		public virtual void OnStartDrag(PointerEventData pointerEvent)
		{
			if (m_previewDragItem != null && m_previewDragItem.image != null)
			{
				m_previewDragItem.image.enabled = false;
			}
		}

		private void OnStartGameDrag(PointerEventData pointerEvent)
		{
			PlacePieceOnTop();
		}

		/// <summary>The preview went back into the tray.</summary>
		public virtual void OnDropPreviewItemFail(PointerEventData pointerEvent)
		{
			if (m_previewDragItem != null && m_previewDragItem.image != null)
			{
				m_previewDragItem.image.enabled = true;
			}
		}

		/// <summary>The piece was dropped on the board (not in the tray).</summary>
		public virtual void OnDropGameItemFail(PointerEventData pointerEvent)
		{
		}

		/// <summary>The piece was dropped back into the tray.</summary>
		public virtual void OnDropGameItemSuccess(PointerEventData pointerEvent)
		{
		}

		public virtual void OnPreviewItemClick(PointerEventData pointerEvent)
		{
		}
	}
}
