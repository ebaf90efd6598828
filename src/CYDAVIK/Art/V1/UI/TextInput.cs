/*
 * Provides a pop-in panel that slides up from the bottom with a single-line input field for typing
 * text onto the painting. While the panel is active it passes pointer down, drag and up to the
 * drawing controller, and sends every text change to the view builder's dynamic layer. Showing the
 * panel enlarges the drawing surface. Confirming, hiding or removing rasterizes the dynamic text,
 * shrinks the surface back and restores the toolbox modes. m_isPanelActive makes each open and
 * close act only once. An erase button toggles between the eraser tool and the last non-eraser
 * tool.
 */
using System.Collections;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Frameworks = CYDAVIK.Core.V1.Frameworks;
using ArtTollBox = CYDAVIK.ArtActivities.UI.ArtTollBox;


namespace CYDAVIK.Art.V1.UI
{
    public class TextInput : PopInMenu, IBeginDragHandler, IPointerDownHandler
        , IPointerUpHandler, IDragHandler, IPointerClickHandler

    {
        private const string PREFAB_NAME = "TextInput";
        private const float TWEEN_IN_DURATION = 0.5f;
        private const float TWEEN_OUT_DURATION = 0.5f;
		/// <summary>
		/// Tool id chosen when eraser mode turns on; OnToolChanged never stores it as the previous
		/// tool.
		/// </summary>
		private const int ERASER_TOOL_ID = 15;
		/// <summary>
		/// NONE is the state after LowerDown; the erase button moves NONE or OFF to ON, and ON to
		/// OFF.
		/// </summary>
		public enum EraserMode
		{
			NONE = 0,
			ON = 1,
			OFF = 2
		}

        [SerializeField]
        private Button m_clearButton;
        [SerializeField]
        private Button m_eraseButton;
        [SerializeField]
        private Button m_removeButton;
        [SerializeField]
        private InputField m_targetText;
        [SerializeField]
        private GameObject m_imageHolderRect;

        private PaintingPagesDrawingController m_ppDrawController;
        private PaintingPagesViewBuilder m_ppViewBuilder;


        public PaintingPagesViewBuilder ppViewBuilder
        {
            get { return m_ppViewBuilder; }
        }

        /// <summary>
        /// Guards the open and close paths so that repeated show or hide calls do nothing, and
        /// gates pointer and text handling.
        /// </summary>
        private bool m_isPanelActive;
        private bool m_isEraserActivated;
        private Canvas m_canvas;
        private Image m_imageHolderImageComponent;
        private RectTransform m_imageHolderRectTransform;
        private ArtToolBox m_artToolbox;
        public ArtToolBox artToolbox
        {
            get { return m_artToolbox; }
            set { m_artToolbox = value; }
        }
		private EraserMode m_eraserMode;
		/// <summary>
		/// Last non-eraser tool chosen, restored when eraser mode turns off; it is 0 until some
		/// tool is chosen.
		/// </summary>
		private int m_prevTool;

        #region INITIALIZATION
        protected override void Awake()
        {
            base.Awake();
            // Listeners and cached components are set up in Awake, while scene lookups wait for
            // Start.
            Initialize();

        }

        private void Start()
        {
            LateInitialize();
        }

        /// <summary>
        /// The input field starts non-interactable and single-line.
        /// </summary>
        private void Initialize()
        {
            m_inDirection = Direction.IN_FROM_BOTTOM;
            m_outDirection = Direction.OUT_TO_BOTTOM;

            m_isCloseButtonRequired = true;

            m_closeButton.onClick.AddListener(OnConfirmButtonPressed);
            m_clearButton.onClick.AddListener(OnClearButtonPressed);
            m_eraseButton.onClick.AddListener(OnEraseButtonPressed);
            m_removeButton.onClick.AddListener(OnRemoveButtonPressed);
            m_targetText.onValueChanged.AddListener(OnKeyButtonPressed);


            m_targetText.interactable = false;
            m_targetText.inputType = InputField.InputType.Standard;
            m_targetText.lineType = InputField.LineType.SingleLine;

            m_imageHolderRectTransform = m_imageHolderRect.GetComponent<RectTransform>();
            m_imageHolderImageComponent = m_imageHolderRect.GetComponent<Image>();
            DOTween.Init();
        }

        /// <summary>
        /// m_artToolbox must already be assigned, which the view builder does while building the
        /// toolbox, or subscribing to ChooseTool fails.
        /// </summary>
        private void LateInitialize()
        {
            m_canvas = UILayer.Find().gameObject.GetComponent<Canvas>();
            m_ppDrawController = PaintingPagesDrawingController.instance;
            m_ppViewBuilder = Frameworks.MonoMVC.View.instance.gameObject.GetComponent<PaintingPagesViewBuilder>();
            m_artToolbox.ChooseTool += OnToolChanged;
        }

        public static TextInput Create(Transform parent)
        {
            var gameObject = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;

            // Renaming drops the "(Clone)" suffix that Instantiate adds, so Find can later locate
            // this object by PREFAB_NAME.
            gameObject.name = PREFAB_NAME;

            var textInput = gameObject.GetComponent<TextInput>();

            // Passing false keeps the prefab's local layout, and SetAsLastSibling draws the panel
            // above its siblings.
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.SetAsLastSibling();

            return textInput;
        }

        public static TextInput Find()
        {
            // GameObject.Find only sees active objects, so while the panel is inactive this path
            // creates a new instance under the view.
            var gameObject = GameObject.Find(PREFAB_NAME);

            if (gameObject == null)
            {
                return Create(Frameworks.MonoMVC.View.instance.gameObject.transform);
            }
            else
            {
                var textInput = gameObject.GetComponent<TextInput>();
                return textInput;
            }

        }
        #endregion


        #region PUBLIC METHODS
        /// <summary>
        /// Closes the panel: it lowers it, rasterizes the typed text, returns the drawing surface
        /// to normal size and restores the toolbox modes.
        /// </summary>
        public void HideTextIputField()
        {
            if (m_isPanelActive)
            {
                m_isPanelActive = false;

                StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();

                m_ppViewBuilder.RasterizeLayers();
                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                SetDefaultArtToolbox();
                Hide();
            }
        }

        /// <summary>
        /// Opens the panel and enlarges the drawing surface using the rasterized and default layer
        /// ids from the view builder.
        /// </summary>
        public void ShowTextIputField()
        {
            if (!m_isPanelActive)
            {
                m_isPanelActive = true;

                StartCoroutine(RaiseUp());

                m_targetText.ActivateInputField();

                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, true, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                Show();
            }
        }

        private void SetDefaultArtToolbox()
        {
            {
                artToolbox.SetDrawingModeForDrawTool(true, true, true);
                artToolbox.SetDrawingModeForTextTool(false, false, false);
                artToolbox.SetDrawingModeForLineTool(false, true, false);
                artToolbox.SetDrawingModeForShapeTool(false, true, false);
            }
        }

        private void ShowActiveTool(bool isActive)
        {
            ActiveToolView activeToolView = FindObjectOfType<ActiveToolView>();
            // Child 0 is taken to be the circle of the active tool view; when it is shown, the
            // tool view moves to the panel's position and no longer hides on finger up.
            GameObject circle = activeToolView.gameObject.transform.GetChild(0).gameObject; // Activating only circle (not a text)
            circle.SetActive(isActive);
            activeToolView.SetActiveHideWhenFingerUp(!isActive);
            if (isActive)
			{
				activeToolView.transform.position = transform.position;
			}
        }

        #endregion

        #region PRIVATE_METHODS
        /// <summary>
        /// Clears the text, closes the panel and deactivates it. Waiting for LowerDown to finish
        /// matters here, because SetActive(false) at the end would stop coroutines still running on
        /// this object.
        /// </summary>
        private IEnumerator Remove()
        {
            artToolbox.DeleteShapeFrameAndActiveSurface();

            yield return new WaitForEndOfFrame();

            OnClearButtonPressed();
            if (m_isPanelActive)
            {
                m_isPanelActive = false;

                yield return StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();

                m_ppViewBuilder.RasterizeLayers();
                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);
                SetDefaultArtToolbox();
                Hide();
            }
            artToolbox.ActiveTextMode(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the text: it closes the panel and rasterizes what was typed, but unlike Remove it
        /// leaves the object active.
        /// </summary>
        private IEnumerator Confirm()
        {
            artToolbox.DeleteShapeFrameAndActiveSurface();
            yield return new WaitForEndOfFrame();

            if (m_isPanelActive)
            {
                m_isPanelActive = false;

                artToolbox.DeleteShapeFrameAndActiveSurface();
                StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();
                m_ppViewBuilder.RasterizeLayers();
                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);
                SetDefaultArtToolbox();


                Hide();
            }
        }
        #endregion


        #region IPointerClickHandler implementation
        public void OnPointerClick(PointerEventData eventData)
        {
        }

        #endregion


        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
                m_ppDrawController.OnStartDraw(eventData);
            }
        }

        #endregion


        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
                m_ppDrawController.OnEndDrawing(eventData);
                // The input field is activated again after each stroke so typing can go on.
                m_targetText.ActivateInputField();
            }
        }

        #endregion


        #region IDragHandler implementation

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
                m_ppDrawController.OnDraw(eventData);
            }
        }

        #endregion

        private void OnToolChanged(int toolId)
        {
			if (toolId != ERASER_TOOL_ID)
            {
                // Remembers the tool so the erase button can switch back to it.
                m_prevTool = toolId;
            }
        }

        private void OnEraseButtonPressed()
        {
			//we always select our eraser as active tool for eraser mode.
			if (m_eraserMode == EraserMode.NONE || m_eraserMode == EraserMode.OFF)
			{
				Frameworks.MonoMVC.Facade.instance.Run(new SelectToolIC(ERASER_TOOL_ID));
                artToolbox.DeleteShapeFrameAndActiveSurface();
				m_eraserMode = EraserMode.ON; 
			}
			else 
			{
				// Switching eraser mode off restores m_prevTool, which is 0 if no other tool was
				// chosen.
				Frameworks.MonoMVC.Facade.instance.Run(new SelectToolIC(m_prevTool)); 
				m_eraserMode = EraserMode.OFF;
			}
        }

        private void OnRemoveButtonPressed()
        {
            // Resets the toolbox to no drawing mode, the draw container and tool 0 before the
            // coroutine closes the panel.
            Facade.instance.Run(new ArtTollBox.SelectDrawingModeContainerIC((int)ArtToolBox.DrawingModeState.NONE));
            Facade.instance.Run(new SelectToolContainerIC((int)ArtToolBox.ToolContainerState.DRAW_TOOL));
            Facade.instance.Run(new SelectToolIC(0));
            StartCoroutine(Remove());

        }
        private void OnClearButtonPressed()
        {
            m_ppViewBuilder.ClearLayers();
            // Setting the text raises onValueChanged, so OnKeyButtonPressed also sends the empty
            // text to the dynamic layer.
            m_targetText.text = string.Empty;
        }

        private void OnConfirmButtonPressed()
        {
            Facade.instance.Run(new ArtTollBox.SelectDrawingModeContainerIC((int)ArtToolBox.DrawingModeState.NONE));
            Facade.instance.Run(new SelectToolContainerIC((int)ArtToolBox.ToolContainerState.DRAW_TOOL));
            Facade.instance.Run(new SelectToolIC(0));
            StartCoroutine(Confirm());
        }

        private void OnKeyButtonPressed(string s)
        {
            // Runs on every value change, including ones made in code, so only an open panel
            // forwards text.
            if (m_isPanelActive && !m_isEraserActivated)
            {
                m_ppViewBuilder.EditTextLayer(m_targetText.text);
            }
        }

        /// <summary>
        /// Failure callback for EditTextLayer that drops the last character. Setting the text fires
        /// onValueChanged again, so the shorter text is sent back to the dynamic layer.
        /// </summary>
        public void OnFailedToPrintLatter()
        {
            string tmpStrInput = m_targetText.text;
            string newStr = tmpStrInput.Remove(tmpStrInput.Length - 1);
            m_targetText.text = newStr;
        }

        #region ANIMATIONS
        protected IEnumerator RaiseUp()
        {
            m_removeButton.gameObject.SetActive(true);

            m_targetText.GetComponent<CanvasGroup>().blocksRaycasts = true;

            var rect = GetComponent<RectTransform>();
            rect.DOKill();
            // Puts the panel's center half its height above the canvas bottom. Example: yMin -768
            // and a height of 300 give y -618.
            rect.DOLocalMove(new Vector2(0, m_canvas.GetComponent<RectTransform>().rect.yMin + (rect.rect.height / 2)), TWEEN_IN_DURATION);

            m_imageHolderImageComponent.DOFade(1f, TWEEN_IN_DURATION);

            yield return new WaitForSeconds(TWEEN_IN_DURATION);

            // The input field blocks raycasts only while the tween runs and lets them through once
            // the panel is up.
            m_targetText.GetComponent<CanvasGroup>().blocksRaycasts = false;
            ShowActiveTool(true);
        }

        protected IEnumerator LowerDown()
        {

            m_removeButton.gameObject.SetActive(false);
            ShowActiveTool(false);

			// Leaving the panel always resets eraser mode, so the next erase press selects the
			// eraser.
			m_eraserMode = EraserMode.NONE;

            var rect = GetComponent<RectTransform>();
            rect.DOKill();
            // Moves the center to the canvas bottom, leaving half the panel below it, and fades
            // the image holder to half opacity.
            rect.DOLocalMove(new Vector2(0, m_canvas.GetComponent<RectTransform>().rect.yMin), TWEEN_IN_DURATION);

            m_imageHolderImageComponent.DOFade(0.5f, TWEEN_IN_DURATION);

            yield return new WaitForSeconds(TWEEN_OUT_DURATION);

            artToolbox.ActiveTextMode(false);
        }
        #endregion

    }
}
