/*
 * Drives a drawing toolbox UI in Unity. It loads a phone or tablet prefab, wires the panel buttons
 * and swipe lists to private handlers, and turns user input into commands run through
 * Facade.instance. The HandleOC overloads then react to the matching output commands by updating
 * panels and raising the public events. State shared across the flow includes the current tool
 * container id, the chosen container and drawing-mode states, the committed colour-mode index, the
 * selected tool id and a per-container list of allowed drawing modes. Awake registers all modes
 * for the four containers, InitToolModes must run before the first SelectDrawingModeContainerOC
 * arrives, and Initialize(Color) starts the command chain and requests the sound assets that
 * voiceovers need.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.ArtActivities.UI.ArtTollBox;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Art.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.ArtActivities.UI
{
	/// <summary>
	/// Receives six output-command types through IMonoListener. Each HandleOC returns 0 and may
	/// itself run further input commands through the Facade.
	/// </summary>
	public class ArtToolBox : MonoBehaviour, IMonoListener<SelectToolOC>, IMonoListener<SelectColorOC>, IMonoListener<SelectDrawingModeOC>, IMonoListener<SelectToolContainerOC>, IMonoListener<SwapHandOC>, IMonoListener<SelectDrawingModeContainerOC>
	{
		public const string SOUND_ASSETS_KEY = "ArtToolBox";
		private const string PREFAB_NAME_TABLET = "ArtToolBoxTablet";
		private const string CONTAINER_NAME_TABLET = "ArtToolBoxTablet";
		private const string PREFAB_NAME_PHONE = "ArtToolBoxPhone";
		private const string CONTAINER_NAME_PHONE = "ArtToolBoxPhone";
		private const string BUNDLE_ID_TABLET = "arttoolboxtablet";
		private const string BUNDLE_ID_PHONE = "arttoolboxphone";
		private const string ASSET_SHAPE_FRAME_TABLET = "ShapeFrameTablet";
		private const string ASSET_SHAPE_FRAME_PHONE = "ShapeFramePhone";
		private const string ART_TOOLBOX_SOUND_TAG = "ArtToolboxSounds";
		/// <summary>
		/// Enabled containers, ascending by enum value. It is filled once by InitToolContainerList
		/// and is empty until the first SelectDrawingModeContainerOC; InitDrawingMode waits on
		/// that.
		/// </summary>
		private List<ToolContainerState> listToolContainer = new List<ToolContainerState>();
		/// <summary>
		/// Allowed drawing modes per container. Each list is built by RestrictDrawingMode in
		/// ascending ordinal order, which the switching search relies on. Only DRAW, TEXT, LINE and
		/// SHAPE are keys, so indexing with EXTRA_DRAW_TOOL throws.
		/// </summary>
		private Dictionary<ToolContainerState, List<DrawingModeState>> m_ToolContainerDrawingModeDict = new Dictionary<ToolContainerState, List<DrawingModeState>>();
		/// <summary>
		/// Availability flags filled by InitToolModes. InitToolContainerList indexes it directly,
		/// so all four keys must be present by then.
		/// </summary>
		private Dictionary<ToolContainerState, bool> m_listAvailableToolMode = new Dictionary<ToolContainerState, bool>();

		// ButtonActionDelegate
		public event ButtonActionDelegate ButtonClear;
		public event ButtonActionDelegate ButtonUndo;
		public event ButtonActionDelegate ButtonDone;
		// ToolContainerDelegate
		public event ToolContainerDelegate ChooseToolContainer;
		// ToolSelectDelegate
		public event ToolSelectDelegate ChooseTool;
		// DrawingModeDelegate
		public event DrawingModeDelegate ChooseDrawingMode;
		// ChooseHandDelegate
		public event ChooseHandDelegate ChooseHand;
		// ChooseColorDelegate
		public event ChooseColorDelegate ChooseColor;
		// TextModDelegate
		public event ClickMode SelectTextMode;

		public delegate void ButtonActionDelegate();
		public delegate void ToolContainerDelegate(ToolContainerState state);
		/// <summary>
		/// selectedIndex carries the tool id taken from SelectToolOC, not a list position.
		/// </summary>
		public delegate void ToolSelectDelegate(int selectedIndex);
		public delegate void DrawingModeDelegate(DrawingModeState state);
		public delegate void ChooseHandDelegate(bool isLeftHand);
		public delegate void ChooseColorDelegate(Color color);
		/// <summary>
		/// Receives the text-mode state after each toggle in DrawToolsSelected.
		/// </summary>
		public delegate void ClickMode(bool isActive);

		[SerializeField]
		private ToolSet m_toolSetPanel;
		[SerializeField]
		private ToolPanel m_toolBoxPanel;
		[SerializeField]
		private ColorPicker m_colorPickerPanel;
		[SerializeField]
		private ShapePanel m_toolShapePanel;
		[SerializeField]
		private LinePanel m_toolLinePanel;

		/// <summary>
		/// Set in Start and cleared in OnDestroy. Until Start runs, Find falls back to a scene
		/// search by ContainerName.
		/// </summary>
		private static ArtToolBox m_cachedInstance;
		/// <summary>
		/// Returned by GetWidth, which treats every non-phone device as a tablet.
		/// </summary>
		private static float WIDTH_PHONE = 250f;
		private static float WIDTH_TABLET = 182f;

		private ActiveToolView m_activeToolView;

		/// <summary>
		/// Integer id of the active container, written only by HandleOC(SelectToolContainerOC). It
		/// is also used as the tool navigation list index.
		/// </summary>
		private int m_currentToolContainer;
		/// <summary>
		/// Navigation index of the last confirmed drawing mode. The switch handlers snap the list
		/// back to it until the resulting SelectDrawingModeOC updates it.
		/// </summary>
		private int m_currentColorMode;
		/// <summary>
		/// Starts at DRAW_TOOL, which matches the default container id 0. So a first container
		/// command for id 0 counts as no change and raises no ChooseToolContainer.
		/// </summary>
		private ToolContainerState m_currentChooseToolContainerState = ToolContainerState.DRAW_TOOL;
		/// <summary>
		/// Starts at NONE (3). GetIndexOfDrawingMode only yields 0–2, so the first
		/// SelectDrawingModeOC always counts as a change, which plays the animation and raises
		/// ChooseDrawingMode.
		/// </summary>
		private DrawingModeState m_currentChooseDrawingModeState = DrawingModeState.NONE;

		private int m_currentSelectTool;
		private DrawingController m_drawingSurface;
		/// <summary>
		/// Whether text mode is toggled on. It flips on each tap of the already-current text
		/// container.
		/// </summary>
		private bool m_selectedTextModeState = false;
		private bool m_canTextModeChangeColor = false;
		/// <summary>
		/// Tints TextModeImage. The active and inactive tints are applied by
		/// CanTextModeChangeColor, ActiveTextMode and the text-container toggle.
		/// </summary>
		private Color m_activeColorDrawingMode = new Color(0.99f, 0.47f, 0.07f);
		private Color m_inactiveColorDrawingMode = new Color(0.13f, 0.53f, 0.93f);
		/// <summary>
		/// Static, so it is shared by every instance. It is set by Create and nulled in OnDestroy.
		/// </summary>
		private static GameObject m_shapeFrameObject;
		/// <summary>
		/// The numeric values double as container ids in commands, navigation-list indices and sort
		/// keys. Reordering them changes navigation order and the wrap-around search.
		/// </summary>
		public enum ToolContainerState
		{
			DRAW_TOOL = 0,
			TEXT_TOOL = 1,
			LINE_TOOL = 2,
			SHAPE_TOOL = 3,
			EXTRA_DRAW_TOOL = 4
		}

		/// <summary>
		/// Ordinals 0–2 are used as colour-mode navigation indices and match GetIndexOfDrawingMode.
		/// NONE (3) falls to NORMAL in GetDrawingMode.
		/// </summary>
		public enum DrawingModeState
		{
			MASKED_FILLING,
			NORMAL,
			MASKED_DRAWING,
			NONE
		}
		public enum ClickColorModeState
		{
			NONE,
			LEFT,
			RIGHT
		}

		/// <summary>
		/// Set only at the end of OnSoundAssetsReceived. Until then the hand-swap and drawing-mode
		/// sounds are skipped.
		/// </summary>
		private bool isSoundInitialized = false;
		private Dictionary<string, string> m_soundMap;
		private Dictionary<string, SoundConfigParamObject> m_voiceovers;

		public int shapeLayerId
		{
			get;
			set;
		}

		public int mainLayerId
		{
			get;
			set;
		}

		public int currentToolContainer
		{
			get
			{
				return m_currentToolContainer;
			}
		}

		public int currentSelectTool
		{
			get
			{
				return m_currentSelectTool;
			}
		}

		/// <summary>
		/// Read live from the tool set panel, so it reflects that panel rather than a value stored
		/// here.
		/// </summary>
		public Color selectedColor { get { return m_toolSetPanel.currentColor; } }

		public int indexItemToolGroup { get { return m_toolSetPanel.indexItemToolGroup; } }

		public int indexItemColorMode { get { return m_toolSetPanel.indexItemColorMode; } }

		/// <summary>
		/// Cleared by DoneButton after the end-of-activity command. Callers re-enable it through
		/// this setter.
		/// </summary>
		public bool doneButtonEnable
		{
			set { m_toolSetPanel.doneButton.interactable = value; }
			get { return m_toolSetPanel.doneButton.interactable; }
		}

		public float width
		{
			// Multiplies the panel's sizeDelta by this object's local scale, not the panel's own
			// scale.
			get { return m_toolSetPanel.GetComponent<RectTransform>().sizeDelta.x * transform.localScale.x; }
		}
		public float height
		{
			get { return m_toolSetPanel.GetComponent<RectTransform>().sizeDelta.y * transform.localScale.y; }
		}

		public GameObject ShapeFrameObject
		{
			get
			{
				return m_shapeFrameObject;
			}
		}

		/// <summary>
		/// Proxies the ActiveToolView found among the children in Awake.
		/// </summary>
		public bool isTapOnCenterOfTool
		{
			get
			{
				return m_activeToolView.isTapCenter;
			}
			set
			{
				m_activeToolView.isTapCenter = value;
			}
		}

		public static string BundleId
		{
			get
			{
				// Any device type other than TABLET gets the phone bundle. Create and GetWidth
				// instead test against PHONE.
				return (QualityManager.GetDeviceType() != HandheldType.TABLET ? BUNDLE_ID_PHONE : BUNDLE_ID_TABLET);
			}
		}
		public static string PrefabName
		{
			get
			{
				return (QualityManager.GetDeviceType() != HandheldType.TABLET ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET);
			}
		}

		public static string ContainerName
		{
			get
			{
				return (QualityManager.GetDeviceType() != HandheldType.TABLET ? CONTAINER_NAME_PHONE : CONTAINER_NAME_TABLET);
			}
		}

		/// <summary>
		/// Loads the device prefab and the shape-frame prefab from Resources and instantiates the
		/// prefab under parent. SetParent with worldPositionStays false keeps the prefab's local
		/// layout. The instance is renamed to ContainerName so Find can locate it later.
		/// </summary>
		public static ArtToolBox Create(Transform parent)
		{
			string shapeFrameResourceName;
			// Every non-phone device gets the tablet frame here, whereas PrefabName treats every
			// non-tablet device as a phone.
			if (QualityManager.GetDeviceType() != HandheldType.PHONE)
			{
				shapeFrameResourceName = ASSET_SHAPE_FRAME_TABLET;
			}
			else
			{
				shapeFrameResourceName = ASSET_SHAPE_FRAME_PHONE;
			}
			GameObject originalPrefab = Resources.Load<GameObject>(PrefabName);
			m_shapeFrameObject = Resources.Load<GameObject>(shapeFrameResourceName);
			GameObject artToolBoxObject = Instantiate(originalPrefab);

			artToolBoxObject.transform.SetParent(parent, false);
			artToolBoxObject.name = ContainerName;

			ArtToolBox artToolBox = artToolBoxObject.GetComponent<ArtToolBox>();
			return artToolBox;
		}

		public static float GetWidth()
		{
			return QualityManager.GetDeviceType() != HandheldType.PHONE ? WIDTH_TABLET : WIDTH_PHONE;
		}
		/// <summary>
		/// Returns the cached instance once Start has run. Before that it searches the scene by
		/// name and returns null when nothing matches.
		/// </summary>
		public static ArtToolBox Find()
		{
			if (m_cachedInstance != null)
			{
				return m_cachedInstance;
			}

			GameObject artToolBoxObject = GameObject.Find(ContainerName);

			ArtToolBox artToolBox = null;
			if (artToolBoxObject != null)
			{
				artToolBox = artToolBoxObject.GetComponent<ArtToolBox>();
			}
			return artToolBox;
		}

		/// <summary>
		/// Dictionary.Add rejects duplicate keys, so a second call on the same instance throws.
		/// EXTRA_DRAW_TOOL gets no flag.
		/// </summary>
		public void InitToolModes(bool isDrawingToolExists, bool isTextExists, bool isLinesExists, bool isShapeExists)
		{
			m_listAvailableToolMode.Add(ToolContainerState.DRAW_TOOL, isDrawingToolExists);
			m_listAvailableToolMode.Add(ToolContainerState.TEXT_TOOL, isTextExists);
			m_listAvailableToolMode.Add(ToolContainerState.LINE_TOOL, isLinesExists);
			m_listAvailableToolMode.Add(ToolContainerState.SHAPE_TOOL, isShapeExists);
		}

		public void EnableToolNavigation(bool isActive)
		{
			m_toolSetPanel.leftArrowToolNavigation.SetActive(isActive);
			m_toolSetPanel.rightArrowToolNavigation.SetActive(isActive);
			m_toolSetPanel.toolNavigationList.availableSwipe = isActive;
		}

		/// <summary>
		/// The default parameter is transparent black (all zeros). Such a value, or an explicit
		/// transparent black, is replaced by ColorPicker.DEFAULT_COLOR.
		/// </summary>
		public void Initialize(Color color = new Color())
		{
			// If the draw container allows masked filling, startup routes through the
			// EXTRA_DRAW_TOOL container id, matching what SelectToolContainer(DrawingMode) sends
			// for that mode.
			List<DrawingModeState> drawingModeStateValues = m_ToolContainerDrawingModeDict[ToolContainerState.DRAW_TOOL];
			if (drawingModeStateValues.Contains(DrawingModeState.MASKED_FILLING))
			{
				Facade.instance.Run(new SelectDrawingModeContainerIC((int)ArtToolBox.ToolContainerState.EXTRA_DRAW_TOOL));
			}
			else
			{
				Facade.instance.Run(new SelectDrawingModeContainerIC((int)ArtToolBox.ToolContainerState.DRAW_TOOL));
			}
			if (color == new Color())
				color = ColorPicker.DEFAULT_COLOR;
			m_colorPickerPanel.InitCurrentColor(color);
			m_toolSetPanel.HighlightColor(color);
			m_toolSetPanel.animFreeColoring.SetColor(color);
			m_toolSetPanel.animMaskedColoring.SetColor(color);
			m_toolSetPanel.animColorFilling.SetColor(color);
			// Selects tool id 0 and colour slot 0. Both are handled by the HandleOC overloads for
			// their output commands.
			Facade.instance.Run(new SelectToolIC(0));
			Facade.instance.Run(new SelectColorIC(0, color));
			// Sound is requested last. Voiceovers stay silent until the server response arrives.
			GetSoundAssets();
		}

		/// <summary>
		/// Registers all three modes for the four containers so later dictionary lookups find a
		/// key. SetDrawingModeFor* calls can narrow them afterwards.
		/// </summary>
		void Awake()
		{
			RestrictDrawingMode(ToolContainerState.DRAW_TOOL, true, true, true);
			RestrictDrawingMode(ToolContainerState.TEXT_TOOL, true, true, true);
			RestrictDrawingMode(ToolContainerState.LINE_TOOL, true, true, true);
			RestrictDrawingMode(ToolContainerState.SHAPE_TOOL, true, true, true);
			this.m_activeToolView = base.GetComponentInChildren<ActiveToolView>();
		}

		void Start()
		{
			// Wires the serialized panels, then publishes this instance for Find. Find calls made
			// before Start rely on the scene search.
			Initialize(m_toolSetPanel, m_toolBoxPanel, m_colorPickerPanel, m_toolShapePanel, m_toolLinePanel);
			m_cachedInstance = this;
		}

		/// <summary>
		/// Subscribes every UI callback. Nothing here removes the subscriptions, so calling it
		/// twice would fire each handler twice.
		/// </summary>
		void Initialize(ToolSet toolSet, ToolPanel toolPanel, ColorPicker colorPicker, ShapePanel shapePanel, LinePanel linePanel)
		{
			m_toolSetPanel = toolSet;
			m_toolSetPanel.toolNavigationList.switchCooldown = 1f;
			m_toolSetPanel.toolNavigationList.onSelect.AddListener(DrawToolTap);
			m_toolSetPanel.toolNavigationList.onPrevious.AddListener(DrawToolSwitchLeft);
			m_toolSetPanel.toolNavigationList.onNext.AddListener(DrawToolSwitchRight);

			m_toolSetPanel.colorModeNavigationList.onPrevious.AddListener(DrawModeSwitchLeft);
			m_toolSetPanel.colorModeNavigationList.onNext.AddListener(DrawModeSwitchRight);
			m_toolSetPanel.colorModeNavigationList.onSelect.AddListener(DrawModeTap);

			// Both swipe directions run the same handler, which reads the list's index. A tap
			// instead inverts that index, giving a toggle.
			toolPanel.ColorModeNavigationList.onPrevious.AddListener(SwapHand);
			toolPanel.ColorModeNavigationList.onNext.AddListener(SwapHand);
			toolPanel.ColorModeNavigationList.onSelect.AddListener(TapSwapHand);
			m_toolBoxPanel = toolPanel;
			m_toolBoxPanel.currentToolId = 0;

			m_colorPickerPanel = colorPicker;
			m_toolShapePanel = shapePanel;
			m_toolLinePanel = linePanel;

			m_colorPickerPanel.Open += OpenColorPickerPanel;
			m_toolSetPanel.clearButton.onClick.AddListener(ClearDoodle);
			m_toolSetPanel.undoButton.onClick.AddListener(UndoAction);
			m_toolSetPanel.doneButton.onClick.AddListener(DoneButton);

			m_toolLinePanel.OpenPanelAction += OpenPanelAction;
			m_toolLinePanel.ClosePanelAction += ClosePanelAction;
			m_toolBoxPanel.OpenPanelAction += OpenPanelAction;
			m_toolBoxPanel.ClosePanelAction += ClosePanelAction;
			m_toolShapePanel.OpenPanelAction += OpenPanelAction;
			m_toolShapePanel.ClosePanelAction += ClosePanelAction;

			m_colorPickerPanel.PickColor += m_toolLinePanel.UpdateColor;
			m_colorPickerPanel.PickColor += m_toolBoxPanel.UpdateColor;
			m_colorPickerPanel.PickColor += ShowColoringModeAnimation;

			// Keeps the last enabled DrawingController found and destroys the components (not
			// their GameObjects) of disabled ones. If several are enabled, the last one found
			// wins.
			DrawingController[] drawingSurfaces = FindObjectsOfType<DrawingController>();
			foreach (DrawingController drawingSurface in drawingSurfaces)
			{
				if (drawingSurface.enabled)
				{
					m_drawingSurface = drawingSurface;
				}
				else
				{
					Destroy(drawingSurface);
				}
			}
			// Deselect text mode.
			this.m_selectedTextModeState = false;
			this.m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
		}

		/// <summary>
		/// Colour picks recolour the three preview animations and replay the one for the current
		/// mode.
		/// </summary>
		void ShowColoringModeAnimation(Color pickedColor)
		{
			m_toolSetPanel.animFreeColoring.SetColor(pickedColor);
			m_toolSetPanel.animMaskedColoring.SetColor(pickedColor);
			m_toolSetPanel.animColorFilling.SetColor(pickedColor);
			PlayDrawingModeAnimations();
		}

		void ClosePanelAction()
		{
			m_toolSetPanel.frameSelectedToolContainer.SetActive(false);
		}

		void OpenPanelAction()
		{
			m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
		}

		public void OnDestroy()
		{
			m_soundMap = null;
			m_voiceovers = null;
			UnityAudioPlayerController.instance.ReleaseByTag(ART_TOOLBOX_SOUND_TAG);
			m_shapeFrameObject = null;
			m_cachedInstance = null;
		}

		/// <summary>
		/// Stops every preview before starting only the pair for the current mode. NONE starts
		/// nothing.
		/// </summary>
		void PlayDrawingModeAnimations()
		{
			m_toolSetPanel.animFreeColoring.StopAnimation();
			m_toolSetPanel.animPencilFreeColoring.StopAnimation();
			m_toolSetPanel.animMaskedColoring.StopAnimation();
			m_toolSetPanel.animPencilMaskedColoring.StopAnimation();
			m_toolSetPanel.animBucketRotating.StopAnimation();
			if (m_currentChooseDrawingModeState == DrawingModeState.MASKED_FILLING)
			{
				m_toolSetPanel.animColorFilling.AnimatetCanvasRenderer();
				m_toolSetPanel.animBucketRotating.RotateBucket();
			}
			else if (m_currentChooseDrawingModeState == DrawingModeState.NORMAL)
			{
				m_toolSetPanel.animFreeColoring.AnimatetCanvasRenderer();
				m_toolSetPanel.animPencilFreeColoring.MovePencil();
			}
			else if (m_currentChooseDrawingModeState == DrawingModeState.MASKED_DRAWING)
			{
				m_toolSetPanel.animMaskedColoring.AnimatetCanvasRenderer();
				m_toolSetPanel.animPencilMaskedColoring.MovePencil();
			}
		}

		/// <summary>
		/// Waits frame by frame until InitToolContainerList has filled the container list. It acts
		/// only when this container is the first, initially selected one. It picks the first
		/// allowed mode, or re-applies the current one if none are allowed.
		/// </summary>
		private IEnumerator InitDrawingMode(ToolContainerState toolContainer)
		{
			while (listToolContainer.Count == 0)
			{
				yield return new WaitForEndOfFrame();
			}
			if (toolContainer == listToolContainer[0])
			{
				if (m_ToolContainerDrawingModeDict[toolContainer].Count > 0)
				{
					SwitchDrawingMode(m_ToolContainerDrawingModeDict[toolContainer][0]);
				}
				else
				{
					SwitchDrawingMode(m_currentChooseDrawingModeState);
				}
			}
		}

		/// <summary>
		/// Raises the colouring blocker and snaps the list back to the confirmed index. The
		/// resulting SelectDrawingModeOC sets the real index and hides the blocker.
		/// </summary>
		void SwitchDrawingMode(DrawingModeState drawingModeState)
		{
			m_toolSetPanel.coloringModeBlocker.SetActive(true);
			int itemIndex = (int)drawingModeState;
			m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
			DrawingMode drawingMode = GetDrawingMode(itemIndex);
			SelectDrawingMode(drawingMode);
		}

		/// <summary>
		/// Must run after Awake has registered defaults. The coroutine applies the new restriction
		/// once the containers are known.
		/// </summary>
		public void SetDrawingModeForDrawTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
		{
			RestrictDrawingMode(ToolContainerState.DRAW_TOOL, isMaskedFilling, isNormal, isMaskedDrawing);
			StartCoroutine(InitDrawingMode(ToolContainerState.DRAW_TOOL));
		}

		public void SetDrawingModeForTextTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
		{
			RestrictDrawingMode(ToolContainerState.TEXT_TOOL, isMaskedFilling, isNormal, isMaskedDrawing);
			StartCoroutine(InitDrawingMode(ToolContainerState.TEXT_TOOL));
		}

		public void SetDrawingModeForLineTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
		{
			RestrictDrawingMode(ToolContainerState.LINE_TOOL, isMaskedFilling, isNormal, isMaskedDrawing);
			StartCoroutine(InitDrawingMode(ToolContainerState.LINE_TOOL));
		}

		public void SetDrawingModeForShapeTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
		{
			RestrictDrawingMode(ToolContainerState.SHAPE_TOOL, isMaskedFilling, isNormal, isMaskedDrawing);
			StartCoroutine(InitDrawingMode(ToolContainerState.SHAPE_TOOL));
		}

		/// <summary>
		/// A false argument forces the active tint. A true argument resets to the inactive tint,
		/// and later toggles then recolour the icon.
		/// </summary>
		public void CanTextModeChangeColor(bool canTextModeChangeColor)
		{
			this.m_canTextModeChangeColor = canTextModeChangeColor;
			if (!this.m_canTextModeChangeColor)
				this.m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
			else
				this.m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
		}

		public void ActiveTextMode(bool isActive)
		{
			this.m_selectedTextModeState = isActive;
			if(this.m_selectedTextModeState && this.m_canTextModeChangeColor)
				this.m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
			else
				this.m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
		}

		/// <summary>
		/// Builds the list in fixed order MASKED_FILLING, NORMAL, MASKED_DRAWING, so it stays
		/// ascending. It replaces any earlier list. With all flags false the list is empty, which
		/// later shows noColoringMode and hides the mode arrows.
		/// </summary>
		void RestrictDrawingMode(ToolContainerState toolContainer, bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
		{
			List<DrawingModeState> drawingModeStateValues = new List<DrawingModeState>();
			if (isMaskedFilling)
			{
				drawingModeStateValues.Add(DrawingModeState.MASKED_FILLING);
			}
			if (isNormal)
			{
				drawingModeStateValues.Add(DrawingModeState.NORMAL);
			}
			if (isMaskedDrawing)
			{
				drawingModeStateValues.Add(DrawingModeState.MASKED_DRAWING);
			}
			if (!m_ToolContainerDrawingModeDict.ContainsKey(toolContainer))
			{
				m_ToolContainerDrawingModeDict.Add(toolContainer, drawingModeStateValues);
			}
			else
			{
				m_ToolContainerDrawingModeDict[toolContainer] = drawingModeStateValues;
			}
		}

		/// <summary>
		/// Runs only while the list is empty, so later calls do nothing. A container is kept only
		/// if it is both listed in the command and enabled. At least one must pass, because index 0
		/// is read. For example, ids {0,2,3} with DRAW disabled give [LINE, SHAPE], so container 2
		/// is selected.
		/// </summary>
		void InitToolContainerList(List<int> listIds)
		{
			if (listToolContainer.Count == 0)
			{
				if (listIds.Contains((int)ToolContainerState.DRAW_TOOL) && m_listAvailableToolMode[ToolContainerState.DRAW_TOOL])
				{
					listToolContainer.Add(ToolContainerState.DRAW_TOOL);
				}
				if (listIds.Contains((int)ToolContainerState.TEXT_TOOL) && m_listAvailableToolMode[ToolContainerState.TEXT_TOOL])
				{
					listToolContainer.Add(ToolContainerState.TEXT_TOOL);
				}
				if (listIds.Contains((int)ToolContainerState.LINE_TOOL) && m_listAvailableToolMode[ToolContainerState.LINE_TOOL])
				{
					listToolContainer.Add(ToolContainerState.LINE_TOOL);
				}
				if (listIds.Contains((int)ToolContainerState.SHAPE_TOOL) && m_listAvailableToolMode[ToolContainerState.SHAPE_TOOL])
				{
					listToolContainer.Add(ToolContainerState.SHAPE_TOOL);
				}
				listToolContainer.Sort();
				int firstToolContainerId = (int)listToolContainer[0];
				SelectToolContainer(firstToolContainerId);
			}
		}

		public virtual float HandleOC(SelectToolContainerOC command)
		{
			// Change tool container.
			m_currentToolContainer = command.selectedToolContainer.id;
			return 0.0f;
		}

		/// <summary>
		/// The tool to select defaults to the container's minimum tool id. The current tool is kept
		/// when the command's container equals the chosen state or the navigation list already sits
		/// on the current container.
		/// </summary>
		public virtual float HandleOC(SelectDrawingModeContainerOC command)
		{
			InitToolContainerList(command.toolContainerIds);
			int currentToolContainerItemId = command.selectedToolContainer.GetMinId();
			if (command.selectedToolContainer.id == (int)m_currentChooseToolContainerState || m_toolSetPanel.toolNavigationList.itemSelectedIndex == m_currentToolContainer)
			{
				currentToolContainerItemId = m_currentSelectTool;
			}
			Facade.instance.Run(new SelectToolIC(currentToolContainerItemId));

			m_toolSetPanel.toolNavigationList.itemSelectedIndex = m_currentToolContainer;

			// Only a real container change raises ChooseToolContainer. It also blocks the drawing
			// surface for shapes, or unblocks it and removes any shape frame for other containers.
			if ((int)m_currentChooseToolContainerState != m_currentToolContainer)
			{
				m_currentChooseToolContainerState = (ToolContainerState)m_currentToolContainer;
				if (ChooseToolContainer != null)
				{
					ChooseToolContainer(m_currentChooseToolContainerState);
				}
				if (m_currentChooseToolContainerState == ToolContainerState.SHAPE_TOOL)
				{
					m_drawingSurface.isBlocked = true;
				}
				else
				{
					DeleteShapeFrameAndActiveSurface();
				}
			}
			if (m_ToolContainerDrawingModeDict[(ToolContainerState)m_currentToolContainer].Count > 0)
			{
				m_toolSetPanel.noColoringMode.SetActive(false);
			}
			// Releases the navigation blocker raised by SelectToolContainer(DrawingMode) and the
			// arrow handlers.
			m_toolSetPanel.toolNavigationBlocker.SetActive(false);
			return 0.0f;
		}

		/// <summary>
		/// The text container has no tool panel, so it falls to default. ChooseTool fires only when
		/// the tool id actually changes.
		/// </summary>
		public virtual float HandleOC(SelectToolOC command)
		{
			switch (m_currentToolContainer)
			{
				case (int)ToolContainerState.DRAW_TOOL:
					m_toolBoxPanel.UpdateTool(command.activeTool.id);
					break;
				case (int)ToolContainerState.LINE_TOOL:
					m_toolLinePanel.UpdateTool(command.activeTool.id);
					break;
				case (int)ToolContainerState.SHAPE_TOOL:
					m_toolShapePanel.UpdateTool(command.activeTool.id);
					break;
				default:
					break;
			}
			if (m_currentSelectTool != command.activeTool.id)
			{
				m_currentSelectTool = command.activeTool.id;
				if (ChooseTool != null)
				{
					ChooseTool(m_currentSelectTool);
				}
			}
			return 0.0f;
		}

		/// <summary>
		/// Unblocks the surface whatever the current container is. DeleteShapeFrame, by contrast,
		/// acts only while the shape container is chosen.
		/// </summary>
		public void DeleteShapeFrameAndActiveSurface()
		{
			m_drawingSurface.isBlocked = false;
			ShapeFrame shapeFrame = ShapeFrame.Find();
			if (shapeFrame != null)
			{
				shapeFrame.Delete();
			}
		}

		/// <summary>
		/// The sound map must hold the lefthanded and righthanded keys once sound is initialised,
		/// because it is indexed directly. Index 0 means right-handed. A left-handed choice mirrors
		/// the container icon by 180° about Y.
		/// </summary>
		public virtual float HandleOC(SwapHandOC command)
		{
			if (this.isSoundInitialized)
			{
				SoundConfigParamObject configParamObject = new SoundConfigParamObject();
				configParamObject.m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap[command.isLeftHand ? "lefthanded" : "righthanded"];
				configParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				UnityAudioPlayerController.instance.PlaySound(configParamObject);
			}
			if (!command.isLeftHand)
			{
				m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex = 0;
				m_toolSetPanel.toolContainerIcon.localEulerAngles = new Vector3(0, 0, 0);
			}
			else
			{
				m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex = 1;
				m_toolSetPanel.toolContainerIcon.localEulerAngles = new Vector3(0, 180, 0);
			}
			if (ChooseHand != null)
			{
				ChooseHand(command.isLeftHand);
			}

			return 0;
		}

		/// <summary>
		/// Maps the mode to its list index, for example NORMAL to 1. It then re-runs the container
		/// command, which sends MASKED_FILLING to EXTRA_DRAW_TOOL. Animation and the
		/// ChooseDrawingMode event happen only when the index differs from the stored state.
		/// </summary>
		public virtual float HandleOC(SelectDrawingModeOC command)
		{
			int indexItem = GetIndexOfDrawingMode(command.drawingMode);
			DrawingMode mode = command.drawingMode;
			m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = indexItem;
			m_currentColorMode = indexItem;
			SelectToolContainer(mode);
			m_toolSetPanel.coloringModeBlocker.SetActive(false);

			if ((int)m_currentChooseDrawingModeState != indexItem)
			{
				m_currentChooseDrawingModeState = (DrawingModeState)indexItem;
				PlayDrawingModeAnimations();

				if (ChooseDrawingMode != null)
				{
					ChooseDrawingMode(m_currentChooseDrawingModeState);
				}
			}
			return 0.0f;
		}

		/// <summary>
		/// The shape panel refreshes from its own state, while the line and tool panels receive the
		/// new colour.
		/// </summary>
		public virtual float HandleOC(SelectColorOC command)
		{
			m_toolShapePanel.UpdateShapeColor();
			m_toolBoxPanel.UpdateColor(command.newColor);
			m_toolLinePanel.UpdateColor(command.newColor);
			
			if (ChooseColor != null)
			{
				ChooseColor(command.newColor);
			}
			return 0.0f;
		}

		/// <summary>
		/// Unpacks 0xRRGGBB from the low 24 bits; higher bits are dropped. For example, 0x336699
		/// gives red 51, green 102 and blue 153, which becomes (0.2, 0.4, 0.6). Alpha is 1 from the
		/// three-argument constructor.
		/// </summary>
		public Color DecimalToColor(int value)
		{
			float blue = value & 0xFF;
			float green = (value >> 8) & 0xFF;
			float red = (value >> 16) & 0xFF;
			Color newColor = new Color(red / 255, green / 255, blue / 255);

			return newColor;
		}

		/// <summary>
		/// A swipe to index 0 means right-handed and any other index left-handed.
		/// HandleOC(SwapHandOC) later sets the index back to 0 or 1.
		/// </summary>
		void SwapHand()
		{
			int handleIndex = m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex;
			bool isLeftHand;
			if (handleIndex == 0)
			{
				isLeftHand = false;
			}
			else
			{
				isLeftHand = true;
			}
			Facade.instance.Run(new SwapHandIC(isLeftHand));
		}

		/// <summary>
		/// The inverse mapping of SwapHand, so a tap requests the opposite hand of the one shown.
		/// </summary>
		void TapSwapHand()
		{
			int handleIndex = m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex;
			bool isLeftHand;
			if (handleIndex == 0)
			{
				isLeftHand = true;
			}
			else
			{
				isLeftHand = false;
			}
			Facade.instance.Run(new SwapHandIC(isLeftHand));
		}

		/// <summary>
		/// Plays the voiceover through the found instance and removes any pending shape frame
		/// before the undo command runs. The animation is stopped first so repeated taps restart
		/// it.
		/// </summary>
		void UndoAction()
		{
			ArtToolBox.Find().PlayVO("undo");
			DeleteShapeFrame();
			Facade.instance.Run(new UndoIC());
			m_toolSetPanel.animUndoButton.StopAnimation();
			m_toolSetPanel.animUndoButton.AnimatetCanvasRenderer();

			if (ButtonUndo != null)
			{
				ButtonUndo();
			}
		}

		void ClearDoodle()
		{
			ArtToolBox.Find().PlayVO("clear");
			DeleteShapeFrame();
			Facade.instance.Run(new ClearLayerIC(-1));
			m_toolSetPanel.animClearButton.StopAnimation();
			m_toolSetPanel.animClearButton.RotateBinLid();

			if (ButtonClear != null)
			{
				ButtonClear();
			}
		}

		/// <summary>
		/// Leaves the Done button non-interactable, so a second tap cannot run EndActivityIC again
		/// until doneButtonEnable is set back to true.
		/// </summary>
		void DoneButton()
		{
			ArtToolBox.Find().PlayVO("done");
			DeleteShapeFrame();
			Facade.instance.Run(new EndActivityIC());
			if (ButtonDone != null)
			{
				ButtonDone();
			}
			doneButtonEnable = false;
		}

		/// <summary>
		/// Opening the colour picker closes all three tool panels, so only one panel is open at a
		/// time.
		/// </summary>
		void OpenColorPickerPanel()
		{
			m_toolBoxPanel.ClosePanel();
			m_toolShapePanel.ClosePanel();
			m_toolLinePanel.ClosePanel();
		}

		void DeleteShapeFrame()
		{
			if (m_currentChooseToolContainerState == ToolContainerState.SHAPE_TOOL)
			{
				ShapeFrame shapeFrame = ShapeFrame.Find();
				if (shapeFrame != null)
				{
					shapeFrame.Delete();
				}
			}
		}

		/// <summary>
		/// Any other value, including unlisted modes, maps to index 0.
		/// </summary>
		private int GetIndexOfDrawingMode(DrawingMode mode)
		{
			int indexItem = 0;
			switch (mode)
			{
				case DrawingMode.MASKED_FILLING:
					indexItem = 0;
					break;

				case DrawingMode.NORMAL:
					indexItem = 1;
					break;

				case DrawingMode.MASKED_DRAWING:
					indexItem = 2;
					break;
			}
			return indexItem;
		}

		private DrawingMode GetDrawingMode(int indexItem)
		{
			DrawingMode mode = DrawingMode.NORMAL;
			switch (indexItem)
			{
				case (int)DrawingModeState.MASKED_FILLING:
					mode = DrawingMode.MASKED_FILLING;
					break;

				case (int)DrawingModeState.NORMAL:
					mode = DrawingMode.NORMAL;
					break;

				case (int)DrawingModeState.MASKED_DRAWING:
					mode = DrawingMode.MASKED_DRAWING;
					break;
			}
			return mode;
		}

		/// <summary>
		/// The list has already moved, so its index is resolved to an allowed mode. The list is
		/// then reset to the confirmed index until SelectDrawingModeOC sets it.
		/// </summary>
		void DrawModeSwitchLeft()
		{
			m_toolSetPanel.coloringModeBlocker.SetActive(true);
			int index = getIndexForSwitchingDrawingMode((ToolContainerState)m_currentToolContainer, m_toolSetPanel.colorModeNavigationList.itemSelectedIndex,
							false);
			m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
			DrawingMode drawingMode = GetDrawingMode(index);
			SelectDrawingMode(drawingMode);
			PlayDrawingModeSound(drawingMode);

		}

		void DrawModeSwitchRight()
		{
			m_toolSetPanel.coloringModeBlocker.SetActive(true);
			int index = getIndexForSwitchingDrawingMode((ToolContainerState)m_currentToolContainer, m_toolSetPanel.colorModeNavigationList.itemSelectedIndex, true);
			m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
			DrawingMode drawingMode = GetDrawingMode(index);
			SelectDrawingMode(drawingMode);
			PlayDrawingModeSound(drawingMode);
		}

		/// <summary>
		/// Returns currentIndex unchanged if that mode is allowed, the container has no entry, or
		/// its list is empty. Otherwise a right move takes the first allowed value above the index
		/// and wraps to the smallest allowed. A left move takes the last allowed value below it and
		/// wraps to the largest. For example, with allowed [0,2], a right move to 1 gives 2 and a
		/// left move to 1 gives 0.
		/// </summary>
		private int getIndexForSwitchingDrawingMode(ToolContainerState toolContainer, int currentIndex, bool isRightClick)
		{
			int index = currentIndex;
			if (m_ToolContainerDrawingModeDict.ContainsKey(toolContainer))
			{
				if (!m_ToolContainerDrawingModeDict[toolContainer].Contains((DrawingModeState)currentIndex))
				{
					bool indexWasFound = false;
					if (isRightClick)
					{
						foreach (DrawingModeState state in m_ToolContainerDrawingModeDict[toolContainer])
						{
							if ((int)state > index)
							{
								index = (int)state;
								indexWasFound = true;
								break;
							}
						}
						if (!indexWasFound)
						{
							foreach (DrawingModeState state in m_ToolContainerDrawingModeDict[toolContainer])
							{
								if ((int)state <= index)
								{
									index = (int)state;
									indexWasFound = true;
									break;
								}
							}
						}
					}
					else
					{
						for (int stateIndex = m_ToolContainerDrawingModeDict[toolContainer].Count - 1; stateIndex >= 0; stateIndex--)
						{
							DrawingModeState state = m_ToolContainerDrawingModeDict[toolContainer][stateIndex];
							if ((int)state < index)
							{
								index = (int)state;
								indexWasFound = true;
								break;
							}
						}
						if (!indexWasFound)
						{
							for (int stateIndex = m_ToolContainerDrawingModeDict[toolContainer].Count - 1; stateIndex >= 0; stateIndex--)
							{
								DrawingModeState state = m_ToolContainerDrawingModeDict[toolContainer][stateIndex];
								if ((int)state >= index)
								{
									index = (int)state;
									indexWasFound = true;
									break;
								}
							}
						}
					}
				}
			}
			return index;
		}

		private int getIndexForSwitchingToolgMode(int selectedIndex, bool isRightClick)
		{
			int index = selectedIndex;
			if (!listToolContainer.Contains((ToolContainerState)index))
			{
				bool indexWasFound = false;
				if (isRightClick)
				{
					foreach (ToolContainerState state in listToolContainer)
					{
						if ((int)state > index)
						{
							index = (int)state;
							indexWasFound = true;
							break;
						}
					}
					if (!indexWasFound)
					{
						foreach (ToolContainerState state in listToolContainer)
						{
							if ((int)state <= index)
							{
								index = (int)state;
								indexWasFound = true;
								break;
							}
						}
					}
				}
				else
				{
					for (int stateIndex = listToolContainer.Count - 1; stateIndex >= 0; stateIndex--)
					{
						ToolContainerState state = listToolContainer[stateIndex];
						if ((int)state < index)
						{
							index = (int)state;
							indexWasFound = true;
							break;
						}
					}
					if (!indexWasFound)
					{
						for (int stateIndex = listToolContainer.Count - 1; stateIndex >= 0; stateIndex--)
						{
							ToolContainerState state = listToolContainer[stateIndex];
							if ((int)state >= index)
							{
								index = (int)state;
								indexWasFound = true;
								break;
							}
						}
					}
				}
			}
			return index;
		}

		/// <summary>
		/// A tap clicks the list's next button, triggering whatever that button is wired to.
		/// </summary>
		void DrawModeTap()
		{
			m_toolSetPanel.colorModeNavigationList.nextButton.onClick.Invoke();
		}

		/// <summary>
		/// A tap resolves with a right-move search. Because the current container is in the list,
		/// it usually reselects it and reopens its panel.
		/// </summary>
		void DrawToolTap()
		{
			DrawToolsSelected(true);
		}

		void DrawToolSwitchRight()
		{
			m_toolSetPanel.toolNavigationBlocker.SetActive(true);
			DrawToolsSelected(true);
		}

		void DrawToolSwitchLeft()
		{
			m_toolSetPanel.toolNavigationBlocker.SetActive(true);
			DrawToolsSelected(false);
		}

		/// <summary>
		/// Resolves the target container, then resets the list to the current one until the
		/// container command confirms. It closes every other open panel and the colour picker,
		/// switches the container if it changed, and opens the target's panel.
		/// </summary>
		void DrawToolsSelected(bool isRightClick)
		{
			int selectedIndex = getIndexForSwitchingToolgMode(m_toolSetPanel.toolNavigationList.itemSelectedIndex, isRightClick);
			m_toolSetPanel.toolNavigationList.itemSelectedIndex = m_currentToolContainer;
			if (m_toolBoxPanel.isOpen && selectedIndex != (int)ToolContainerState.DRAW_TOOL)
			{
				m_toolBoxPanel.ClosePanel();
			}
			if (m_toolShapePanel.isOpen && selectedIndex != (int)ToolContainerState.SHAPE_TOOL)
			{
				m_toolShapePanel.ClosePanel();
			}
			if (m_toolLinePanel.isOpen && selectedIndex != (int)ToolContainerState.LINE_TOOL)
			{
				m_toolLinePanel.ClosePanel();
			}
			if (m_colorPickerPanel.isOpen)
			{
				m_colorPickerPanel.OnCloseColorPickPanel();
			}

			// Change SelectedToolFrame texture to default if we switched the tool.
			if (selectedIndex != m_currentToolContainer)
			{
				m_toolBoxPanel.ClearSelectedToolFrame();
				m_toolLinePanel.ClearSelectedToolFrame();
				m_toolShapePanel.ClearSelectedToolFrame();
				SelectToolContainer(selectedIndex);
			}

			switch (selectedIndex)
			{

				case (int)ToolContainerState.DRAW_TOOL:
					m_toolBoxPanel.OpenPanel();
					this.m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
					break;
				case (int)ToolContainerState.TEXT_TOOL:
					this.m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
					// The toggle runs only when m_currentToolContainer already equals the text id
					// at this point. It flips the text state, recolours the icon only if text mode
					// may change colour, and reports the new state.
					if (selectedIndex == m_currentToolContainer)
					{
						if (!this.m_selectedTextModeState)
						{
							this.m_selectedTextModeState = true;
							if (this.m_canTextModeChangeColor)
								this.m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
						}
						else
						{
							this.m_selectedTextModeState = false;
							if (this.m_canTextModeChangeColor)
								this.m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
						}
						if (SelectTextMode != null)
						{
							SelectTextMode(this.m_selectedTextModeState);
						}
					}
					break;
				case (int)ToolContainerState.LINE_TOOL:
					m_toolLinePanel.OpenPanel();
					this.m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
					break;
				case (int)ToolContainerState.SHAPE_TOOL:
					m_toolShapePanel.OpenPanel();
					this.m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// The map must contain the three mode keys. Tagging lets OnDestroy release these clips.
		/// Other modes leave the path unset.
		/// </summary>
		private void PlayDrawingModeSound(DrawingMode drawingMode)
		{
			if (this.isSoundInitialized)
			{
				SoundConfigParamObject configParamObject = new SoundConfigParamObject();
				switch (drawingMode)
				{
					case DrawingMode.NORMAL:
						configParamObject.m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap["freecoloring"];
						break;
					case DrawingMode.MASKED_DRAWING:
						configParamObject.m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap["colorwithinthelines"];
						break;
					case DrawingMode.MASKED_FILLING:
						configParamObject.m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap["colorfill"];
						break;
				}
				configParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				configParamObject.m_tag = ART_TOOLBOX_SOUND_TAG;
				UnityAudioPlayerController.instance.PlaySound(configParamObject);
			}
		}

		void SelectDrawingMode(DrawingMode drawingMode)
		{
			Facade.instance.Run(new SelectDrawingModeIC(drawingMode));
		}

		/// <summary>
		/// Masked filling uses the EXTRA_DRAW_TOOL id and other modes resend the current container.
		/// The navigation blocker stays up until HandleOC(SelectDrawingModeContainerOC) clears it.
		/// </summary>
		void SelectToolContainer(DrawingMode drawingMode)
		{
			if (drawingMode == DrawingMode.MASKED_FILLING)
				Facade.instance.Run(new SelectDrawingModeContainerIC((int)ArtToolBox.ToolContainerState.EXTRA_DRAW_TOOL));
			else
				Facade.instance.Run(new SelectDrawingModeContainerIC(m_currentToolContainer));
			m_toolSetPanel.toolNavigationBlocker.SetActive(true);
		}

		/// <summary>
		/// The id must be one of the four keys Awake registers. Mode arrows appear only with two or
		/// more allowed modes. The current mode is kept if allowed, otherwise the first allowed one
		/// is used. With none allowed, noColoringMode is shown and the current mode is re-sent.
		/// </summary>
		void SelectToolContainer(int toolContainerId)
		{
			Facade.instance.Run(new SelectToolContainerIC(toolContainerId));

			if (m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Count <= 1)
			{
				m_toolSetPanel.rightArrowDrawingMode.SetActive(false);
				m_toolSetPanel.leftArrowDrawingMode.SetActive(false);
			}
			else
			{
				m_toolSetPanel.rightArrowDrawingMode.SetActive(true);
				m_toolSetPanel.leftArrowDrawingMode.SetActive(true);
			}
			if (m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Contains(m_currentChooseDrawingModeState))
			{
				Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode((int)m_currentChooseDrawingModeState)));
			}
			else if (m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Count > 0)
			{
				int currentDrawingModeState = (int)m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId][0];
				Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode(currentDrawingModeState)));
			}
			else
			{
				m_toolSetPanel.noColoringMode.SetActive(true);
				Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode((int)m_currentChooseDrawingModeState)));
			}
		}

		// Fetches the relative url paths of the sound files from the server.
		private void GetSoundAssets()
		{
			Dictionary<string, string> requestParams = new Dictionary<string, string>();
			// The argument is a nested JSON array holding one asset-group key made of the
			// ArtToolBox prefix and the user's language code. OnSoundAssetsReceived reads the
			// payload with the same key.
			requestParams["arguments"] = "[[\"ArtToolBox_" + NativeToString.nativeToString[UserDataManager.instance.selectedUserLanguage] + "\"]]";
			WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<AssetPathPayload>>("unity_get_assets", requestParams, OnSoundAssetsReceived);
		}

		private void AddVoiceover(string key)
		{
			// Add throws if the key already exists. The sound map must contain the key, because it
			// is indexed directly.
			m_voiceovers.Add(key, new SoundConfigParamObject());
			m_voiceovers[key].m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap[key];
			m_voiceovers[key].m_groupType = AudioGroupType.ROLLOVER_AUDIO;
			m_voiceovers[key].m_tag = ART_TOOLBOX_SOUND_TAG;
		}

		/// <summary>
		/// Every AddVoiceover key must exist in the map. A missing key throws before
		/// isSoundInitialized is set, which leaves all sounds disabled. Preloading covers every map
		/// entry, not only the voiceovers.
		/// </summary>
		private void OnSoundAssetsReceived(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
		{
			m_soundMap = payload.m_payload.assetInfo["ArtToolBox_" + NativeToString.nativeToString[UserDataManager.instance.selectedUserLanguage]];
			this.m_voiceovers = new Dictionary<string, SoundConfigParamObject>();
			this.AddVoiceover("lefthanded");
			this.AddVoiceover("righthanded");
			this.AddVoiceover("freecoloring");
			this.AddVoiceover("colorwithinthelines");
			this.AddVoiceover("colorfill");
			this.AddVoiceover("blackandwhite");
			this.AddVoiceover("allcolors");
			this.AddVoiceover("done");
			this.AddVoiceover("clear");
			this.AddVoiceover("undo");
			this.AddVoiceover("brush");
			this.AddVoiceover("crayon");
			this.AddVoiceover("eraser");
			this.AddVoiceover("felttip");
			this.AddVoiceover("marker");
			this.AddVoiceover("pencil");
			this.AddVoiceover("red");
			this.AddVoiceover("orange");
			this.AddVoiceover("yellow");
			this.AddVoiceover("green");
			this.AddVoiceover("blue");
			this.AddVoiceover("purple");
			this.AddVoiceover("brown");
			this.AddVoiceover("beige");
			// Cache all audio files in asset
			foreach (KeyValuePair<string, string> entry in m_soundMap)
			{
				UnityAudioPlayerController.instance.PreloadSound(ActivityControllerBase.contentUrl + entry.Value, null, null);
			}
			this.isSoundInitialized = true;
		}

		/// <summary>
		/// Before the sound response, m_voiceovers is null, so the call logs an error instead of
		/// playing. The stored config object is updated in place on each call.
		/// </summary>
		public void PlayVO(string voKey)
		{
			Debug.Log("PlayVO: " + voKey);
			if (m_voiceovers != null && m_voiceovers.ContainsKey(voKey))
			{
				SoundConfigParamObject configParamObject = m_voiceovers[voKey];
				configParamObject.m_pathToClip = ActivityControllerBase.contentUrl + this.m_soundMap[voKey];
				configParamObject.m_tag = ART_TOOLBOX_SOUND_TAG;
				configParamObject.m_uniqueId = ActivityControllerBase.contentUrl + this.m_soundMap[voKey];
				UnityAudioPlayerController.instance.PlaySound(configParamObject);
			} else
			{
				Debug.LogError("Can't play sound with key=" + voKey);
			}
		}
	}
}
