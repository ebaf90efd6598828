/*
 * Builds one jigsaw piece on a UI board and handles how the player moves, rotates, snaps and
 * groups it. Initialize cuts the piece's sprite out of the board texture through a mask, makes a
 * hidden drag icon and a tray preview, and registers the piece with the board. Dropping the
 * preview or the piece runs OnDropGameItemFail: the piece tweens to its target when close enough
 * and unrotated, and OnPieceSnap then raises PiecePlaced; otherwise it joins matching neighbours
 * into a JigsawChunk or is pushed back inside the UI layer. On levels with rotation, clicking an
 * unplaced piece attaches UILayer's shared RotationGizmo, whose events drive the piece until
 * Deselected removes the handlers. m_gizmoRotation keeps the gizmo's orientation for this piece
 * between selections.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Puzzles.V1.DataTypes;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{

    /// <summary>
    /// Stays inactive after Initialize until its preview is dropped or clicked, and locks itself
    /// through its own PiecePlaced handler.
    /// </summary>
    public class JigsawPiece : Piece
    {
        #region Public Classes
        /// <summary>
        /// Signature shared by PieceCreated and PiecePlaced; the argument is the piece raising the
        /// event.
        /// </summary>
        public delegate void PieceEventHandler(JigsawPiece piece);
        #endregion

        #region Public Events
        /// <summary>Occurs when a jigsaw piece gets created.</summary>
        public event PieceEventHandler	PieceCreated;
        /// <summary>Occurs when a jigsaw piece gets placed.</summary>
        public event PieceEventHandler	PiecePlaced;
        #endregion

        #region Private Fields
        private Rect m_boardChunk;
        /// <summary>
        /// Rotation captured right after Initialize parents the piece to the board;
        /// OnDropGameItemSuccess restores it when the piece goes back to the toolbox.
        /// </summary>
        private Vector3 m_originalRotation;
        /// <summary>
        /// Created in Initialize with the piece's sprite and material; shown only while the preview
        /// is dragged out of the tray.
        /// </summary>
        private GameObject dragPieceGo;
        private Image m_image;
        /// <summary>
        /// Gizmo and piece rotations at the start of a gizmo rotation; RotationGizmo_OnRotate
        /// applies the gizmo's change since then to the piece.
        /// </summary>
        private Quaternion m_startGizmoRotation;
        private Quaternion m_startPieceRotation;
        /// <summary>
        /// Grid coordinates on the board; worldPosition turns them into the spot the piece must
        /// reach.
        /// </summary>
        private Vector2Int m_pieceCoordinates;
        /// <summary>
        /// When false, AddPieceToChunk does nothing and RelocatePiecesToEachOther moves only the
        /// dropped piece, so snapped pieces are aligned but not grouped.
        /// </summary>
        private bool m_isChunkFunctionalityEnabled = true;
        private EdgesConfiguration m_edgeDefinition = new EdgesConfiguration();
        /// <summary>
        /// Filled only through SetNeighbor, in call order; SnapToOtherPieces and the side-count
        /// helpers read it.
        /// </summary>
        private List<JigsawPiece> m_neighborPieces = new List<JigsawPiece>();
        /// <summary>
        /// Passed to the gizmo on each click so it reopens where it was left; updated after a
        /// rotation ends or a click, reset to identity when the piece returns to the toolbox.
        /// </summary>
        private Quaternion m_gizmoRotation = Quaternion.identity;
        /// <summary>
        /// Main rect size plus per-edge extents; read when building the sprite, the image size and
        /// its pivot.
        /// </summary>
        private PieceSize m_size = new PieceSize();
        #endregion

        #region Public Properties

        /// <summary>Returns the edge definition of this piece.</summary>
        public EdgesConfiguration	edgeDefinition { get { return m_edgeDefinition; } }

        /// <summary>The board the piece belongs to.</summary>
        public JigsawBoard	board { get { return (m_ownerBoard as JigsawBoard); } protected set { m_ownerBoard = value; } }

        /// <summary>The set of neighbors of this piece.</summary>
        public List<JigsawPiece>	neighbors { get { return m_neighborPieces; } }

        /// <summary>
        /// Holds the world position of the piece
        /// </summary>
        public virtual Vector2 worldPosition
        {
            // The target spot on the board, not where the piece is now; every snap distance and
            // offset in this class is measured against it.
            get
            {
                return board.GetPieceWorldPosition(m_pieceCoordinates);
            }
        }

        #endregion

        #region Public Overrides

        /// <summary>
        /// Does nothing unless a UILayer exists, the piece is not placed and the current level
        /// enables rotation.
        /// </summary>
        public override void OnPointerClick(PointerEventData pointerEventData)
        {

            UILayer uiLayer = UILayer.Find();
            if (uiLayer != null)
            {
                if (!m_isPlaced && board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation)
                {
                    
                    // Raises the piece above its siblings before the gizmo is attached to it.
                    PlacePieceOnTop();
                    // Reparents the shared gizmo under the UI layer keeping its world position,
                    // then resets its scale.
                    uiLayer.rotationGizmo.transform.SetParent(uiLayer.transform, true);
                    uiLayer.rotationGizmo.transform.localScale = Vector3.one;
                    // Hands the gizmo this piece's rect, the board transform and the rotation
                    // stored from the last time it was used on this piece.
                    uiLayer.rotationGizmo.Set(GetComponent<RectTransform>(), m_ownerBoard.transform, m_gizmoRotation);
                    // Handlers stay attached until the gizmo raises Deselected, which calls
                    // RotationGizmo_OnDeselect.
                    SubscribeToRotationGizmoEvents(uiLayer.rotationGizmo);
                }
                
            }
        }

        #endregion

        /// <summary>
        /// Has to match UnsubscribeFromRotationGizmoEvents handler for handler, or the shared gizmo
        /// keeps driving this piece after it moves to another one.
        /// </summary>
        private void SubscribeToRotationGizmoEvents(RotationGizmo rg) 
        {
            rg.RotationStart += RotationGizmo_OnRotationStart;
            rg.Rotate += RotationGizmo_OnRotate;
            rg.RotationEnd += RotationGizmo_OnRotationEnd;
            rg.Deselected += RotationGizmo_OnDeselect;
            rg.BeginMove += RotationGizmo_OnBeginMove;
            rg.Move += RotationGizmo_OnMove;
            rg.EndMove += RotationGizmo_OnEndMove;
            rg.Click += RotationGizmo_OnClick;
        }

        /// <summary>
        /// Removes all eight handlers added in SubscribeToRotationGizmoEvents.
        /// </summary>
        private void UnsubscribeFromRotationGizmoEvents(RotationGizmo rg) 
        {
            rg.RotationStart -= RotationGizmo_OnRotationStart;
            rg.Rotate -= RotationGizmo_OnRotate;
            rg.RotationEnd -= RotationGizmo_OnRotationEnd;
            rg.Deselected -= RotationGizmo_OnDeselect;
            rg.BeginMove -= RotationGizmo_OnBeginMove;
            rg.Move -= RotationGizmo_OnMove;
            rg.EndMove -= RotationGizmo_OnEndMove;
            rg.Click -= RotationGizmo_OnClick;
        }

        //Defines the Pivot Point by which the Image rotates, adjustment is needed because of the actual transparent part of the sprite
        private Vector2    GetImagePivot()
        {
            // Starts at (1,1), shifts by each extent as a fraction of the total size, then halves.
            // With left extent 20, right 0 and TotalSize.x 120: x = (1 + 20/120) * 0.5 ≈ 0.583,
            // which is 70 of 120 px from the left edge, the middle of the 100 px right of the
            // extent.
            var pivot = Vector2.one;
            //adjust the sprite coordinates to mask the unrequired extents
			pivot.x -= m_size.extents[EdgeEnum.Right] / m_size.TotalSize.x;
			pivot.y -= m_size.extents[EdgeEnum.Top] / m_size.TotalSize.y;
			pivot.x += m_size.extents[EdgeEnum.Left] / m_size.TotalSize.x;
			pivot.y += m_size.extents[EdgeEnum.Bottom] / m_size.TotalSize.y;
            // 0.5 for origin pivot at the center of the image
            return pivot * 0.5f;
        }

        //Adds the image to piece with position on texture and Mask
        private void SetupMainSprite(Texture2D mainTexture, Texture2D maskTexture, Vector2Int pieceCoordsInTexture)
        {
            //Defines the piece in the main texture (for the drawing sprite uv's)
			Rect r = new Rect(
                pieceCoordsInTexture.x - m_size.extents[EdgeEnum.Left],
                pieceCoordsInTexture.y - m_size.extents[EdgeEnum.Bottom],
                m_size.mainRectSize.x + m_size.extents[EdgeEnum.Right] + m_size.extents[EdgeEnum.Left],
                m_size.mainRectSize.y + m_size.extents[EdgeEnum.Bottom] + m_size.extents[EdgeEnum.Top]);
            //Creates shared Material for this piece
            Material materialMain = new Material(Shader.Find("Custom/MaskedSpriteRender"));

            //Remapping the UV and saving in the shared material
            Vector4 normalizedRect = new Vector4(
                pieceCoordsInTexture.x / (float)mainTexture.width,
                pieceCoordsInTexture.y / (float)mainTexture.height,
                (pieceCoordsInTexture.x + m_size.mainRectSize.x) / (float)mainTexture.width,
                (pieceCoordsInTexture.y + m_size.mainRectSize.y) / (float)mainTexture.height);
            // _MainRect is the main rect without extents in 0..1 texture space; with x 200, width
            // 100 and a 1000 px texture it spans 0.2 to 0.3. A new Material is made on each call
            // and released in OnDestroy.
            materialMain.SetTexture("_MaskTex", maskTexture);
            materialMain.SetVector("_MainRect", normalizedRect);

            // The sprite rect r includes the extents, so it starts left and below
            // pieceCoordsInTexture by the left and bottom extents.
            Sprite piecesprite = Sprite.Create(mainTexture, r, Vector2.one * 0.5f);
            piecesprite.name = "JigsawPiece_" + mainTexture.name;
            // Adds the Image to this GameObject; Initialize copies its sprite, material, size and
            // pivot to the drag icon and preview, so this must run first.
            m_image = gameObject.AddComponent<Image>();
            m_image.sprite = piecesprite;
            m_image.material = materialMain;
            //Resize Image size to include extents
            m_image.rectTransform.sizeDelta = new Vector2(
			    m_size.mainRectSize.x + m_size.extents[EdgeEnum.Right] + m_size.extents[EdgeEnum.Left],
			    m_size.mainRectSize.y + m_size.extents[EdgeEnum.Bottom] + m_size.extents[EdgeEnum.Top]);
            // Centre anchors make sizeDelta the full image size instead of a stretch offset.
            m_image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);

            //Adjust Pivot point
            m_image.rectTransform.pivot = GetImagePivot();
        }

        /// <summary>
        /// Makes the piece: its part of the board picture (cut by the mask), its preview in the tray
        /// and the icon dragged out of it; then adds it to the board and tells that it was created.
        /// </summary>
        public void Initialize(JigsawBoard board, EdgesConfiguration edges, Vector2Int coords, PieceSize size, Texture2D maskTexture, Vector2Int positionInTexture)
        {
            // Edges, coordinates and size are stored first because SetupMainSprite, GetImagePivot
            // and SetupPiecePreview read them.
            m_edgeDefinition = edges;
            m_pieceCoordinates = coords;
            m_size = size;
            SetupPiece(board, size.mainRectSize.x, size.mainRectSize.y);
            // The level's snap fraction, used by SnapToOtherPieces to test overlap.
            m_amountToSnap = board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(board.levelIndex).m_amountToSnap;

            // Passing false keeps the piece's local position, rotation and scale as they are under
            // the new parent.
            gameObject.transform.SetParent(board.transform, false);
            // Read after parenting, so this is the world rotation under the board.
            m_originalRotation = gameObject.transform.rotation.eulerAngles;
            SetupMainSprite(board.boardTexture, maskTexture, positionInTexture);

            // the icon that follows the pointer while the preview is dragged out of the tray
            dragPieceGo = new GameObject(name + "_Drag");
            // The icon uses the same sprite and Material objects as the piece, so the ones
            // OnDestroy frees are the icon's too.
            Image dragImage = dragPieceGo.AddComponent<Image>();
            dragImage.sprite = m_image.sprite;
            dragImage.material = m_image.material;
            // Without raycasts the icon does not catch pointer events under the pointer while it
            // is dragged.
            dragImage.raycastTarget = false;
            dragImage.rectTransform.sizeDelta = m_image.rectTransform.sizeDelta;
            dragImage.rectTransform.pivot = m_image.rectTransform.pivot;
            // Parented to the board and hidden until OnStartDrag shows it.
            dragPieceGo.transform.SetParent(board.transform, false);
            dragPieceGo.SetActive(false);

            // The preview gets the piece's sprite only when the loaded prefab has an Image.
            GameObject preview = SetupPiecePreview();
            Image previewImage = preview.GetComponent<Image>();
            if (previewImage != null)
            {
                previewImage.sprite = m_image.sprite;
            }
            SetupDragItems(preview, dragPieceGo);
            // Dropping the preview on the board shows the piece through OnDropPreviewItemSuccess.
            m_previewDragItem.DropSuccess += OnDropPreviewItemSuccess;

            // the piece shows on the board once dropped there
            gameObject.SetActive(false);

            // Subscribed before the board and PieceCreated listeners see the piece, so
            // OnPiecePlace runs before any handler added later.
            PiecePlaced += OnPiecePlace;
            // Registers in board.pieces, which SnapToOtherPieces scans.
            board.AddPiece(this);

            // The null check skips the call when no handler is attached.
            if (PieceCreated != null)
            {
                PieceCreated(this);
            }
        }

        //Destroying materials created for each piece
        private void OnDestroy()
        {
            // The sprite and material were created at runtime in SetupMainSprite and are not freed
            // with the GameObject, so they are destroyed here; m_image is cleared after.
            if (m_image)
            {
                Destroy(m_image.material);
                Destroy(m_image.sprite);
                m_image = null;
            }
        }


        /// <summary>
        /// The drag icon is shown before the base class starts the drag.
        /// </summary>
        public override void OnStartDrag(PointerEventData pointerEvent)
        {
            dragPieceGo.SetActive(true);
            base.OnStartDrag(pointerEvent);
        }

        /// <summary>
        /// Hides the icon again when the preview is dropped somewhere that does not accept it.
        /// </summary>
        public override void OnDropPreviewItemFail(PointerEventData pointerEvent)
        {
            dragPieceGo.SetActive(false);
            base.OnDropPreviewItemFail(pointerEvent);
        }

        /// <summary>
        /// Loads the preview prefab by name from Resources and adds a Shadow offset 2 right and 2
        /// down. Each edge type moves the LayoutElement min size, then both sizes are capped at the
        /// prefab's own values, so the preview can shrink but never grow. Example: min width 100
        /// with right NoCut and left CutIn gives 100 - 20 - 40 = 40; with both sides CutOut it
        /// gives 180, capped back to 100.
        /// </summary>
        private GameObject SetupPiecePreview()
		{
            GameObject previewContainer = Instantiate(Resources.Load(PREVIEW_CONTAINER_NAME)) as GameObject;
            m_shadow = previewContainer.AddComponent<Shadow>();
            m_shadow.effectDistance = new Vector2(2,-2);
            if (previewContainer != null)
            {
                LayoutElement le = previewContainer.GetComponent<LayoutElement>();

                if (le != null)
                {
                    float prevWidth = le.minWidth;
                    float prevHeight = le.minHeight;

                    //Top Side
                    if (m_edgeDefinition[EdgeEnum.Top] == EdgeTypeEnum.CutIn)
                    {
                        le.minHeight -= 30;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Top] == EdgeTypeEnum.CutOut)
                    {
                        le.minHeight += 30;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Top] == EdgeTypeEnum.NoCut)
                    {
                        le.minHeight -= 15f;
                    }

                    //Right Side
                    if (m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.CutIn)
                    {
                        le.minWidth -= 40;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.CutOut)
                    {
                        le.minWidth += 40;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.NoCut)
                    {
                        le.minWidth -= 20;
                    }

                    //Bottom Side
                    if (m_edgeDefinition[EdgeEnum.Bottom] == EdgeTypeEnum.CutIn)
                    {
                        le.minHeight -= 30;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Bottom] == EdgeTypeEnum.CutOut)
                    {
                        le.minHeight += 30;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Bottom] == EdgeTypeEnum.NoCut)
                    {
                        le.minHeight -= 15;
                    }

                    //Left Side
                    if (m_edgeDefinition[EdgeEnum.Left] == EdgeTypeEnum.CutIn)
                    {
                        le.minWidth -= 40;
                    }
                    else if (m_edgeDefinition[EdgeEnum.Left] == EdgeTypeEnum.CutOut)
                    {
                        le.minWidth += 40;

                    }
                    else if (m_edgeDefinition[EdgeEnum.Left] == EdgeTypeEnum.NoCut)
                    {
                        le.minWidth -= 20;

                    }
                    // Caps each size at its value before the edge adjustments.
                    le.minWidth = Mathf.Min(le.minWidth, prevWidth);
                    le.minHeight = Mathf.Min(le.minHeight, prevHeight);
                }
            }
            return previewContainer;
		}

        /// <summary>
        /// Appends with no duplicate check; the list's order and count are what EdgeDefinitionCheck
        /// and the side-count helpers rely on.
        /// </summary>
        public void SetNeighbor(JigsawPiece neighbor)
        {
            m_neighborPieces.Add(neighbor);
        }

        /// <summary>
        /// Shows the piece where the drag icon was dropped, hides the preview and takes it out of
        /// the tray, then runs the same snap, group and keep-on-screen logic as a drop on the
        /// board.
        /// </summary>
        private void OnDropPreviewItemSuccess(PointerEventData pointerEvent)
        {
            gameObject.SetActive(true);
            gameObject.transform.position = m_previewDragItem.m_dragIcon.transform.position;


            m_previewDragItem.gameObject.SetActive(false);
            m_previewDragItem.transform.SetParent(null);

            OnDropGameItemFail(pointerEvent);
            // A piece that is neither in its correct place nor grouped gets a simulated click,
            // which attaches the rotation gizmo on levels with rotation.
            if (!isInCorrectPlace && !m_isInChunk)
            {
                OnPointerClick(pointerEvent);
            }
        }

        /// <summary>
        /// Runs after every drop of the piece itself, and after a dropped preview.
        /// </summary>
        public override void OnDropGameItemFail(PointerEventData pointerEvent)
        {
            base.OnDropGameItemFail(pointerEvent);
            // Distance from where the piece lies now to its target spot.
            float distance = Vector2.Distance(gameObject.transform.position, worldPosition);
            // Snap threshold is the piece width times (1 - m_amountToSnap): width 100 and 0.8
            // allow up to 20.
            float pieceMinumumDistanceToSnap = m_pieceWidth - board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_amountToSnap * m_pieceWidth;
            // Read before PlacePieceOnTop and the tween, so it is the rotation the piece was
            // dropped with.
            float rotationZ = gameObject.transform.localRotation.eulerAngles.z;
            PlacePieceOnTop();

	        bool rotationOption = board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation;
			// Snaps when click-to-snap is on or the piece is close enough, but only if rotation is
			// off for the level or the piece is at about 0 degrees; a rotated piece falls through
			// to the neighbour checks.
			if (m_clickToSnap || distance <= pieceMinumumDistanceToSnap )
            {
                //Click to snap wants the piece to snap even if it is in other place (i.e when it is a full inside of a board). 
                //It needs to have his rotation reset, so no piece is flipped in a row of pieces
                if(!rotationOption || Mathf.Approximately(rotationZ, 0) ) 
                {
                    // Tweens to the target in 0.2 s; OnPieceSnap at the end raises PiecePlaced, so
                    // m_isPlaced is set only when the tween finishes.
                    gameObject.transform.DOMove(worldPosition, 0.2f).SetEase(Ease.InOutQuad).OnComplete(OnPieceSnap);
                    // Ends any gizmo drag running with this pointer event.
                    UILayer uiLayer = UILayer.Find();
                    if (uiLayer != null)
                    {
                        uiLayer.rotationGizmo.OnEndDrag(pointerEvent);
                    }
                    // Skips neighbour snapping and the screen-border correction for a piece that
                    // is moving to its target.
                    return;
                }
            }

			
        
			// Tries to join a neighbour; on success the piece is moved next to it and grouped into
			// a chunk.
			if (!m_isPlaced)
            {
                SnapToOtherPieces(this);
            }

            // A chunked piece is left where its chunk puts it; only a loose piece is pushed back
            // inside the UI layer.
            if (!m_isPlaced && !m_isInChunk)
            {
                Camera cam = m_ownerBoard.boardImage.canvas.worldCamera;
                CorrectPositionRegardingScreenBorders(cam);
            }
            
        }

        /// <summary>
        /// Clamps the loose piece inside the UI layer's rect, measured in that rect's local space
        /// around its centre. At 90 or 270 degrees width and height and the pivot axes swap; at 180
        /// the pivot is mirrored.
        /// </summary>
        private void CorrectPositionRegardingScreenBorders(Camera cam)
        {

            RectTransform uiLayerRectTransform = m_uiLayer.gameObject.GetComponent<RectTransform>();
            float rotationZ = gameObject.transform.localRotation.eulerAngles.z;
            bool isRotatedNinetyDegrees = Mathf.Approximately(rotationZ, NINETY_DEGREES) || Mathf.Approximately(rotationZ, TWO_HUNDRED_SEVENTY_DEGREES);
            bool isRotatedOneHundredEightyDegrees = Mathf.Approximately(rotationZ, ONE_HUNDRED_EIGHTY_DEGREES);

            //Properties for checking correct posisiton regarding screen borders
            float pieceHorizontalSize = isRotatedNinetyDegrees ? m_pieceHeight : m_pieceWidth;
            float pieceVerticalSize = isRotatedNinetyDegrees ? m_pieceWidth : m_pieceHeight;
            // Pivot share on each screen axis, as a fraction of the piece side lying on that axis.
            float distanceFromPivotOnXAixs = isRotatedNinetyDegrees ? m_rectTransform.pivot.y : m_rectTransform.pivot.x;
            float distanceFromPivotOnYAixs = isRotatedNinetyDegrees ? m_rectTransform.pivot.x : m_rectTransform.pivot.y;

            if (isRotatedOneHundredEightyDegrees)
            {
                distanceFromPivotOnXAixs = 1 - distanceFromPivotOnXAixs;
                distanceFromPivotOnYAixs = 1 - distanceFromPivotOnYAixs;
            }

            // Half the UI layer's size; the allowed area runs from minus to plus this margin
            // around the layer's centre.
            float screenWidthMargin = uiLayerRectTransform.sizeDelta.x / 2f;
            float screenHeightMargin = uiLayerRectTransform.sizeDelta.y / 2f;

            // check if the piece is completly inside the screen
            Vector3 wordlPieceViewport = RectTransformUtility.WorldToScreenPoint(cam, gameObject.transform.position);
            // The piece's world position goes to screen space and then into the UI layer's local
            // space so it can be compared with the margins.
            Vector2 localPiecePoint = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(uiLayerRectTransform, wordlPieceViewport, cam, out localPiecePoint);

            Vector2 movePieceBackBy = Vector2.zero;
            //left
            if (localPiecePoint.x < -screenWidthMargin + pieceHorizontalSize * distanceFromPivotOnXAixs)
            {
                // Example: margin 960, width 100, pivot 0.5: the lowest allowed x is -910, so a
                // piece at -950 moves by +40.
                movePieceBackBy.x = -(screenWidthMargin - pieceHorizontalSize * distanceFromPivotOnXAixs) - localPiecePoint.x;
            }
            //right
            if (localPiecePoint.x > screenWidthMargin - pieceHorizontalSize * (1 - distanceFromPivotOnXAixs))
            {
                // A piece wider than the area passes both tests, and this right-hand value then
                // replaces the left-hand one.
                movePieceBackBy.x = screenWidthMargin - pieceHorizontalSize * (1 - distanceFromPivotOnXAixs) - localPiecePoint.x;
            }
            //top
            if (localPiecePoint.y > screenHeightMargin - pieceVerticalSize * (1 - distanceFromPivotOnYAixs))
            {
                // Top and bottom work like right and left; when both pass, the bottom value
                // assigned later wins.
                movePieceBackBy.y = screenHeightMargin - pieceVerticalSize * (1 - distanceFromPivotOnYAixs) - localPiecePoint.y;
            }
            //bottom
            if (localPiecePoint.y < -screenHeightMargin + pieceVerticalSize * distanceFromPivotOnYAixs)
            {
                movePieceBackBy.y = -screenHeightMargin + pieceVerticalSize * distanceFromPivotOnYAixs - localPiecePoint.y;
            }

            // The offset is added to the anchored position, not to the world position used for the
            // tests.
            m_rectTransform.anchoredPosition += movePieceBackBy;
        }

        /// <summary>
        /// First collects the active neighbours of piece that are not placed. For each one at the
        /// same rotation (the chunk's rotation if grouped), the target offset between the two
        /// pieces is rotated by that angle and added to the neighbour's current position, giving
        /// where piece should lie beside it. If the overlap there exceeds area times m_amountToSnap
        /// and the link goes both ways, the pieces are aligned, grouped and the gizmo is released.
        /// </summary>
        public void SnapToOtherPieces(JigsawPiece piece)
        {
            List<JigsawPiece> connectedPieces = new List<JigsawPiece>();
            foreach (JigsawPiece connectedPiece in board.pieces)
            {
                if (!connectedPiece.gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (piece.m_neighborPieces.Contains(connectedPiece) && !connectedPiece.m_isPlaced)
                {
                    connectedPieces.Add(connectedPiece);
                }
            }

            foreach (JigsawPiece connectedPiece in connectedPieces)
            {
                float connectedPieceRotation = 0;
                float pieceRotation = 0;

                if (connectedPiece.isInChunk)
                {
                    // A grouped piece turns with its chunk, so the chunk parent's rotation is
                    // compared.
                    connectedPieceRotation = connectedPiece.transform.parent.localRotation.eulerAngles.z;
                }
                else
                {
                    connectedPieceRotation = connectedPiece.gameObject.transform.localRotation.eulerAngles.z;
                }

                if (piece.isInChunk)
                {
                    pieceRotation = piece.gameObject.transform.parent.localRotation.eulerAngles.z;
                }
                else
                {
                    pieceRotation = piece.gameObject.transform.localRotation.eulerAngles.z;
                }

                // Pieces at different rotations cannot fit together and are skipped.
                if (!Mathf.Approximately(pieceRotation, connectedPieceRotation))
                {
                    continue;
                }

                Vector2 distanceBetweenPieces = piece.worldPosition - connectedPiece.worldPosition;
                Vector2 connectedPieceNewPosition = connectedPiece.gameObject.transform.position;

                // Rotates the target offset by the shared angle: at 90 degrees, (100, 0) becomes
                // (0, 100); at 270 it becomes (0, -100); at 180 it is negated.
                if (Mathf.Approximately(pieceRotation, 0f))
                {
                    connectedPieceNewPosition += distanceBetweenPieces;
                }
                else if (Mathf.Approximately(pieceRotation, 90f))
                {
                    connectedPieceNewPosition += new Vector2(-distanceBetweenPieces.y, distanceBetweenPieces.x);
                }
                else if (Mathf.Approximately(pieceRotation, 180f))
                {
                    connectedPieceNewPosition -= distanceBetweenPieces;
                }
                else if (Mathf.Approximately(pieceRotation, 270f))
                {
                    connectedPieceNewPosition += new Vector2(distanceBetweenPieces.y, -distanceBetweenPieces.x);
                }

                // Overlap is measured for this piece at the computed position, against this
                // piece's own area.
                float overlap = GetOverlapWithPosition(connectedPieceNewPosition);
                float area = GetArea();

                if (overlap > area * m_amountToSnap)
                {
                    //Snap to pieces
                    if (piece.isInChunk)
                    {
                        JigsawChunk draggedChunk = piece.gameObject.transform.parent.GetComponent<JigsawChunk>();

                        // A neighbour already in the dragged chunk is not snapped to again.
                        if (draggedChunk != null && draggedChunk.Contains(connectedPiece))
                        {
                            continue;
                        }
                    }


                    // Both pieces must list each other; SetNeighbor calls that were one way only
                    // never snap.
                    if (connectedPiece.m_neighborPieces.Contains(piece))
                    {
                        RelocatePiecesToEachOther(piece, connectedPiece);
                        AddPieceToChunk(piece, connectedPiece);

                        DisableRotationGizmo();
                    }
                }
            }
        }

        /// <summary>
        /// Picks a neighbour's edge configuration by index for the given side, from the edges of
        /// thisPiece and piece and from how many neighbours each has. It depends on the insertion
        /// order of SetNeighbor; any index past the list's count makes the List indexer throw, so
        /// the lists need at least two entries. Sides with no branch return null.
        /// </summary>
        private EdgesConfiguration EdgeDefinitionCheck(EdgeEnum side, JigsawPiece thisPiece, JigsawPiece piece)
        {
            EdgesConfiguration configuration = null;

            if (side == EdgeEnum.Right)
            {
                if (isThreeSidePiece(thisPiece) && thisPiece.m_edgeDefinition[EdgeEnum.Top] == EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[0].m_edgeDefinition;
                }
                else
                {
                    configuration = thisPiece.m_neighborPieces[1].m_edgeDefinition;
                }
            }
            if (side == EdgeEnum.Left)
            {
                if (thisPiece.m_edgeDefinition[EdgeEnum.Top] == EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[0].m_edgeDefinition;
                }
                else
                {
                    configuration = thisPiece.m_neighborPieces[1].m_edgeDefinition;
                }
            }


            if (side == EdgeEnum.Top)
            {
                if (isTwoSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut)
                {
                    configuration = piece.m_neighborPieces[piece.m_neighborPieces.Count - 1].m_edgeDefinition;
                }
                else if (isFourSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut)
                {
                    configuration = piece.m_neighborPieces[piece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else if (isThreeSidePiece(piece) && isFourSidePiece(thisPiece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut)
                {
                    configuration = piece.m_neighborPieces[piece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else if (isThreeSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.NoCut)
                {
                    configuration = piece.m_neighborPieces[piece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else
                {
                    configuration = piece.m_neighborPieces[piece.m_neighborPieces.Count - 1].m_edgeDefinition;
                }
            }

            if (side == EdgeEnum.Bottom)
            {
                if (isThreeSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Left] == EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Left] == EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[thisPiece.m_neighborPieces.Count - 1].m_edgeDefinition;
                }
                else if (isFourSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[thisPiece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else if (isThreeSidePiece(piece) && isFourSidePiece(thisPiece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] != EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[thisPiece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else if (isThreeSidePiece(piece) && thisPiece.m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.NoCut && piece.m_edgeDefinition[EdgeEnum.Right] == EdgeTypeEnum.NoCut)
                {
                    configuration = thisPiece.m_neighborPieces[thisPiece.m_neighborPieces.Count - 2].m_edgeDefinition;
                }
                else
                {
                    configuration = thisPiece.m_neighborPieces[thisPiece.m_neighborPieces.Count - 1].m_edgeDefinition;
                }
            }

            return configuration;

        }

        /// <summary>
        /// These count tests overlap: a piece with 2 neighbours is also a three-side piece, so in
        /// EdgeDefinitionCheck the order of the branches decides which test wins.
        /// </summary>
        bool isTwoSidePiece(JigsawPiece piece)
        {
            return piece.m_neighborPieces.Count < 3;
        }

        bool isThreeSidePiece(JigsawPiece piece)
        {
            return piece.m_neighborPieces.Count < 4;
        }

        bool isFourSidePiece(JigsawPiece piece)
        {
            return piece.m_neighborPieces.Count == 4;
        }

        /// <summary>
        /// Four cases: if neither piece is grouped, a new chunk gets both; if only the dropped
        /// piece is, its chunk gets the onboard piece; if only the onboard piece is, its chunk gets
        /// the dropped piece; if both are, every piece of the dropped chunk moves into the onboard
        /// chunk and the emptied chunk's GameObject is destroyed.
        /// </summary>
        private void AddPieceToChunk(JigsawPiece droppedPiece, JigsawPiece onboardPiece)
        {
            JigsawChunk chunk = null;
            if (droppedPiece.isInChunk)
            {
                chunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();
            }

            if (m_isChunkFunctionalityEnabled)
            {
                if (!onboardPiece.m_isInChunk)
                {
                    if (!droppedPiece.m_isInChunk)
                    {
                        chunk = CreateChunk() ?? chunk;
                        chunk.AddPiece(droppedPiece);
                        chunk.AddPiece(onboardPiece);
                        onboardPiece.m_isInChunk = true;
                        droppedPiece.m_isInChunk = true;
                    }
                    else if (!chunk.Pieces.Contains(onboardPiece))
                    {
                        chunk.AddPiece(onboardPiece);
                        onboardPiece.m_isInChunk = true;
                    }
                }
                else if (onboardPiece.m_isInChunk)
                {
                    chunk = onboardPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();

                    if (!droppedPiece.isInChunk)
                    {
                        if (!chunk.Pieces.Contains(droppedPiece))
                        {
                            chunk.AddPiece(droppedPiece);
                            droppedPiece.m_isInChunk = true;
                        }
                    }
                    else
                    {
                        JigsawChunk droppedPieceChunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();

                        foreach (JigsawPiece piece in droppedPieceChunk.Pieces)
                        {
                            chunk.AddPiece(piece);
                        }
                        // The dropped chunk was emptied into the onboard chunk above and is no
                        // longer needed.
                        Destroy(droppedPieceChunk.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Places the dropped piece, or its whole chunk, around the onboard piece: each piece's
        /// target offset from the onboard piece's target is rotated by the onboard piece's angle
        /// and added to the onboard piece's current position, keeping its z.
        /// </summary>
        private void RelocatePiecesToEachOther(JigsawPiece droppedPiece, JigsawPiece onboardPiece)
        {
            // Rounding lets the exact == tests below match, so 269.99 counts as 270.
            float rotation = Mathf.Round(onboardPiece.gameObject.transform.eulerAngles.z);
            List<JigsawPiece> piecesToRelocate = new List<JigsawPiece>();
            if (m_isChunkFunctionalityEnabled && droppedPiece.isInChunk)
            {
                JigsawChunk chunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();
                piecesToRelocate = chunk.Pieces;
            }
            else
            {
                piecesToRelocate.Add(droppedPiece);
            }

            foreach (JigsawPiece piece in piecesToRelocate)
            {
                float relativePositionX = piece.worldPosition.x - onboardPiece.worldPosition.x;
                float relativePositionY = piece.worldPosition.y - onboardPiece.worldPosition.y;
                // Example at 90 degrees: offset (100, 0) becomes (0, 100); at 270 it becomes (0,
                // -100).
                if (rotation == 270f)
                {
                    float tempVar = relativePositionY;
                    relativePositionY = -relativePositionX;
                    relativePositionX = tempVar;
                }
                else if (rotation == 180f)
                {
                    relativePositionX = -relativePositionX;
                    relativePositionY = -relativePositionY;
                }
                else if (rotation == 90f)
                {
                    float tempVar = -relativePositionY;
                    relativePositionY = relativePositionX;
                    relativePositionX = tempVar;
                }
                // A lone piece keeps only the larger axis of the offset, so it lines up exactly
                // beside its neighbour; when both axes are equal, X is zeroed.
                if (piecesToRelocate.Count == 1)
                {
                    if (Mathf.Abs(relativePositionX) > Mathf.Abs(relativePositionY))
                    {
                        relativePositionY = 0f;
                    }
                    else
                    {
                        relativePositionX = 0f;
                    }
                }

                piece.gameObject.transform.position = new Vector3(onboardPiece.gameObject.transform.position.x + relativePositionX, onboardPiece.gameObject.transform.position.y + relativePositionY, onboardPiece.gameObject.transform.position.z);
            }
        }

        /// <summary>
        /// Makes an empty chunk under the piece's parent, placed at world origin with unit scale.
        /// </summary>
        private JigsawChunk CreateChunk()
        {
            GameObject newChunk = new GameObject(name + "_chunk");
            RectTransform chunkRect = newChunk.AddComponent<RectTransform>();
            JigsawChunk chunkScript = newChunk.AddComponent<JigsawChunk>();
            newChunk.transform.SetParent(gameObject.transform.parent);
            chunkRect.position = Vector3.zero;
            chunkRect.localScale = Vector3.one;
            return chunkScript;
        }

        /// <summary>
        /// The piece was dropped on the toolbox: the preview goes back under ToolSubBar/Content,
        /// the piece's drag item is hidden, rotation is restored and the gizmo released. The
        /// toolbox needs that child path, or Find returns null and the second Find throws.
        /// </summary>
        public override void OnDropGameItemSuccess(PointerEventData pointerEvent)
        {
            base.OnDropGameItemSuccess(pointerEvent);


            // Return the piece to the toolbox.
            m_previewDragItem.transform.SetParent(m_toolBox.transform.Find("ToolSubBar").Find("Content"), true);


            m_previewDragItem.gameObject.SetActive(true);
            m_previewDragItem.image.enabled = true;
            m_gameDragItem.gameObject.SetActive(false);

            // Restore rotation, it could be changed.
            transform.rotation = Quaternion.Euler(m_originalRotation);

            // If the gizmo is activated, disable it
            DisableRotationGizmo();
            // Reset so the gizmo starts unrotated the next time this piece is clicked.
            m_gizmoRotation = Quaternion.identity;
        }

        /// <summary>
        /// In click-to-snap mode, clicking the tray preview puts the piece under the pointer
        /// (converted to world space 1 unit from the camera), takes the preview out of the tray and
        /// tweens the piece to its target in 0.5 s, placing it at the end.
        /// </summary>
        public override void OnPreviewItemClick(PointerEventData pointerEvent)
        {
            base.OnPreviewItemClick(pointerEvent);
            if (m_clickToSnap)
            {
                gameObject.SetActive(true);
                var cam=board.image.canvas.worldCamera;
                var worldMousePosition=cam.ScreenToWorldPoint(new Vector3(pointerEvent.position.x,pointerEvent.position.y,1f));
                gameObject.transform.position=worldMousePosition;

                m_previewDragItem.gameObject.SetActive(false);
                m_previewDragItem.transform.SetParent(null);
                PlacePieceOnTop();
                gameObject.transform.DOMove(worldPosition, 0.5f).OnComplete(OnPieceSnap);
            }
        }
        /// <summary>
        /// Runs first on PiecePlaced: clears rotation, sets m_isPlaced (which stops later rotation,
        /// snapping and gizmo clicks), turns off dragging, plays the placed sound and makes the
        /// piece the first sibling so it is drawn under the rest.
        /// </summary>
        private void OnPiecePlace(JigsawPiece piece)
        {
            gameObject.GetComponent<RectTransform>().rotation = Quaternion.identity;
            m_isPlaced = true;
            m_gameDragItem.enabled = false;
            m_gameControl.PlayPiecePlacedAudio();
            gameObject.transform.SetAsFirstSibling();

            // If the gizmo is activated, disable it
            DisableRotationGizmo();
        }

        /// <summary>
        /// The m_isPlaced check lets PiecePlaced fire once per piece even if another snap tween
        /// ends later.
        /// </summary>
        public void OnPieceSnap()
        {
            if (!m_isPlaced)
            {
                if (PiecePlaced != null)
                {
                    PiecePlaced(this);
                }
            }
        }

        #region Rotation

        /// <summary>
        /// Deselects the shared gizmo; this piece's handlers go in RotationGizmo_OnDeselect when
        /// the gizmo raises Deselected.
        /// </summary>
        private void DisableRotationGizmo()
        {
            UILayer uiLayer = UILayer.Find();
            if (uiLayer != null)
            {
                uiLayer.rotationGizmo.Deselect();
            }
        }

        /// <summary>
        /// Resources path of the preview prefab loaded in SetupPiecePreview.
        /// </summary>
        private const string PREVIEW_CONTAINER_NAME= "JigsawPiecePreview";
        /// <summary>
        /// Step used to round rotations and for each gizmo click.
        /// </summary>
        protected const float ROTATION_SNAPPING_ANGLE = 90f;
        private const float THREE_HUNDRED_SIXTY_DEGREES = 360f;
        private const float TWO_HUNDRED_SEVENTY_DEGREES = 270f;
        private const float ONE_HUNDRED_EIGHTY_DEGREES = 180f;
        private const float NINETY_DEGREES = 90f;
        private const float ZERO_DEGREES = 0f;
        private const int NEIGHBORS_MAXIMUM = 4;

        /// <summary>
        /// Rounds an angle to the nearest multiple of 90, going up at exactly 45, and turns 360
        /// into 0. Example: 130 has remainder 40 and becomes 90; 316 has remainder 46 and becomes
        /// 360, returned as 0.
        /// </summary>
        private float GetNewRotationZ(float rotation)
        {
            float remainder = rotation % ROTATION_SNAPPING_ANGLE;
            // Check if the rotation is more than the half of the snapping angle
            float rotationZ = remainder < (ROTATION_SNAPPING_ANGLE / 2f) ? rotation - remainder : rotation + (ROTATION_SNAPPING_ANGLE - remainder);
            rotationZ = rotationZ != THREE_HUNDRED_SIXTY_DEGREES ? rotationZ : 0f;
            return rotationZ;
        }

        #endregion

        #region Callbacks

        #region Rotation

        /// <summary>
        /// Snapshots taken here are the base for every RotationGizmo_OnRotate until the next start.
        /// </summary>
        private void RotationGizmo_OnRotationStart(RotationGizmo sender, Transform gizmoTransform)
        {
            m_startGizmoRotation = gizmoTransform.rotation;
            m_startPieceRotation = transform.rotation;
        }

        private void RotationGizmo_OnRotate(RotationGizmo sender, Transform gizmoTransform)
        {
            if (!m_isPlaced)
            {
                // Applies the gizmo's rotation since the start to the piece's start rotation;
                // ignored once the piece is placed.
                transform.rotation = m_startPieceRotation * (Quaternion.Inverse(m_startGizmoRotation) * gizmoTransform.rotation);
            }
        }

        /// <summary>
        /// Rounds both the piece and the gizmo to 90-degree steps. Distance and angle are taken
        /// before rounding; if the piece is within snap distance and was within m_rotationAngle of
        /// 0 on either side of 360 (with 10, both 355 and 8 qualify), the gizmo's drag is ended
        /// through OnEndDrag.
        /// </summary>
        public void RotationGizmo_OnRotationEnd(RotationGizmo sender, Transform gizmoTransform)
        {
            float distancia = Vector2.Distance(transform.position, worldPosition);
            float pieceMinumumDistanceToSnap = m_pieceWidth - board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_amountToSnap * m_pieceWidth;
            
            float rotationZ = gameObject.transform.localRotation.eulerAngles.z;
            float newRotationZ = GetNewRotationZ(rotationZ);

            transform.localRotation = Quaternion.Euler(0f, 0f, newRotationZ);

            float newGizmoRotationZ = GetNewRotationZ(gizmoTransform.eulerAngles.z);
            gizmoTransform.localRotation = Quaternion.Euler(0f, 0f, newGizmoRotationZ);

            float rotationAngle = board.activity.GetLevel<DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotationAngle;
            if (distancia <= pieceMinumumDistanceToSnap )
			{
				if (rotationZ >= THREE_HUNDRED_SIXTY_DEGREES - rotationAngle || rotationZ <= rotationAngle) 
				{
					// The null check skips the call when PiecePlaced has no handlers.
					if( PiecePlaced != null )
					{
						sender.OnEndDrag(null);
					}
				}
			}

            // Stored so the next click reopens the gizmo at this angle.
            m_gizmoRotation = gizmoTransform.rotation;
        }

        /// <summary>
        /// Unsubscribes from the gizmo found through UILayer, not from the sender.
        /// </summary>
        private void RotationGizmo_OnDeselect(RotationGizmo sender)
        {
            UILayer uiLayer = UILayer.Find();
            UnsubscribeFromRotationGizmoEvents(uiLayer.rotationGizmo);
        }

        #endregion

        #region Move

        /// <summary>
        /// Dragging the gizmo moves the piece through its own drag item, so dropping the gizmo ends
        /// with the usual drop handling of the piece.
        /// </summary>
        private void RotationGizmo_OnBeginMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnBeginDrag(pointerData);
        }

        private void RotationGizmo_OnMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnDrag(pointerData);
        }

        private void RotationGizmo_OnEndMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnEndDrag(pointerData);
        }

        #endregion

        /// <summary>
        /// A click turns the piece -90 degrees about its own forward axis and the gizmo by the same
        /// amount, then stores the gizmo's angle.
        /// </summary>
        private void RotationGizmo_OnClick(RotationGizmo sender, BaseEventData pointerEvent)
        {
            transform.rotation = transform.rotation * Quaternion.AngleAxis(-ROTATION_SNAPPING_ANGLE, transform.forward);
            sender.AddRotation(-ROTATION_SNAPPING_ANGLE);
            m_gizmoRotation = sender.transform.rotation;
        }

        #endregion
    }
}
