/*
 * Shape of a piece's edge: flat, cut in or cut out.
 */
namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public enum EdgeTypeEnum
	{
		Flat,
		CutIn,
		CutOut,
		NoCut = Flat
	}
}
