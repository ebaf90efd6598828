/*
 * Base of the puzzle boards: the board picture, its background frame, the current level and the
 * pieces made for it. A board is aligned to the area it sits in once its background is in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	[RequireComponent(typeof(RectTransform))]
	public class Board : MonoBehaviour
	{
		public const string CONTAINER_NAME = "Board";
		public const string PREFAB_BACKGROUND_NAME = "PuzzleBackground";
		public const float BACKGROUND_OFFSET = 8f;

		protected Activity m_activity;
		protected Level m_level;
		protected int m_levelIndex;
		protected Image m_boardImage;
		protected GameObject m_backgroungImage;
		protected PuzzleBackgroundController m_backgroundController;
		protected List<Piece> m_pieces;
		protected List<GameObject> m_objectPieces;
		protected string m_cidBundleKey;
		protected bool m_clickToPlace;
		protected float m_radius;

		private bool m_isAligned;

		public int levelIndex
		{
			get { return m_levelIndex; }
		}

		public Image boardImage
		{
			get { return m_boardImage; }
		}

		public bool clickToPlace
		{
			get { return m_clickToPlace; }
		}

		protected virtual void Awake()
		{
			m_pieces = new List<Piece>();
			m_objectPieces = new List<GameObject>();
		}

		protected virtual void LateUpdate()
		{
			if (!m_isAligned && m_backgroungImage != null)
			{
				m_isAligned = true;
				DoAlign();
			}
		}

		public virtual void SetLevel(int levelToSet)
		{
			m_levelIndex = levelToSet;
			m_level = m_activity.GetLevel(levelToSet);
		}

		public virtual void AddPiece(Piece piece)
		{
			m_pieces.Add(piece);
			m_objectPieces.Add(piece.gameObject);
		}

		public virtual void DoAlign()
		{
		}

		public void ClearPieces()
		{
			foreach (GameObject go in m_objectPieces)
			{
				if (go != null)
				{
					GameObject.Destroy(go);
				}
			}
			foreach (Piece piece in m_pieces)
			{
				if (piece != null && piece.previewDragItem != null)
				{
					GameObject.Destroy(piece.previewDragItem.gameObject);
				}
			}

			m_objectPieces.Clear();
			m_pieces.Clear();
		}
	}
}
