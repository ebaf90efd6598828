/*
 * The shape of each of the four edges of a jigsaw piece; an edge not set is flat.
 */
using CYDAVIK.Puzzles.V1.Jigsaw;

namespace CYDAVIK.Puzzles.V1.DataTypes
{
	public class EdgesConfiguration : EdgesAttributes<EdgeTypeEnum>
	{
		public EdgesConfiguration()
		{
			foreach (EdgeEnum edge in AllEdges)
			{
				this[edge] = EdgeTypeEnum.Flat;
			}
		}
	}
}
