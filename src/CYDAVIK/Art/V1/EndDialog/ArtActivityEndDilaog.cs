/*
 * Shows the end-of-activity modal for a drawing, with save, print and make-puzzle actions on the
 * merged artwork. Create builds the modal hidden and stores the UI layer and the make-puzzle flag
 * in static fields. Awake wires the buttons and finds or creates an ArtActivitySaver next to the
 * scene's DrawingController. Start hides the modal's siblings and asks the saver to merge the
 * layers into a texture. Save and make-puzzle upload that texture, then continue in ArtSaved
 * handlers that open a confirmation dialog or load the puzzle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

using System;

using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Art.V1.EndDialog
{
    public class ArtActivityEndDilaog : Modal
    {
        private static readonly string ASSET_END_DIALOG = "ArtAcrtivityEndModal";

        public static readonly string BUNDLE_KEY = "savingdialogui";

        /// <summary>
        /// Scene loaded after a successful make-puzzle upload.
        /// </summary>
        private static readonly string PUZZLE_SCENE_NAME = "JigsawMain";

        public static readonly string PREFAB_NAME = "ArtAcrtivityEndModal";

        public static readonly string MESSAGE_END_MODAL = "Save, Print or Make Puzzle";
        public static readonly string MESSAGE_SAVE_CONFIRMATION_MODAL = "Your picture has been saved.";
        public static readonly string MESSAGE_SAVE_FAILED_MODAL = "Save Failed";

        ///////////////////////////////////////////////////////////////////////////
        // Variables
        ///////////////////////////////////////////////////////////////////////////

		[SerializeField] protected Button m_closeButton;
		[SerializeField] protected TextButton m_saveButton;
		[SerializeField] protected TextButton m_printButton;
		[SerializeField] protected TextButton m_makePuzzleButton;
		[SerializeField] protected Image m_previewImage;

        ///////////////////////////////////////////////////////////////////////////
        // Method
        ///////////////////////////////////////////////////////////////////////////

        protected override void Awake()    // Awake is called when the script instance is being loaded
        {
            base.Awake();

            m_closeButton.onClick.AddListener(OnCloseButton);
            m_saveButton.onClick.AddListener(OnSaveButton);
            m_printButton.onClick.AddListener(OnPrintButton);
            m_makePuzzleButton.onClick.AddListener(OnMakePuzzleButton);

            // Runs here so Start can use m_activitySaver; the field stays null when the scene has
            // no DrawingController, and Start then has no saver to call.
            InitArtActivitySaver();
        }

        void Start ()
        {
            // Create sets this static flag after Instantiate has already run Awake, so it is read
            // here in Start rather than in Awake.
            m_makePuzzleButton.GetComponent<Button> ().interactable = m_isActiveMakePuzzle;

            // Deactivates every other child of this modal's parent so only the modal stays
            // visible; for example, as child 2 of 4, children 0, 1 and 3 are hidden.
            int siblingIndex = transform.GetSiblingIndex();
            GameObject animObObj = transform.parent.gameObject;

            for (int siblingCount = 0; siblingCount < animObObj.transform.childCount; siblingCount++)
            {
                if (siblingCount != siblingIndex)
                {
                    animObObj.transform.GetChild(siblingCount).gameObject.SetActive(false);
                }
            }

            // Starts the layer merge. Until the saver's HandleOC stores the texture, IsArtReady is
            // false, so Save, Print and Make Puzzle only clear the loading indicator.
            m_activitySaver.SaveArtActivityToTexture ();
        }

        public static ArtActivityEndDilaog Create(UILayer uiLayer, bool isActiveMakePuzzle)
        {
            GameObject resource = Resources.Load<GameObject>(ASSET_END_DIALOG);

            GameObject go = GameObject.Instantiate<GameObject>(resource);

            ArtActivityEndDilaog modal = go.GetComponent<ArtActivityEndDilaog>();

            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the canvas.
            go.transform.SetParent(uiLayer.modalCanvas.transform, false);

            modal.m_titlePro.text     = string.Empty;
            modal.m_messagePro.text   = MESSAGE_END_MODAL;

            // These fields are static, so each Create call overwrites the values shared by all
            // instances; Start and the follow-up dialogs read them.
            m_isActiveMakePuzzle        = isActiveMakePuzzle;
            m_uiLayer                   = uiLayer;

            // Returned hidden; the caller decides when to show it.
            modal.Hide();

            return modal;
        }

        private void InitArtActivitySaver()
        {
            // Only the first DrawingController returned is used. The saver is looked up by name
            // before one is created, so repeated calls from the button handlers reuse it once it
            // exists.
            var records = GameObject.FindObjectsOfType<DrawingController>();
            DrawingController drawingController = null;

            foreach (var item in records)
            {
                drawingController = item;
                break;
            }

            if (drawingController != null)
            {
                m_activitySaver = ArtActivitySaver.Find ();
                if (m_activitySaver == null)
                {
                    m_activitySaver = ArtActivitySaver.Create (drawingController.transform);
                }
            }
        }

        private void OnCloseButton()
        {
            OnCancelButton ();
		}

        private void OnSaveButton() {
            // The indicator is cleared here when no art is ready, otherwise by OnSaveArt when the
            // upload answers.
            LoadingIndicatorHandler.instance.ShowProgressIndicator (true);

            // Save to Server
            InitArtActivitySaver();
            if (m_activitySaver != null && m_activitySaver.IsArtReady ()) {
                // Subscribed just before the upload and removed again in OnSaveArt, so handlers do
                // not pile up across presses once each request answers.
                m_activitySaver.ArtSaved += OnSaveArt;
                // No callback is passed, so the saver's own completion handler raises ArtSaved.
                m_activitySaver.SaveArtActivityToServer();
            } else {
                LoadingIndicatorHandler.instance.ShowProgressIndicator (false);
            }
        }

        private void OnSaveArt(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload) {
            m_activitySaver.ArtSaved -= OnSaveArt;

            Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(payload));

            if (SavePicture != null) {
                SavePicture();
            }

            // A response with m_success false yields "Save Failed"; true yields the saved
            // confirmation text.
            string message = (!payload.m_success) ? MESSAGE_SAVE_FAILED_MODAL : MESSAGE_SAVE_CONFIRMATION_MODAL;

            LoadingIndicatorHandler.instance.ShowProgressIndicator (false);

            ShowSaveArtConfirmDialog(message);
        }

        private void OnSaveArtMakePuzzle(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload) {
            m_activitySaver.ArtSaved -= OnSaveArtMakePuzzle;

            LoadingIndicatorHandler.instance.ShowProgressIndicator (false);

            // On failure the dialog's close raises CloseSaveConfirmationModal. On success no
            // dialog is shown and the scene change takes over.
            if (!payload.m_success) {
                string message = MESSAGE_SAVE_FAILED_MODAL;

                ShowMakePuzzleConfirmDialog(message);

                return;
            }

            Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(payload));

            var gotoPuzzleParam = new System.Collections.Generic.Dictionary<string, string>();
            // The puzzle scene receives the uploaded image's media path and the last loaded scene
            // name as where to continue afterwards.
            gotoPuzzleParam.Add("imgurl", payload.m_payload.m_mediaPath);
            gotoPuzzleParam.Add("continueTo", CYDAVIK.Core.V1.Scenes.SceneLoader.instance.LastSceneName);
            Transmitter.instance.Send(new LoadSceneSC(PUZZLE_SCENE_NAME, gotoPuzzleParam));
        }

        private void ShowSaveArtConfirmDialog(string message)
        {
            Modal.Parameters informationModalParamerters = new Modal.Parameters();
            informationModalParamerters.m_title = string.Empty;
            informationModalParamerters.m_message = message;
            // No callbacks, so closing this confirmation only dismisses it.
            informationModalParamerters.m_acceptCallback = null;
            informationModalParamerters.m_cancelCallback = null;

            ConfirmSavingDilaog informationModal = ConfirmSavingDilaog.Create(m_uiLayer, informationModalParamerters);
            m_uiLayer.ShowModal(informationModal);
            informationModal.Show();
        }

        private void ShowMakePuzzleConfirmDialog(string message)
        {
            Modal.Parameters informationModalParamerters = new Modal.Parameters();
            informationModalParamerters.m_title = string.Empty;
            informationModalParamerters.m_message = message;
            // Both accept and cancel route to the same handler, so either way of closing notifies
            // CloseSaveConfirmationModal.
            informationModalParamerters.m_acceptCallback = OnMakePuzzleConfirmationClose;
            informationModalParamerters.m_cancelCallback = OnMakePuzzleConfirmationClose;

            // Uses the static UI layer stored by the most recent Create call.
            ConfirmSavingDilaog informationModal = ConfirmSavingDilaog.Create(m_uiLayer, informationModalParamerters);
            m_uiLayer.ShowModal(informationModal);
            informationModal.Show();
        }

        private void OnMakePuzzleButton() {
            LoadingIndicatorHandler.instance.ShowProgressIndicator (true);

            InitArtActivitySaver();

            if (m_activitySaver != null && m_activitySaver.IsArtReady ()) {
                m_activitySaver.ArtSaved += OnSaveArtMakePuzzle;
                m_activitySaver.SaveArtActivityToServer();
            } else {
                LoadingIndicatorHandler.instance.ShowProgressIndicator (false);
            }
        }

        private void OnPrintButton() {
            InitArtActivitySaver();
            if (m_activitySaver != null && m_activitySaver.IsArtReady ()) {
                // Prints the already cached merged texture as PNG bytes; no new merge is run.
                var imgData = m_activitySaver.GetArt ().EncodeToPNG ();
                MobilePluginControl.instance.SendToPrinter_Bytes(imgData);
            }

            // Raised whether or not there was art to print.
            if (PrintPicture != null) {
                PrintPicture();
            }
        }

        private void OnMakePuzzleConfirmationClose()
        {
            Debug.Log("OnSavingClose");

            if (CloseSaveConfirmationModal != null)
            {
                CloseSaveConfirmationModal();
            }
        }

        private void OnPrintConfirmationClose()
        {
            Debug.Log("OnSavingClose");

            if (CloseSaveConfirmationModal != null)
            {
                CloseSaveConfirmationModal();
            }
        }

        private void SendToPrinter() {
			LoadingIndicatorHandler.instance.ShowProgressIndicator (true);

            Facade.instance.Run(new MergeAllLayersDownIC (FinishMergingLayer));
        }

        private void FinishMergingLayer(MergeAllLayersDownOC returnLayer) {
            var imgData = returnLayer.mergedLayer.texture.EncodeToPNG ();
			LoadingIndicatorHandler.instance.ShowProgressIndicator (false);

            MobilePluginControl.instance.SendToPrinter_Bytes(imgData);
        }

		protected override void OnDestroy()
		{
			base.OnDestroy();
            // Clears the static layer, which is shared with any other instance of this modal.
            m_uiLayer = null;
		}

        /// <summary>
        /// Raised after every upload response from the save button, whether it succeeded or failed.
        /// </summary>
        public System.Action	SavePicture;

        public System.Action	PrintPicture;

        public System.Action    CloseSaveConfirmationModal;

        public System.Action    ClosePrintConfirmationModal;

        private static bool m_isActiveMakePuzzle = false;

        private static UILayer m_uiLayer = null;

        private ArtActivitySaver m_activitySaver;
    }
}
