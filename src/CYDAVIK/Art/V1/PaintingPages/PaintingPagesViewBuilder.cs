/*
 * Runs the view side of a painting-pages activity by answering MonoMVC output commands, each
 * returning 0f. It records the ids and names of two text layers: a dynamic layer that holds text
 * while it is typed and a rasterized layer that the text is printed into. It moves both layers
 * under the text input's holder, fits and scales the board beside the toolbox, and builds the
 * toolbox with its tool modes. It also shows the end dialog. AddTextLayerOC must arrive before
 * RelocateTextLayerOC, since relocation finds the layers by the names it stores.
 */
using System;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.DalneTia.Activities.V1;
using System.Collections;


namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesViewBuilder : DrawingViewBuilder, IMonoListener<EndActivityOC>, IMonoListener<PaintLoadDocumentFromPayloadOC>,
    IMonoListener<AddTextLayerOC>, IMonoListener<RelocateTextLayerOC>, IMonoListener<CreateAndInitArtToolboxOC>,
    IMonoListener<ScaleBoardOC>, IMonoListener<ConvertDrawingDocumentIntoPaintingPagesOC>, IMonoListener<PaintingPagesEndDrawingOC>
    {
        /// <summary>
        /// Local z that pushes the board out of view while it is hidden; setCanvasVisibility
        /// switches between this value and m_defaultPositionZ.
        /// </summary>
        private const float INVISIBLE_POSITION_Z = 150f;

        /// <summary>
        /// Transforms of the two text layers, looked up by name in ChangeParentOfTextInputLayer and
        /// moved under m_textInputLayersHolder.
        /// </summary>
        private Transform m_dynamicLayerTransform;
        private Transform m_rasterizedLayerTransform;

        /// <summary>
        /// Root of the board: ScaleBoard sizes it to the texture and scales it uniformly, and its
        /// local z decides whether it is visible.
        /// </summary>
        [SerializeField]
        private Transform m_parentToScale;

        /// <summary>
        /// Sized by ScaleBoard to the space left after the toolbox width and back button, and used
        /// as the target box for scaling.
        /// </summary>
        [SerializeField]
        private RectTransform m_availableDrawingArea;

        /// <summary>
        /// Set by AddTextLayerOC; while null, ChangeParentOfTextInputLayer skips that layer.
        /// </summary>
        private string m_dynamicLayerName;
        private string m_rasterizedLayerName;

        /// <summary>
        /// Selected layer id of the document, read by TextInput when it resizes the drawing
        /// surface.
        /// </summary>
        private int m_defaultLayerId;

        /// <summary>
        /// Layer that gets the typed text while the text panel is open.
        /// </summary>
        private int m_dynamicLayerId;
        public int dynamicLayerId
        {
            get { return m_dynamicLayerId; }
            set { m_dynamicLayerId = value; }
        }

        /// <summary>
        /// Layer that RasterizeLayers prints the dynamic text into.
        /// </summary>
        private int m_rasterizedLayerId;
        public int rasterizedLayerId
        {
            get { return m_rasterizedLayerId; }
            set { m_rasterizedLayerId = value; }
        }

        public int defaultLayerId
        {
            get { return m_defaultLayerId; }
            set { m_defaultLayerId = value; }
        }

        [SerializeField]
        private GameObject parentForArtToolbox = null;

        [SerializeField]
        private GameObject m_parentForDrawingSurface = null;

        [SerializeField]
        private TextInput textInput = null;

        private float m_defaultPositionZ;

        /// <summary>
        /// Parent for the two text layers; when left unset and text input is needed, Awake uses the
        /// "Layers" child of the panel found or created by TextInput.Find.
        /// </summary>
        public Transform m_textInputLayersHolder = null;

        public bool isTextInputNeeded = true;

        #region INITIALIZATIONS
        void Awake()
        {
            if (m_textInputLayersHolder == null && isTextInputNeeded)
            {
                m_textInputLayersHolder = TextInput.Find().gameObject.transform.FindChild("Layers");
            }

            // The z must be read before setCanvasVisibility(false) overwrites it; in the other
            // order the stored default would be INVISIBLE_POSITION_Z and the board would never
            // come back into view.
            m_defaultPositionZ = m_parentToScale.localPosition.z;

            setCanvasVisibility(false);
        }

        void Start()
        {
            // The panel stays inactive until text mode is chosen; ShowTextInputField turns it back
            // on.
            textInput.gameObject.SetActive(false);
        }
        #endregion

        public override void BuildNewDocument(Document docBase)
        {
            // For any other document type the cast gives null, and that null is what reaches the
            // base builder.
            PaintingPagesDocument doc = docBase as PaintingPagesDocument;
            base.BuildNewDocument(doc);
        }

        public void EditTextLayer(string text)
        {
            // Sends the whole current text, not just the last key; if printing fails, the panel's
            // OnFailedToPrintLatter drops the last character again.
            Facade.instance.Run(new EditTextLayerIC(m_dynamicLayerId, text, false, TextInput.Find().OnFailedToPrintLatter));
        }

        public void ClearLayers()
        {
            // Empties the rasterized layer; this is the only call here that passes true as the
            // third argument.
            Facade.instance.Run(new EditTextLayerIC(m_rasterizedLayerId, string.Empty, true, null));
        }

        public void RasterizeLayers()
        {
            // Printing must come before clearing, or the rasterized layer would receive an empty
            // dynamic layer.
            Facade.instance.Run(new PrintLayerIC(m_dynamicLayerId, m_rasterizedLayerId));
            Facade.instance.Run(new EditTextLayerIC(m_dynamicLayerId, string.Empty, false, null));
        }

        public void SetToolbox(bool isLayerBlank, int layersCount)
        {
            InitArtToolbox(isLayerBlank, layersCount);
        }

        public void ScaleBoard(Texture2D texture)
        {
			// Fits the board to the free area and shifts it left by half the toolbox width.
			// Example: canvas 2048x1536, toolbox width 200 and back button 100x100 on a tablet
			// give an area of 1748x1536.
			Transform backbutton = UILayer.Find().transform.FindChild("BackButton");
			RectTransform backbuttonRect = backbutton.GetComponent<RectTransform>();
			float backbuttonX = backbuttonRect.sizeDelta.x;
			float backbuttonY = backbuttonRect.sizeDelta.y;

            RectTransform rt = m_parentToScale.GetComponent<RectTransform>();

            rt.sizeDelta = new Vector2(texture.width, texture.height);
            RectTransform uiLayerRect = UILayer.Find().gameObject.GetComponent<RectTransform>();

            float canvasHeight = uiLayerRect.sizeDelta.y;
            float canvasWidth = uiLayerRect.sizeDelta.x;

            float availableWidth = canvasWidth - ArtToolBox.GetWidth() - backbuttonX;
            float availableHeight = canvasHeight;

            // Only phones lose the back button's height as well as its width.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                availableHeight -= backbuttonY;
            }

            m_availableDrawingArea.sizeDelta = new Vector2(availableWidth, availableHeight);


            // The shift is taken from the board's current position, so each call moves it a
            // further half toolbox width.
            float moveX = ArtToolBox.GetWidth() / 2;

            float moveY = 0f;

            Vector2 pos = rt.anchoredPosition;
            float x = pos.x - moveX;
            float y = pos.y - moveY;

            Vector2 newPos = new Vector2(x, y);

            m_availableDrawingArea.anchoredPosition = newPos;
            rt.anchoredPosition = newPos;

            float scaleX = m_availableDrawingArea.sizeDelta.x / rt.sizeDelta.x;
            float scaleY = m_availableDrawingArea.sizeDelta.y / rt.sizeDelta.y;

            // The smaller ratio keeps the aspect and fits both sides. Example: a 1024x768 texture
            // in 1748x1536 gives 1.707 and 2.0, so the scale is 1.707.
            float scale = Mathf.Min(scaleX, scaleY);

            m_parentToScale.transform.localScale = new Vector3(scale, scale, 1f);
        }

        /// <summary>
        /// Hiding takes effect at once, while showing waits until the end of the frame via
        /// SetCanvasVisible.
        /// </summary>
        private void setCanvasVisibility(bool isVisible)
        {
            Vector3 pos = Vector3.zero;

            if (isVisible)
            {
                pos = new Vector3(m_parentToScale.localPosition.x, m_parentToScale.localPosition.y, m_defaultPositionZ);
                StartCoroutine(SetCanvasVisible(pos));
            }
            else
            {
                pos = new Vector3(m_parentToScale.localPosition.x, m_parentToScale.localPosition.y, INVISIBLE_POSITION_Z);
                m_parentToScale.localPosition = pos;
            }
        }

        private IEnumerator SetCanvasVisible(Vector3 position)
        {
            // The default z comes back only at the end of the frame, after the scaling done
            // earlier in that same frame.
            yield return new WaitForEndOfFrame();
            m_parentToScale.localPosition = position;
        }

        private IEnumerator ShowGameOverMessage(GameOverModal gmModal)
        {
            // Waits 0.3 seconds, then turns on the modal canvas before showing the modal.
            yield return new WaitForSeconds(0.3f);

            UILayer.Find().modalCanvas.SetActive(true);
            gmModal.Show();
        }

        private IEnumerator ShowTextInputField()
        {
            // The object is activated first, and the panel is raised only at the end of that
            // frame.
            textInput.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();

            textInput.ShowTextIputField();
        }

        /// <summary>
        /// Needs the names from AddTextLayerOC; GameObject.Find only returns active objects. The
        /// local position and scale are reset so each layer lines up with the holder rather than
        /// keeping offsets from its old parent.
        /// </summary>
        private void ChangeParentOfTextInputLayer()
        {
            if (m_dynamicLayerName != null)
            {
                m_dynamicLayerTransform = GameObject.Find(m_dynamicLayerName).transform;
                m_dynamicLayerTransform.SetParent(m_textInputLayersHolder);
                m_dynamicLayerTransform.localPosition = Vector3.zero;
                m_dynamicLayerTransform.localScale = Vector3.one;
            }

            if (m_rasterizedLayerName != null)
            {
                m_rasterizedLayerTransform = GameObject.Find(m_rasterizedLayerName).transform;
                m_rasterizedLayerTransform.SetParent(m_textInputLayersHolder);
                m_rasterizedLayerTransform.localPosition = Vector3.zero;
                m_rasterizedLayerTransform.localScale = Vector3.one;
            }
        }

        public float HandleOC(AddTextLayerOC command)
        {

            // The flag picks which slot is filled; a second command for the same slot overwrites
            // the earlier id and name.
            if (command.rasterized)
            {
                m_rasterizedLayerId = command.layerId;
                m_rasterizedLayerName = command.layerName;
            }
            else
            {
                m_dynamicLayerId = command.layerId;
                m_dynamicLayerName = command.layerName;
            }
            return 0f;
        }

        public float HandleOC(RelocateTextLayerOC command)
        {
            m_defaultLayerId = command.doc.selectedLayerId;
            // The selected layer id is stored first so that it is current before the layers move.
            ChangeParentOfTextInputLayer();

            return 0f;
        }

        public float HandleOC(ScaleBoardOC command)
        {
            ScaleBoard(command.mainLayerTexture);
            // The board has been hidden since Awake, so it is shown only once it has been scaled
            // to the texture.
            setCanvasVisibility(true);

            return 0f;
        }

        public float HandleOC(CreateAndInitArtToolboxOC command)
        {
            m_defaultLayerId = command.doc.selectedLayerId;
            // A blank layer forces the limited draw-tool mode in InitArtToolbox.
            SetToolbox(command.isLayerBlank, command.doc.layers.count);

            return 0f;
        }

        public float HandleOC(ConvertDrawingDocumentIntoPaintingPagesOC command)
        {
            // Passes false, so the colour guide alone decides the draw-tool mode.
            SetToolbox(false, command.layerViewSet.layers.Count);

            return 0f;
        }

        public virtual float HandleOC(PaintLoadDocumentFromPayloadOC command)
        {
            // Puts the drawing surface under the layer view set and reorders the children. The
            // snapshot keeps the loop stable while SetAsLastSibling changes the live order: each
            // active child is cycled to the end in snapshot order. The drawing surface is pushed
            // last when the index reaches childCount minus 2. The outline is moved last on every
            // pass.
            LayerViewSet viewSet = FindObjectOfType<LayerViewSet>();

            if (viewSet != null)
            {
                m_parentForDrawingSurface.transform.SetParent(viewSet.transform);

                Transform[] children = new Transform[viewSet.transform.childCount];
                for (int c = 0; c < children.Length; c++)
                {
                    children[c] = viewSet.transform.GetChild(c);
                }

                for (int i = 0; i < children.Length; i++)
                {
                    if (i == viewSet.transform.childCount - 2)
                    {
                        m_parentForDrawingSurface.transform.SetAsLastSibling();
                    }

                    if (children[i].gameObject.activeSelf)
                    {
                        children[i].SetAsLastSibling();
                    }

                     PaintingPagesDrawingController.instance.SetCanvasOutlineAsLast();
                }
            }

            return 0f;
        }

        public float HandleOC(EndActivityOC command)
        {
            ShowEndDialog();
            return 0f;
        }
		public float HandleOC(PaintingPagesEndDrawingOC command)
		{
			// Turns back on the done button that InitArtToolbox turned off when it built the
			// toolbox.
			ArtToolBox.Find().doneButtonEnable = true;
			return 0f;
		}
        #region DIALOGUES

        private void ShowEndDialog()
        {
            UILayer uiLayer = UILayer.Find();

            PaintingPagesSceneController context = FindObjectOfType<PaintingPagesSceneController>();

            // The scene controller is blocked while the dialog is open; cancel and both
            // confirmation closes call OnCloseEndDialogs to lift the block.
            context.SetEndDialogBlocker(true);


            ArtActivityEndDilaog endDialog = ArtActivityEndDilaog.Create(uiLayer, true);
            endDialog.Cancel = OnCloseEndDialogs;
            endDialog.ClosePrintConfirmationModal = OnCloseEndDialogs;
            endDialog.CloseSaveConfirmationModal = OnCloseEndDialogs;


            uiLayer.ShowModal(endDialog);
            endDialog.Show();
        }

        private void OnCloseEndDialogs()
        {
            PaintingPagesSceneController context = FindObjectOfType<PaintingPagesSceneController>();
            context.SetEndDialogBlocker(false);
        }
        #endregion


        private void InitArtToolbox(bool isLayerBlank, int layersCount)
        {
            PaintingPagesActivityController activityController = PaintingPagesActivityController.Find();

            ArtToolBox artToolbox = ArtToolBox.Create(parentForArtToolbox.transform);


            // With a blank layer, a null colour guide or an empty one, the draw tool gets (false,
            // true, false); any colour guide entry gives (true, true, true).
            if (isLayerBlank || activityController.coloringPayload.m_engineInfo.m_contentInfo.m_colorGuide == null ||
                activityController.coloringPayload.m_engineInfo.m_contentInfo.m_colorGuide.Count == 0)
            {
                artToolbox.SetDrawingModeForDrawTool(false, true, false);
            }
            else
            {
                artToolbox.SetDrawingModeForDrawTool(true, true, true);
            }

            artToolbox.SetDrawingModeForTextTool(false, false, false);
            artToolbox.SetDrawingModeForLineTool(false, true, true);
            artToolbox.SetDrawingModeForShapeTool(false, true, false);

            artToolbox.InitToolModes(true, false, true, true);
            artToolbox.CanTextModeChangeColor(true);

            // Text mode switching goes through OnClickTextMode, which opens or closes the text
            // panel.
            artToolbox.SelectTextMode += OnClickTextMode;

            // Stays off until PaintingPagesEndDrawingOC turns it on.
            artToolbox.doneButtonEnable = false;


            artToolbox.isTapOnCenterOfTool = false;





            PaintingPagesActivityController uiBridge = PaintingPagesActivityController.Find();

            if (uiBridge != null)
            {
                int clrDefault = PaintingPagesActivityController.Find().paintActivity.m_defaultColor;

                // A stored default of 0 gives a default-constructed Color; any other value goes
                // through DecimalToColor.
                if (clrDefault == 0)
                {
                    artToolbox.Initialize(new Color());
                }
                else
                {
                    Color clr = artToolbox.DecimalToColor(clrDefault);
                    artToolbox.Initialize(clr);
                }
            }
            else
            {
                Debug.LogError("MonoUIBridge for paint activity was not found");
                artToolbox.Initialize(new Color());
            }




            ActiveToolView.instance.SetCamera(ActivityCameraController.Find().getCamera);

            // The panel relies on this toolbox: its LateInitialize subscribes to ChooseTool, and
            // its hide paths reset tool modes through it.
            textInput.artToolbox = artToolbox;

            // The drawing controller is told only after the toolbox is fully set up and linked to
            // the panel.
            PaintingPagesDrawingController.instance.OnArtToolboxCreated();
        }

        private void OnClickTextMode(bool isActive)
        {
            // Opening text mode raises the panel and puts the draw tool in limited mode; closing
            // restores the full draw mode and lowers the panel, which rasterizes the text.
            if (isActive)
            {
                StartCoroutine(ShowTextInputField());

                textInput.artToolbox.SetDrawingModeForDrawTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForTextTool(false, false, false);
                textInput.artToolbox.SetDrawingModeForLineTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForShapeTool(false, true, false);
            }
            else
            {
                textInput.artToolbox.SetDrawingModeForDrawTool(true, true, true);
                textInput.artToolbox.SetDrawingModeForTextTool(false, false, false);
                textInput.artToolbox.SetDrawingModeForLineTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForShapeTool(false, true, false);

                textInput.HideTextIputField();
            }
        }


    }
}
