/*
 * A whole-number pair (column/row, width/height, pixel position) used by the jigsaw code.
 */
namespace CYDAVIK.Puzzles.V1.DataTypes
{
	public struct Vector2Int
	{
		public int x;
		public int y;

		public Vector2Int(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", x, y);
		}
	}
}
