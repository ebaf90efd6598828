/*
 * The tray beside a puzzle board: a header button showing the level (it opens the level selector),
 * the hint button, and the scrolling list (ToolSubBar/Content) that holds the pieces not yet played.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	public class PuzzleToolBox : MonoBehaviour
	{
		public const string CONTAINER_PATH = "ToolSubBar/Content";

		public PuzzleHeaderButton headerButton;
		public Button hintButton;
		public AudioSource piecePlacedAudio;

		public Transform GetContainer()
		{
			return transform.Find("ToolSubBar").Find("Content");
		}

		public void AddToContainer(Transform item)
		{
			item.SetParent(GetContainer(), false);
		}

		public void ActivateHintButt(Button button)
		{
			button.gameObject.SetActive(true);
			button.interactable = true;
		}

		public void DeactivateHintButt(Button button)
		{
			button.gameObject.SetActive(false);
		}

		public void BlockToolboxFromInput()
		{
			SetInputBlocked(true);
		}

		public void UnblockToolboxFromInput()
		{
			SetInputBlocked(false);
		}

		private void SetInputBlocked(bool blocked)
		{
			CanvasGroup group = GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = gameObject.AddComponent<CanvasGroup>();
			}
			group.blocksRaycasts = !blocked;
			group.interactable = !blocked;
		}
	}
}
