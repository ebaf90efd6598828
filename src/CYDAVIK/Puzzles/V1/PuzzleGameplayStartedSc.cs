using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Puzzles.V1.Jigsaw;

namespace CYDAVIK.Puzzles.V1
{
	/// <summary>
	/// Tells that a puzzle's board is ready and play has begun.
	/// </summary>
	public class PuzzleGameplayStartedSc : SynapseCommand
	{
		public GameController gameController;
		public Board board;
	}
}
