/*
 * Modal named by its prefab constant. Awake runs the base setup, then hooks the cancel button's
 * click to OnCancelButton.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Art.V1.Dots {
	public class GameOverModal : Modal {
		public static readonly string PREFAB_NAME = "DotsGameOverModal";

		[SerializeField] protected Text m_text;
		[SerializeField] protected AudioSource m_audio;
		[SerializeField] protected TextButton m_cancelButton;

		protected override void Awake() {
			base.Awake();
			m_cancelButton.onClick.AddListener(OnCancelButton);
		}
	}
}
