/*
 * The tray's header button: shows the current level and opens the level selector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	public class PuzzleHeaderButton : MonoBehaviour
	{
		public Button button;
		public Text label;

		public void SetText(string text)
		{
			if (label != null)
			{
				label.text = text;
			}
		}
	}
}
