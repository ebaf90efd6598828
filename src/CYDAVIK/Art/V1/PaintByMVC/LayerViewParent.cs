/*
 * Reacts to the end-of-activity command by sliding this view's RectTransform back to the origin
 * over half a second, enabling its own blocker image, and opening the end dialog as a modal. The
 * scene controller's end-dialog blocker is switched on when the dialog opens and off when the
 * dialog is cancelled or its print or save confirmations close.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class LayerViewParent : MonoBehaviour, IMonoListener<EndActivityOC>
    {
        [SerializeField]
        private Image m_blocker;

        public float HandleOC(EndActivityOC command)
        {
            var rectTransform = GetComponent<RectTransform>();

            rectTransform.DOAnchorPos(Vector2.zero, 0.5f);

            m_blocker.enabled = true;

            ShowEndDialog();

            return 0;
        }

        private void ShowEndDialog()
        {
            var uiLayer = UILayer.Find();
            // The scene controller is looked up on each call rather than cached.
            var paintBySceneController = FindObjectOfType<PaintBySceneController>();

            paintBySceneController.SetEndDialogBlocker(true);

            var dialog = ArtActivityEndDilaog.Create(uiLayer, true);
            dialog.Cancel = OnCloseEndDialogs;
            dialog.ClosePrintConfirmationModal = OnCloseEndDialogs;
            dialog.CloseSaveConfirmationModal = OnCloseEndDialogs;

            uiLayer.ShowModal(dialog);

            dialog.Show();
        }

        private void OnCloseEndDialogs()
        {
            var paintBySceneController = FindObjectOfType<PaintBySceneController>();

            paintBySceneController.SetEndDialogBlocker(false);
        }
    }
}
