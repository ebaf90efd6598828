/*
 * Size of a jigsaw piece: its main rectangle plus, per side, how far a cut-out tab reaches past it.
 */
using CYDAVIK.Puzzles.V1.Jigsaw;

namespace CYDAVIK.Puzzles.V1.DataTypes
{
	public class PieceSize
	{
		public Vector2Int mainRectSize;
		public EdgesAttributes<float> extents = new EdgesAttributes<float>();

		public PieceSize()
		{
		}

		public PieceSize(Vector2Int mainRectSize)
		{
			this.mainRectSize = mainRectSize;
		}

		public UnityEngine.Vector2 TotalSize
		{
			get
			{
				return new UnityEngine.Vector2(
					mainRectSize.x + extents[EdgeEnum.Left] + extents[EdgeEnum.Right],
					mainRectSize.y + extents[EdgeEnum.Bottom] + extents[EdgeEnum.Top]);
			}
		}
	}
}
