using System;
using CYDAVIK.DalneTia.Activities.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Cutout
{
    /// <summary>
    /// A cutout piece: a picture cut from the board's picture. Dropped near a spot registered for its
    /// piece id (pieces with the same id may take each other's spots), it snaps there and is placed.
    /// </summary>
    public class CutoutPiece : Piece
    {
        private const float PREVIEW_SIZE = 130f;
        private const float SNAP_TIME = 0.2f;

        public event Action<CutoutPiece> PieceCreated;
        public event Action<CutoutPiece> PiecePlaced;

        private PieceInfo m_pieceInfo;
        private Image m_image;
        private GameObject m_dragIcon;

        public CutoutBoard board
        {
            get { return m_ownerBoard as CutoutBoard; }
        }

        public PieceInfo pieceInfo
        {
            get { return m_pieceInfo; }
        }

        public void Initialize(CutoutBoard board, PieceInfo info, int index)
        {
            m_pieceInfo = info;
            Texture2D texture = board.pieceTextures[index];
            SetupPiece(board, texture.width, texture.height);

            gameObject.transform.SetParent(board.transform, false);
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f);
            m_image = gameObject.AddComponent<Image>();
            m_image.sprite = sprite;
            m_image.rectTransform.sizeDelta = new Vector2(m_pieceWidth, m_pieceHeight);

            // the icon that follows the pointer while the preview is dragged out of the tray
            m_dragIcon = new GameObject(name + "_Drag");
            Image dragImage = m_dragIcon.AddComponent<Image>();
            dragImage.sprite = sprite;
            dragImage.raycastTarget = false;
            dragImage.rectTransform.sizeDelta = new Vector2(m_pieceWidth, m_pieceHeight);
            m_dragIcon.transform.SetParent(board.transform, false);
            m_dragIcon.SetActive(false);

            GameObject preview = new GameObject(name + "_Preview");
            Image previewImage = preview.AddComponent<Image>();
            previewImage.sprite = sprite;
            previewImage.preserveAspect = true;
            LayoutElement layout = preview.AddComponent<LayoutElement>();
            layout.minWidth = PREVIEW_SIZE;
            layout.minHeight = PREVIEW_SIZE;
            SetupDragItems(preview, m_dragIcon);
            m_previewDragItem.DropSuccess += OnDropPreviewItemSuccess;

            board.positionRegistry.RegisterPositionForPiece(info.m_pieceId, new Vector2(info.m_X, info.m_Y));

            // the piece shows on the board once dropped there
            gameObject.SetActive(false);

            board.AddPiece(this);

            if (PieceCreated != null)
            {
                PieceCreated(this);
            }
        }

        private void OnDropPreviewItemSuccess(PointerEventData pointerEvent)
        {
            gameObject.SetActive(true);
            gameObject.transform.position = m_previewDragItem.m_dragIcon.transform.position;
            m_previewDragItem.gameObject.SetActive(false);
            m_previewDragItem.transform.SetParent(null);
            PlacePieceOnTop();

            TryPlace();
        }

        public override void OnDropGameItemFail(PointerEventData pointerEvent)
        {
            base.OnDropGameItemFail(pointerEvent);
            TryPlace();
        }

        public override void OnDropGameItemSuccess(PointerEventData pointerEvent)
        {
            base.OnDropGameItemSuccess(pointerEvent);

            // back into the tray
            m_toolBox.AddToContainer(m_previewDragItem.transform);
            m_previewDragItem.gameObject.SetActive(true);
            m_previewDragItem.image.enabled = true;
            gameObject.SetActive(false);
        }

        public override void OnPreviewItemClick(PointerEventData pointerEvent)
        {
            base.OnPreviewItemClick(pointerEvent);
            if (m_clickToSnap && !m_isPlaced)
            {
                Vector2 position = board.positionRegistry.PopPositionForPieceAny(m_pieceInfo.m_pieceId);
                gameObject.SetActive(true);
                gameObject.transform.position = m_previewDragItem.transform.position;
                m_previewDragItem.gameObject.SetActive(false);
                m_previewDragItem.transform.SetParent(null);
                PlacePieceOnTop();
                SnapTo(position);
            }
        }

        /// <summary>Snaps the piece to a free spot of its id near where it was dropped.</summary>
        private void TryPlace()
        {
            if (m_isPlaced)
            {
                return;
            }

            Vector3 scale = transform.lossyScale;
            float snapDistance = Mathf.Max(m_pieceWidth * Mathf.Abs(scale.x), m_pieceHeight * Mathf.Abs(scale.y)) * 0.5f;
            Vector2 current = transform.position;
            Vector2? position = board.positionRegistry.PopPositionForPiece(m_pieceInfo.m_pieceId,
                p => Vector2.Distance(current, board.PiecePositionToWorld(this, p)) <= snapDistance);

            if (position.HasValue)
            {
                SnapTo(position.Value);
            }
        }

        private void SnapTo(Vector2 boardPosition)
        {
            m_isPlaced = true;
            m_gameDragItem.enabled = false;
            Vector2 worldPosition = board.PiecePositionToWorld(this, boardPosition);
            gameObject.transform.DOMove(worldPosition, SNAP_TIME).SetEase(Ease.InOutQuad).OnComplete(OnPieceSnap);
        }

        private void OnPieceSnap()
        {
            m_gameControl.PlayPiecePlacedAudio();

            if (PiecePlaced != null)
            {
                PiecePlaced(this);
            }
        }
    }
}
