/*
 * On the puzzle scene's UI layer: the area the board is placed in and the listen button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	public class PuzzleUiRoot : MonoBehaviour
	{
		public Transform puzzleArea;
		public Button listenButton;
	}
}
