/*
 * Jigsaw version of the level selector. SelectLevel asks the JigsawBoard for the level's column
 * and row count, generates edge shapes and builds a preview image from them. Accepting the level
 * passes those same edges to the board, so the played puzzle matches the preview. Update hides the
 * selector on an outside click once its view has moved in for jigsaw and no modal is showing.
 */
using UnityEngine;
using CYDAVIK.Puzzles.V1.DataTypes;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;
using CYDAVIK.Puzzles.V1.UI;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public class JigsawLevelSelector : LevelSelector
	{
		private Vector2Int m_boardColsRows;
		/// <summary>
		/// Set in SelectLevel and read on accept; it stays null until a level has been selected.
		/// </summary>
		private EdgesConfiguration[,] m_edgesConfiguration;

		public static JigsawLevelSelector Create()
		{
			GameObject container = new GameObject(CONTAINER_NAME);
			JigsawLevelSelector levelSelector = container.AddComponent<JigsawLevelSelector>();
			return levelSelector;
		}

		/// <summary>
		/// Returns null when the named container is missing or lacks this component.
		/// </summary>
		public static JigsawLevelSelector Find()
		{
			GameObject container = GameObject.Find(CONTAINER_NAME);
			JigsawLevelSelector levelSelector = null;
			if(container != null)
			{
				levelSelector = container.GetComponent<JigsawLevelSelector>();
			}
			return levelSelector;
		}

		protected override void Start()
		{
			base.Start();

			//Set puzzle type
			LevelSelectorView view = FindObjectOfType<LevelSelectorView>();
			// Update only hides the selector when the view's puzzle type is JIGSAW.
			view.SetPuzzleType(LevelSelectorView.PuzzleType.JIGSAW, 1);
		}

		protected override void RaiseEvent_OnLevelAccept(int level)
		{
			JigsawBoard board = JigsawBoard.Find();
			// The board gets its level data before the base raises the accept event.
			board.SetLevelData(level, m_edgesConfiguration);
		
			base.RaiseEvent_OnLevelAccept(level);
		}


		public override void RequestHide()
		{
			if(m_modal != null)
			{
				m_modal.Hide();
			}

			base.RequestHide();
		}

		public override void RequestShow()
		{
			base.RequestShow();
		}
		
		protected void Update()
		{
			if(m_view != null)
			{
				if(m_view.moveState == LevelSelectorView.MoveState.MOVED_IN && m_view.puzzleType == LevelSelectorView.PuzzleType.JIGSAW)
				{			
					if(m_modal == null || !m_modal.IsVisible())
					{
						if(m_view.IsClickedOutside())
						{
							RequestHide();
						}
					}
				}
			}
		}
		
		protected override void SelectLevel(int level)
		{
			JigsawBoard board = JigsawBoard.Find();
			m_boardColsRows = board.GetBoardColsRowsByLevel(level);
			m_edgesConfiguration = JigsawBoard.GenerateEdgesConfiguration(m_boardColsRows);
			// The preview is stored in m_parameters before base.SelectLevel runs.
			m_parameters.m_image = board.CreatePreview(level, m_boardColsRows, m_edgesConfiguration, JigsawBoard.IsPreviewNeedsOutlines(level));

			base.SelectLevel(level);
		}
	}
}
