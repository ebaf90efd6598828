/*
 * The root canvas of an activity's UI. Modals are shown on its modal canvas, above the activity,
 * and the jigsaw's rotation handle lives on it. Find returns the one in the loaded scenes.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
	public class UILayer : MonoBehaviour
	{
		public GameObject modalCanvas;
		public RotationGizmo rotationGizmo;

		public static UILayer Find()
		{
			return FindObjectOfType<UILayer>();
		}

		public void ShowModal(Modal modal)
		{
			if (modalCanvas != null && modal.transform.parent != modalCanvas.transform)
			{
				modal.transform.SetParent(modalCanvas.transform, false);
			}

			modal.Show();
		}
	}
}
