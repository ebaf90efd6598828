/*
 * Groups several jigsaw pieces under one RectTransform so they drag, rotate and snap as one unit.
 * AddPiece reparents each piece to the chunk and recentres the chunk on the pieces' mean position.
 * Drag input comes either from the event system directly or relayed from the shared rotation
 * gizmo, whose events the chunk subscribes to on click and drops on deselect or placement. On drag
 * end the chunk is clamped to the screen, then a coroutine snaps it to neighbours and, if close
 * enough to its target, marks it placed and raises ChunkPlaced. Awake must run before AddPiece,
 * since it creates the piece list and caches the rect.
 */
using System.Linq;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public sealed class JigsawChunk : JigsawPiece, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		#region Events

		/// <summary>
		/// Событие - кусок занят
		/// </summary>
		public delegate void ChunkPlacedDelegate(JigsawChunk chunk);
		/// <summary>
		/// Awake subscribes OnChunkPlace first, so external listeners run after the chunk has
		/// already snapped its pieces and released the gizmo.
		/// </summary>
		public event ChunkPlacedDelegate ChunkPlaced;

		#endregion

		/// <summary>
		/// Offset from the pointer's world point to the chunk position, captured at drag start so
		/// the chunk keeps its grip point instead of jumping under the pointer.
		/// </summary>
		[SerializeField]
		private Vector3 m_takeDeltaPosition;
		/// <summary>
		/// Mean local position of the pieces inside the chunk, written by
		/// CalculateDeltaBetweenPieces.
		/// </summary>
		[SerializeField]
		private Vector3 m_deltaBetweenChunks;
		[SerializeField]
		private List<JigsawPiece> m_pieces;

		private RectTransform rect;
		public List<JigsawPiece> Pieces { get { return m_pieces; } }

		#region Eventhandlers

		/// <summary>
		/// Reads the board from the first piece, so the chunk needs at least one piece before it
		/// can be clicked.
		/// </summary>
		public override void OnPointerClick (PointerEventData pointerEventData)
		{
			UILayer l_uiLayer = UILayer.Find();
			JigsawBoard board = m_pieces[0].board;
			
			int index = m_pieces[0].board.levelIndex;
			
			// The gizmo is attached only when the UI layer exists, the chunk is not yet placed and
			// the current level enables rotation.
			if (l_uiLayer != null && !m_isPlaced && board.activity.GetLevel<JigsawLevel>(index).m_rotation)
			{
				CalculateDeltaBetweenPieces();
				l_uiLayer.rotationGizmo.transform.SetParent(l_uiLayer.transform, true);
				l_uiLayer.rotationGizmo.transform.localScale = Vector3.one;
				l_uiLayer.rotationGizmo.Set(GetComponent<RectTransform>(),
					board.transform, new Quaternion());
				SubscribeToRotationGizmoEvents(l_uiLayer.rotationGizmo);
			}
		}

		/// <summary>
		/// Dropping the handlers here stops later gizmo moves and rotations from driving this
		/// chunk.
		/// </summary>
		private void RotationGizmo_OnDeselect (RotationGizmo sender)
		{
			UILayer l_uiLayer = UILayer.Find();
			
			if(l_uiLayer != null)
			{
				UnsubscribeFromRotationGizmoEvents(l_uiLayer.rotationGizmo);
			}
		}

		private void SubscribeToRotationGizmoEvents(RotationGizmo rg)
		{
			rg.Rotate 		+= RotationGizmo_OnRotate;
			rg.RotationEnd 	+= RotationGizmo_OnRotationEnd;
			rg.Deselected 	+= RotationGizmo_OnDeselect;
			
			rg.BeginMove 	+= RotationGizmo_OnBeginMove;
			rg.Move 		+= RotationGizmo_OnMove;
			rg.EndMove 		+= RotationGizmo_OnEndMove;
			
			rg.Click		+= RotationGizmo_OnClick;
		}

		private void UnsubscribeFromRotationGizmoEvents(RotationGizmo rg)
		{
			rg.Rotate 		-= RotationGizmo_OnRotate;
			rg.RotationEnd 	-= RotationGizmo_OnRotationEnd;
			rg.Deselected 	-= RotationGizmo_OnDeselect;
			
			rg.BeginMove 	-= RotationGizmo_OnBeginMove;
			rg.Move 		-= RotationGizmo_OnMove;
			rg.EndMove 		-= RotationGizmo_OnEndMove;
			
			rg.Click 		-= RotationGizmo_OnClick;
		}

		#region DragHandlers

		/// <summary>
		/// Example: chunk at (2,1,0) and pointer at world (1.5,1,0) give an offset of (0.5,0,0);
		/// OnDrag with the pointer at (3,2,0) then puts the chunk at (3.5,2,0).
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			if(!m_isPlaced)
			{
				m_pieces[0].OnStartDrag(eventData);
				var deltaMousePosition = Camera.main.ScreenToWorldPoint(eventData.position);
				m_takeDeltaPosition = gameObject.transform.position - deltaMousePosition;
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if(!m_isPlaced)
			{
				var deltaMousePosition = Camera.main.ScreenToWorldPoint(eventData.position);
				gameObject.transform.position = deltaMousePosition + m_takeDeltaPosition;
			}
		}

		private void TrySnapAndHold()
		{
			foreach (var piece in m_pieces)
			{
				if (piece.gameObject.transform.eulerAngles.z <= 5 && ((Vector2)piece.gameObject.transform.position - piece.worldPosition).magnitude < piece.pieceWidth )
				{
					foreach (var p in m_pieces)
					{
						p.gameObject.transform.position = piece.worldPosition;
					}

					m_isPlaced = true;
					if (this.ChunkPlaced != null)
					{
						this.ChunkPlaced(this);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Converts the pointer to world space at depth 1, defers the check to the end of the
		/// frame, then snaps to neighbours before testing the target.
		/// </summary>
		private System.Collections.IEnumerator Place(PointerEventData eventData)
		{
			var pos = eventData.position;
			pos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1));
			yield return new WaitForEndOfFrame();

			SnapToOtherChunksAndPieces();

			// Tests the pointer position, not the chunk position: some piece's target must be
			// within that piece's width of the pointer, and that piece must be tilted at most 5
			// degrees.
			if (m_pieces.Any(p => Vector2.Distance(pos, p.worldPosition) < p.pieceWidth
					&& p.gameObject.transform.eulerAngles.z <= 5))
			{
				// Each piece moves to its own target, so the whole chunk lands in its solved
				// layout.
				m_pieces.ForEach(piece =>
				{
					piece.gameObject.transform.position = (piece.worldPosition);
				});

				m_isPlaced = true;
				if (this.ChunkPlaced != null)
				{
					this.ChunkPlaced(this);
				}
			}
		}

		/// <summary>
		/// Clamping happens before the coroutine starts, so Place sees the corrected position.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			if(!m_isPlaced)
			{
				var cam = m_pieces[0].board.boardImage.canvas.worldCamera;
				CorrectPositionRegardingScreenBorders(cam);
				StartCoroutine(Place(eventData));
			}
		}

		#endregion

		/// <summary>
		/// Mean of the pieces' target positions; targets (0,0) and (2,4) give (1,2). With no pieces
		/// both sums divide by zero and yield NaN.
		/// </summary>
		public override Vector2 worldPosition
		{
			get
			{
				var position = Vector2.zero;
				foreach (var piece in Pieces)
				{
					position.x += piece.worldPosition.x;
					position.y += piece.worldPosition.y;
				}
				position.x = position.x / m_pieces.Count;
				position.y = position.y / m_pieces.Count;

				return position;
			}
		}

		#endregion

		#region Public

		/// <summary>
		/// Init chunk with parameters
		/// </summary>
		public void Initialize( JigsawBoard board,
								params JigsawPiece[] pieces)
		{
			// The board is set before the pieces are added; null entries are skipped by AddPiece.
			this.board = board;
			foreach (var piece in pieces)
			{
				AddPiece(piece);
			}
		}

		/// <summary>
		/// The first piece added supplies gameControl. Each piece and its DragItem are disabled so
		/// only the chunk reacts to input.
		/// </summary>
		public void AddPiece(JigsawPiece piece)
		{
			if (piece != null)
			{
				if (m_gameControl == null)
				{
					m_gameControl = piece.gameControl;
				}

				m_pieces.Add(piece);
				// The chunk takes the piece's rotation before reparenting, so the piece's local
				// rotation under the chunk is identity.
				rect.rotation = piece.gameObject.transform.rotation;
				piece.gameObject.transform.SetParent(gameObject.transform);
				piece.enabled = false;
				piece.gameObject.GetComponent<DragItem>().enabled = false;
				RecalculateBoundsOnChunk();
			}
		}

		public bool Contains(JigsawPiece piece)
		{
			return piece != null
				   && m_pieces.Contains(piece);
		}
		
		#endregion

		#region Private
		
		private Vector3 CalculateDeltaBetweenPieces()
		{
			var deltaX = 0f;
			var deltaY = 0f;
			foreach (var piece in m_pieces)
			{
				deltaX += piece.gameObject.transform.localPosition.x;
				deltaY += piece.gameObject.transform.localPosition.y;
			}
			deltaX /= m_pieces.Count;
			deltaY /= m_pieces.Count;
			
			m_deltaBetweenChunks = new Vector3(deltaX, deltaY);

			return m_deltaBetweenChunks;
		}

		/// <summary>
		/// Pieces are moved to the chunk's parent so their local positions share one space,
		/// averaged, and the chunk's anchoredPosition is set to that mean. Example: locals (10,0)
		/// and (30,20) give (20,10). SetParent keeps world positions by default, so the pieces stay
		/// visually in place when they are moved back under the chunk.
		/// </summary>
		private void RecalculateBoundsOnChunk()
		{
			var newX = 0f;
			var newY = 0f;

			foreach (var piece in m_pieces)
			{
				piece.gameObject.transform.SetParent(gameObject.transform.parent);
				newX += piece.gameObject.transform.localPosition.x;
				newY += piece.gameObject.transform.localPosition.y;
			}

			newX /= m_pieces.Count;
			newY /= m_pieces.Count;

			rect.anchoredPosition = new Vector2(newX, newY);
			
			foreach (var piece in m_pieces)
			{
				piece.gameObject.transform.SetParent(gameObject.transform);
			}
		}

		private void Awake()
		{
			m_pieces = new List<JigsawPiece>();
			rect = gameObject.GetComponent<RectTransform>();

			ChunkPlaced += OnChunkPlace;
		}

		/// <summary>
		/// After every piece runs OnPieceSnap, the chunk becomes the first sibling so it draws
		/// beneath loose chunks. The gizmo is then released.
		/// </summary>
		private void OnChunkPlace (JigsawChunk chunk)
		{
			foreach (var piece in m_pieces)
			{
				piece.OnPieceSnap();
			}

			UILayer l_uiLayer = UILayer.Find();
			gameObject.transform.SetAsFirstSibling();
			if (l_uiLayer != null)
			{
				l_uiLayer.rotationGizmo.Deselect();
				UnsubscribeFromRotationGizmoEvents(l_uiLayer.rotationGizmo);
			}
		}
		
		/// <summary>
		/// Each border is tested against the original screen position with a margin of a third of
		/// the piece size, and the offending axis is pinned to the edge. Example: width 90 at
		/// screen x 20 gives 20-30&lt;0, so x becomes 0. A corner hit combines two corrections.
		/// </summary>
		private void CorrectPositionRegardingScreenBorders(Camera cam)
		{
			var positionOnScreen = cam.WorldToScreenPoint(gameObject.transform.position);
			var newPositionOnScreen =
				new Vector3(
					positionOnScreen.x,
					positionOnScreen.y,
					positionOnScreen.z
				);
			
			if (positionOnScreen.x - m_pieceWidth / 3f < 0)
			{
				newPositionOnScreen = new Vector3(0, newPositionOnScreen.y, newPositionOnScreen.z);
				gameObject.transform.position = cam.ScreenToWorldPoint(newPositionOnScreen);
			}
			
			if (positionOnScreen.x + m_pieceWidth / 3f > cam.pixelWidth)
			{
				newPositionOnScreen =
					new Vector3(cam.pixelWidth,
								newPositionOnScreen.y,
								newPositionOnScreen.z);
				gameObject.transform.position = cam.ScreenToWorldPoint(newPositionOnScreen);
			}
			
			if (positionOnScreen.y + m_pieceHeight / 3f > cam.pixelHeight)
			{
				newPositionOnScreen =
					new Vector3(newPositionOnScreen.x,
								cam.pixelHeight,
								newPositionOnScreen.z);
				gameObject.transform.position = cam.ScreenToWorldPoint(newPositionOnScreen);
			}
			
			if (positionOnScreen.y - m_pieceHeight / 3f < 0)
			{
				newPositionOnScreen =
					new Vector3(newPositionOnScreen.x,
								0,
								newPositionOnScreen.z);
				gameObject.transform.position = cam.ScreenToWorldPoint(newPositionOnScreen);
			}
		}

		/// <summary>
		/// Gathers active board pieces listed as neighbours of any own piece, drops pieces already
		/// in this chunk, and for each one finds the nearest own piece by world distance.
		/// </summary>
		private void SnapToOtherChunksAndPieces()
		{
			var pieces = new List<JigsawPiece>();

			foreach (var piece in m_pieces)
			{
				foreach(var neighbor in piece.board.pieces)
				{
					if(neighbor.gameObject.activeInHierarchy && piece.neighbors.Contains(neighbor))
					{
						pieces.Add(neighbor);
					}
				}
			}

			var filteredPieces = new List<JigsawPiece>();
			
			foreach (var piece in pieces)
			{
				if(!m_pieces.Contains(piece))
				{
					filteredPieces.Add(piece);
				}
			}
			
			pieces.Clear();
			pieces = null;
			pieces = filteredPieces;

			foreach (var piece in pieces)
			{
				var leastDistance = 0f;
				JigsawPiece closestComponent = null;

				foreach (var comp in m_pieces)
				{
					var distance = Vector2.Distance(comp.gameObject.transform.position,
						piece.gameObject.transform.position);
					// A leastDistance of 0 marks that no candidate has been taken yet, so the
					// first own piece always becomes the initial closest.
					if (leastDistance == 0 || leastDistance > distance)
					{
						leastDistance = distance;
						closestComponent = comp;
					}
				}
				
				closestComponent.SnapToOtherPieces(closestComponent);
			}
		}

		#region RotationGizmo EventHandlers

		/// <summary>
		/// Gizmo move events are relayed to the drag handlers, so dragging the gizmo drags the
		/// chunk through the same offset and placement logic.
		/// </summary>
		private void RotationGizmo_OnBeginMove (RotationGizmo sender, PointerEventData pointerData)
		{
			OnBeginDrag(pointerData);
		}

		private void RotationGizmo_OnMove (RotationGizmo sender, PointerEventData pointerData)
		{
			OnDrag(pointerData);
		}

		private void RotationGizmo_OnEndMove (RotationGizmo sender, PointerEventData pointerData)
		{
			OnEndDrag(pointerData);
		}

		private void RotationGizmo_OnRotate (RotationGizmo sender, Transform gizmoTransform)
		{
			if(m_isPlaced) 	return;
			
			rect.rotation = gizmoTransform.rotation;
		}

		/// <summary>
		/// snapDistance is width*(1-amountToSnap); width 100 with amountToSnap 0.8 gives 20. The
		/// angle is rounded to the nearest multiple of 90: 130 has remainder 40 and becomes 90; 320
		/// has remainder 50, becomes 360 and is then stored as 0.
		/// </summary>
		public void RotationGizmo_OnRotationEnd (RotationGizmo sender, Transform gizmoTransform)
		{
			m_pieces[0].RotationGizmo_OnRotationEnd(sender, gizmoTransform);
			
			var worldPosXY = ((Vector2)gameObject.transform.position);
			var chunkDistance = Vector2.Distance(worldPosXY, worldPosition);
			
			var board = m_pieces[0].board;
			var snapDistance = m_pieceWidth -
								board.activity.GetLevel<JigsawLevel>(board.levelIndex).m_amountToSnap
								* m_pieceWidth;

			var localAngleZ = gameObject.transform.localRotation.eulerAngles.z;
			
			// Brings the chunk, and the gizmo while unplaced, to the top of the draw order.
			gameObject.transform.SetAsLastSibling();
			
			UILayer l_uiLayer = UILayer.Find();
			if(l_uiLayer != null && !m_isPlaced)
			{
				l_uiLayer.rotationGizmo.transform.SetAsLastSibling();
			}
			
			var rem = localAngleZ%90;
			var newAngle = (rem < 45)
				? localAngleZ - rem
				: localAngleZ + (90 - rem);

			newAngle = (newAngle != 360) ? newAngle : 0;
			
			var newRotation = Quaternion.Euler(0, 0, newAngle);
			gameObject.transform.localRotation = newRotation;
			gizmoTransform.localRotation = newRotation;

			var snap = board.activity.GetLevel<JigsawLevel>(board.levelIndex).m_rotationAngle;
			
			// The test uses the angle from before rounding: the chunk jumps to its target only
			// when it is close enough and within snap degrees of upright.
			if (chunkDistance <= snapDistance)
			{
				if (localAngleZ >= 360 - snap || localAngleZ <= snap)
				{
					gameObject.transform.position = ((Vector3) worldPosition);
				}
			}
		}

		/// <summary>
		/// Each click turns the chunk by -90 degrees about its forward axis and applies the same
		/// turn to the gizmo so both stay aligned.
		/// </summary>
		private void RotationGizmo_OnClick(RotationGizmo sender, BaseEventData pointerEvent)
		{
			transform.rotation = transform.rotation *
					Quaternion.AngleAxis(-90, transform.forward);
			sender.AddRotation(-90);
		}
		#endregion

		#endregion
	}
}
