/*
 * Names the four sides of a jigsaw piece in Top, Left, Bottom, Right order.
 */
namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public enum EdgeEnum
	{
		Top,
		Left,
		Bottom,
		Right
	}
}
