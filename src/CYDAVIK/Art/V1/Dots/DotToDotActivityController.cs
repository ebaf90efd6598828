/*
 * Runs the dot-to-dot activity. It requests a start payload from the web service and loads the
 * common, dot-to-dot UI and content asset bundles. It then instantiates the root UI and has the
 * scene controller build the model and document from that payload. Its public methods build the
 * level selector, scale the board for phones or tablets, and at level end scale or move the board
 * before switching to painting pages. Confirming a different level cancels the current activity on
 * the server and fetches a replacement payload; the drawing controller, view builder and UI layer
 * are looked up lazily and cached.
 */
using DG.Tweening;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.WebServices.V1;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotActivityController : ActivityControllerBase
	{
		/// <summary>
		/// Minimum horizontal gap, in canvas units, that ScaleBoardForPhones keeps between the
		/// scaled board and the art toolbox.
		/// </summary>
		public static readonly float TEXTURE_OFFSET_FROM_SCREE_BOARDS = 60.0f;

		private const string MAIN_PREFAB_NAME = "DotToDotUI";
		private const string BACK_BUTTON_NAME = "BackButton";
		private const string BUNDLE_ID = "dottodotui";
		private const string LEVEL_SELECT_BUTTON_PHONE = "PhoneUI";
		private const string LEVEL_SELECT_BUTTON_TABLET = "TabletUI";

		/// <summary>
		/// Levels are 1-based in the UI; this value is subtracted to get the 0-based difficulty for
		/// SetLevelDifficultyIC, and is also the level the selector starts on.
		/// </summary>
		private const int DEFAULT_DIFFICULTY_LEVEL = 1;

		/// <summary>
		/// Threshold on the squared distance between current and target scale at which
		/// ScaleBoardSmoothly stops lerping.
		/// </summary>
		private const float FLOAT_RESTRICTOR = 0.00001f;
		private const float MOVE_IN_DURATION = 0.8f;

		private const float INVISIBLE_POSITION_Z = 150.0f;

		private Transform m_uiParent = null;

		private LevelSelector m_levelSelector = null;

		private UILayer m_uiLayer;

		private DotToDotDrawingController m_ddDrawController = null;
		private DotToDotViewBuilder m_ddViewBuilder = null;

		private Button m_levelSelectButton = null;
		private Text m_titleText = null;

		private Transform m_holderUIForPhoneTablet = null;

		private float m_defaultPositionZ = 0.0f;

		private bool m_isScalingNeededOnTheStart = true;
		/// <summary>
		/// Last confirmed level; OnLevelConfirm compares against it to decide whether a new server
		/// payload is needed.
		/// </summary>
		private int m_level = DEFAULT_DIFFICULTY_LEVEL;

		new public StartDotsActivityPayload<DotsLevel> dotsPayload
		{
			get { return m_startActivityPayload as StartDotsActivityPayload<DotsLevel>; }
		}

		public Button levelSelectButton
		{
			get { return m_levelSelectButton; }
		}

		/// <summary>
		/// Awake runs during AddComponent, so it runs before the new object is parented.
		/// </summary>
		public static DotToDotActivityController Create(Transform parent)
		{
			GameObject dotToDotObject = new GameObject(typeof(DotToDotActivityController).ToString());

			var controller = dotToDotObject.AddComponent<DotToDotActivityController>();
			dotToDotObject.transform.SetParent(parent);

			return controller;
		}

		public static DotToDotActivityController Find()
		{
			// When no instance exists this logs an error and returns null, so callers must handle
			// null.
			var instance = FindObjectOfType<DotToDotActivityController>();

			if (instance == null)
			{
				Debug.LogError("Can't find instance of DotToDotActivityController!");
			}

			return instance;
		}

		override protected void Awake()
		{
			base.Awake();

			Input.multiTouchEnabled = false;
		}

		override public void OnActivityStarting(Dictionary<string, string> activityStartParameters)
		{
			base.OnActivityStarting(activityStartParameters);

			// Initialization continues asynchronously in OnStartActivityPayloadComplete once the
			// service responds.
			CallStartActivityApi<CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>>>(OnStartActivityPayloadComplete, "dot to dot");

		}

		#region INITIALIZATION

		public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> response)
		{
			var webServicesResponse = response;

			if (!webServicesResponse.m_success)
			{
				OnErrorOccured("Payload response failed!");
				return;
			}

			// Must be stored before the bundles load, because OnBundlesLoadComplete reads it back
			// through dotsPayload.
			m_startActivityPayload = webServicesResponse.m_payload;
			InitializeAudio(webServicesResponse.m_payload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths, true);
			// Uses the first key of the bundle-info map as the content bundle; an empty map makes
			// the index throw.
			m_cidBundleKey = webServicesResponse.m_payload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList()[0];

			m_bundlesMask = BundleType.ArtToolbox | BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks | BundleType.LevelSelector;

			// The common request list is extended with the dot-to-dot UI bundle and the content
			// bundle, so all of them load in one batch.
			List<BundleLoadRequest> manifests = GetCommonRequests();
			manifests.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant));
			manifests.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant));

			ActivityBundleLoader.Instance.LoadBundles(manifests, OnBundlesLoadComplete);
		}
		/// <summary>
		/// Used after a level change: replaces only the stored payload, without reloading audio,
		/// bundles or UI.
		/// </summary>
		public void OnChangeLevelStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> response)
		{
			var webServicesResponse = response;

			if (!webServicesResponse.m_success)
			{
				OnErrorOccured("Payload response failed!");
				return;
			}

			m_startActivityPayload = webServicesResponse.m_payload;
		}

		private void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
		{
			if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
			{
				OnErrorOccured("BundleDownloadFailed");
				return;
			}

			InitializeToolMasksController();
			Initialize(dotsPayload);
		}


		private void Initialize(StartDotsActivityPayload<DotsLevel> payload)
		{
			GameObject ui = CreateRootUI();

			m_deviceType = QualityManager.GetDeviceType();

			DotToDotSceneController ddSceneController = ui.GetComponentsInChildren<DotToDotSceneController>()[0];
			ddSceneController.CreateModelAndDocumentUsingJSON(payload);

			m_titleText = ui.transform.FindChild("Title").GetComponent<Text>();

			//adjust to niche adjustment
			if (deviceType == HandheldType.PHONE)
			{
				// Phones hide the title from the start; on other devices it is hidden later, by
				// ChangeUItoPaintingPages or OnBoardScaled.
				m_titleText.gameObject.SetActive(false);
			}
		}

		private GameObject CreateRootUI()
		{
			// see canvas scaler component for screen size safety
			GameObject uiPrefab = null;
			uiPrefab = Resources.Load<GameObject>(MAIN_PREFAB_NAME);

			GameObject ui = Instantiate(uiPrefab);

			ActivityCameraController.Find().InitializeUILayerCanvas();

			CanvasScalerInitialization.Init(ui);

			return ui;
		}

		#endregion

		#region BOARD SCALING

		public void ChangeUItoPaintingPages(RectTransform artToolboxHolder, System.Action callback = null)
		{
			m_titleText.gameObject.SetActive(false);
			StartCoroutine(ShiftArtToolboxAnimation(artToolboxHolder, callback));
		}


		private IEnumerator ShiftArtToolboxAnimation(RectTransform artToolboxHolder, System.Action callback = null)
		{
			yield return new WaitForFixedUpdate();
			artToolboxHolder.DOKill();
			// Slides the toolbox out by its own width over 0.4 s; the 0.5 s wait lets that finish
			// before the level-select holder, set by InitializeSelector, is hidden.
			artToolboxHolder.DOLocalMoveX(ArtToolBox.GetWidth(), 0.4f);

			yield return new WaitForSeconds(0.5f);
			m_holderUIForPhoneTablet.gameObject.SetActive(false);

			yield return null;
			// Slides back to x = 0, snapping to whole units; the callback fires after this 0.4 s
			// slide.
			artToolboxHolder.DOLocalMoveX(0.0f, 0.4f, true);

			yield return new WaitForSeconds(0.4f);

			if (callback != null)
			{
				callback();
			}

			yield return null;
		}

		public void CreateLevelSelector(int maxLevelsNumber)
		{
			InitializeSelector(maxLevelsNumber);
		}

		/// <summary>
		/// Must run after the root UI exists, because the phone and tablet holders are found by
		/// name with GameObject.Find, which only sees active objects.
		/// </summary>
		public void InitializeSelector(int maxLevel)
		{
			ChangeBackButtonLayerPosition();

			m_levelSelector = LevelSelector.Create();
			m_levelSelector.Initialize(maxLevel);

			m_levelSelector.ConfirmLevel += OnLevelConfirm;

			if (m_deviceType == HandheldType.PHONE)
			{
				m_holderUIForPhoneTablet = GameObject.Find(LEVEL_SELECT_BUTTON_PHONE).transform;

				// hide ipads holder content
				GameObject.Find(LEVEL_SELECT_BUTTON_TABLET).SetActive(false);

				// show phone holder child
				for (int i = 0; i < m_holderUIForPhoneTablet.childCount; i++)
				{
					m_holderUIForPhoneTablet.GetChild(i).gameObject.SetActive(true);
				}

				// Children are activated first because GetComponentsInChildren<Button>() skips
				// inactive objects; the first button found becomes the level-select button.
				m_levelSelectButton = m_holderUIForPhoneTablet.GetComponentsInChildren<Button>()[0];
			}
			else
			{
				m_holderUIForPhoneTablet = GameObject.Find(LEVEL_SELECT_BUTTON_TABLET).transform;

				//hide phones holder content
				GameObject.Find(LEVEL_SELECT_BUTTON_PHONE).SetActive(false);

				// show ipad holder child
				for (int i = 0; i < m_holderUIForPhoneTablet.childCount; i++)
				{
					Transform t = m_holderUIForPhoneTablet.GetChild(i);
					t.gameObject.SetActive(true);
				}

				m_levelSelectButton = m_holderUIForPhoneTablet.GetComponentsInChildren<Button>()[0];
			}

			m_levelSelectButton.onClick.AddListener(m_levelSelector.RequestShow);

			m_levelSelector.SetLevel(DEFAULT_DIFFICULTY_LEVEL);
		}

		/// <summary>
		/// Moves the BackButton under the UI layer to the end of its siblings so it draws above the
		/// others there.
		/// </summary>
		private void ChangeBackButtonLayerPosition()
		{
			if (m_uiLayer == null)
			{
				m_uiLayer = UILayer.Find();
			}
			// back button and panel button
			GameObject go = m_uiLayer.gameObject.transform.Find(BACK_BUTTON_NAME).gameObject;
			if (go != null)
			{
				go.GetComponent<RectTransform>().SetAsLastSibling();
			}
		}

		/// <summary>
		/// The target scale fits the texture height to the screen in canvas units, minus 0.04; e.g.
		/// screen height 1536, texture height 768 and canvas scale 1 give 2 - 0.04 = 1.96.
		/// </summary>
		public void ScaleBoardAtLevelEnd(GameObject board, Texture2D texture)
		{
			float scaleFactor = UILayer.Find().gameObject.GetComponent<Canvas>().scaleFactor;

			float localScale = (Screen.height / (texture.height * scaleFactor)) - 0.04f;
			Vector3 scale = new Vector3(localScale, localScale, 1.0f);
			StartCoroutine(ScaleBoardSmoothly(board.transform, scale, OnBoardScaled));
		}

		public void RepositionBoardAtLevelEnd(GameObject board, Vector3 targetPosition)
		{
			StartCoroutine(PositionBoardSmoothly(board.transform, targetPosition, OnBoardRepositioned));
		}

		/// <summary>
		/// Sets the scale at once, fitting the texture height to the screen; if that leaves less
		/// than TEXTURE_OFFSET_FROM_SCREE_BOARDS of free width beside the toolbox, the scale
		/// shrinks until exactly that gap remains.
		/// </summary>
		public void ScaleBoardForPhones(GameObject board, Texture2D texture)
		{
			float scaleFactor = UILayer.Find().gameObject.GetComponent<Canvas>().scaleFactor;

			float localScale = Screen.height / (texture.height * scaleFactor);

			float restOfSpace = GetFreeSpaceBetweenBoardAndToolbox(texture);
			// Example: layer width 1334, toolbox 200, texture 1200×768, screen height 750, canvas
			// scale 1 give scale 0.977, width 1172, free −38; the target width 1172 − 98 = 1074
			// gives scale 0.895.
			if (restOfSpace - TEXTURE_OFFSET_FROM_SCREE_BOARDS < 0)
			{
				float textureWidthBeforeScale = texture.width * localScale;
				float textureWidthAfterScale = texture.width * localScale + restOfSpace - TEXTURE_OFFSET_FROM_SCREE_BOARDS;
				float scaleFactor2 = localScale;
				localScale = scaleFactor2 * textureWidthAfterScale / textureWidthBeforeScale;
			}

			Vector3 scale = new Vector3(localScale, localScale, board.transform.localScale.z);
			board.transform.localScale = scale;
			// Cached for OnLevelConfirm; the cast leaves it null if the current builder is not a
			// DotToDotViewBuilder.
			if (m_ddViewBuilder == null)
			{
				m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
			}
		}

		/// <summary>
		/// Returns the layer width left after the toolbox and the height-fitted board width, in
		/// canvas units; it is negative when they overlap.
		/// </summary>
		public float GetFreeSpaceBetweenBoardAndToolbox(Texture2D texture)
		{
			if (m_uiLayer == null)
			{
				m_uiLayer = UILayer.Find();
			}

			float uiLayerWidth = m_uiLayer.GetComponent<RectTransform>().sizeDelta.x;
			float scaleFactor = m_uiLayer.gameObject.GetComponent<Canvas>().scaleFactor;

			float localScale = Screen.height / (texture.height * scaleFactor);
			float restOfSpace = uiLayerWidth - ArtToolBox.GetWidth() - texture.width * localScale;
			return restOfSpace;
		}

		public void ScaleBoardForTablets(GameObject board, Texture2D texture)
		{
			Vector3 scale = new Vector3(1.2f, 1.2f, 1.0f);
			board.transform.localScale = scale;
			if (m_ddViewBuilder == null)
			{
				m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
			}
		}

		#endregion

		#region Level UI

		protected void OnLevelConfirm(int level)
		{
			// A new level cancels the current activity on the server, and OnCancelComplete then
			// requests a fresh start payload; the level is also written to the navigate
			// parameters.
			if (level != m_level)
			{
				// request new payload after cancel        
				SendCancelActivityRequest(m_startActivityPayload.m_game.ToString(), OnCancelComplete);
				m_navigateParameters["level"] = level.ToString();
			}

			m_level = level;
			PlaySelectDifficultySound(level);

			if (m_ddDrawController == null)
			{
				m_ddDrawController = DotToDotDrawingController.instance;
			}
			// The scaling flag reaches both the drawing controller and the view builder before any
			// rescale, since DotToDotDrawingAnimator reads the builder's flag when placing its
			// marker.
			m_ddDrawController.isScalingNeededOnTheStart = m_isScalingNeededOnTheStart;
			if (m_ddViewBuilder == null)
			{
				m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
			}
			m_ddViewBuilder.isScalingNeeded = m_isScalingNeededOnTheStart;
			if (m_isScalingNeededOnTheStart)
			{
				DotToDotDrawingController.instance.ScaleBoardOnLevelBegin();
			}
			m_ddViewBuilder.DeactiveActiveLayerGameObject();

			// Passes the 0-based difficulty, e.g. level 3 becomes 2.
			Facade.instance.Run(new SetLevelDifficultyIC(level - DEFAULT_DIFFICULTY_LEVEL));
			// Writes the level number into the second TextMeshProUGUI under the button, leaving
			// the first untouched.
			levelSelectButton.GetComponentsInChildren<TextMeshProUGUI>()[1].text = level.ToString();
		}

		private void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
		{
			CallStartActivityApi<CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>>>(OnChangeLevelStartActivityPayloadComplete, "dot to dot");
		}

		private void OnLevelAccepted(int level)
		{
			levelSelectButton.GetComponentsInChildren<Text>()[1].text = level.ToString();
		}

		// public method used by animation event
		public void OnBoardScaled()
		{
			DotToPaintingPagesConverter.Find().ChangeActivityToPaintingPages();

			m_titleText.gameObject.SetActive(false);
		}

		public void OnBoardRepositioned()
		{
		}

		public void OnAcceptButtonPressed()
		{
			m_levelSelector.RequestHide();
		}

		public void OnCancelButtonPressed()
		{
			m_levelSelector.RequestHide();
		}

		private void setCanvasVisibility(bool isVisible)
		{
			Vector3 targetPosition = Vector3.zero;
			if (isVisible)
			{
				Vector3 startPosition = gameObject.transform.localPosition;
				targetPosition = new Vector3(startPosition.x, gameObject.transform.localPosition.y, m_defaultPositionZ);

				StartCoroutine(SetCanvasVisible(targetPosition));
			}
			else
			{
				Vector3 startPosition = gameObject.transform.localPosition;
				targetPosition = new Vector3(startPosition.x, gameObject.transform.localPosition.y, INVISIBLE_POSITION_Z);

				gameObject.transform.localPosition = targetPosition;
			}
		}

		private IEnumerator SetCanvasVisible(Vector3 position)
		{
			yield return new WaitForEndOfFrame();
			gameObject.transform.localPosition = position;
		}

		private IEnumerator ScaleBoardSmoothly(Transform board, Vector3 targetScale, System.Action callback)
		{
			// After one fixed update, each frame lerps the scale by speed × deltaTime of the
			// remaining gap (about 0.13 at 60 fps), stopping once the squared gap is at most
			// FLOAT_RESTRICTOR.
			yield return new WaitForFixedUpdate();

			float speed = 8.0f;

			while ((board.localScale - targetScale).sqrMagnitude > FLOAT_RESTRICTOR)
			{
				board.localScale = Vector3.Lerp(board.localScale, targetScale, speed * Time.deltaTime);
				yield return null;
			}

			callback();

			yield return null;
		}

		private IEnumerator PositionBoardSmoothly(Transform board, Vector3 targetPosition, System.Action callback)
		{
			// Kills any running tween on the board, moves it in world space over MOVE_IN_DURATION,
			// and calls back after that same wait.
			yield return new WaitForFixedUpdate();
			board.DOKill();
			board.DOMove(targetPosition, MOVE_IN_DURATION);

			yield return new WaitForSeconds(MOVE_IN_DURATION);

			callback();

			yield return null;
		}

		#endregion
	}
}
