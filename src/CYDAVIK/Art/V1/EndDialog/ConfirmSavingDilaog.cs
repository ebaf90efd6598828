/*
 * A modal with accept and cancel actions, used to confirm a save or report a failed one. Create
 * loads the prefab and parents it under the layer's modal canvas. It copies the title, message and
 * callbacks from a Modal.Parameters object and returns the modal hidden. It then refreshes any
 * translation components on the title, the message and the accept button's children, after the new
 * text has been assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Art.V1.EndDialog
{
	public class ConfirmSavingDilaog : Modal
	{
		public static readonly string PREFAB_NAME = "ConfirmSavingModal";
		private static readonly string ASSET_SAVING_CONFIRM = "ConfirmSavingModal";

		///////////////////////////////////////////////////////////////////////////
		// Variables
		///////////////////////////////////////////////////////////////////////////

		[SerializeField] protected TextButton m_cancelButton;

		protected override void Awake()	// Awake is called when the script instance is being loaded
		{
			base.Awake();

			// Only the cancel button is wired here; it goes to the base Modal's OnCancelButton.
			m_cancelButton.onClick.AddListener(OnCancelButton);
		}

        public static ConfirmSavingDilaog Create(UILayer uiLayer, object parameters)
        {
            // The as cast gives null for anything that is not a Modal.Parameters, and the field
            // reads below then throw, so callers must pass that type.
            Modal.Parameters param = parameters as Modal.Parameters;

            GameObject resource = Resources.Load<GameObject>(ASSET_SAVING_CONFIRM);

            GameObject go = GameObject.Instantiate<GameObject>(resource);

            ConfirmSavingDilaog modal = go.GetComponent<ConfirmSavingDilaog>();

            go.transform.SetParent(uiLayer.modalCanvas.transform, false);

            modal.m_titlePro.text     = param.m_title;
            modal.m_messagePro.text   = param.m_message;

            modal.Accept              = param.m_acceptCallback;
            modal.Cancel              = param.m_cancelCallback;

            modal.Hide();

            // Each translation component is optional, and the null checks skip text without one.
            if (modal.m_titlePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>() != null)
                modal.m_titlePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>().RefreshDumpKeyAndTranslate();

            if (modal.m_messagePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>() != null)
                modal.m_messagePro.transform.GetComponent<TextToTranslate_ActivitiesEngines>().RefreshDumpKeyAndTranslate();


            if (modal.m_acceptButton.transform.GetComponentInChildren<TextToTranslate_ActivitiesEngines> () != null)
                modal.m_acceptButton.transform.GetComponentInChildren<TextToTranslate_ActivitiesEngines> ().RefreshDumpKeyAndTranslate ();

            return modal;
        }
    }
}
