/*
 * Drives a paint-by activity: on start it requests the activity payload at difficulty 1, and on
 * the first successful response loads audio and asset bundles, instantiates the UI prefab once,
 * then hands the payload to the scene controller. Later responses, triggered when the player
 * confirms a different level, skip the bundle load and only rebuild the document. The side tray
 * and level selector are created lazily through CreateUIControls, which unblocks drawing and
 * raises OnUICreatedEvent. The difficulty is kept both in m_difficultyLevel and in
 * m_navigateParameters["level"], which the cancel-and-restart path reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CYDAVIK.Art.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Art.V1.PaintByMVC;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByActivityController : ActivityControllerBase
    {
        public delegate void OnUICreatedDelegate();

        public const int ID_DRAWING_LAYER = 300;

        private const string MAIN_PREFAB_NAME = "PaintByUI";
        private const string BUNDLE_ID = "paintbyui";

        public OnUICreatedDelegate OnUICreatedEvent;

        private int m_levels = 0;
        private Transform m_uiParent;
        private SideTray m_sideTray;
        private LevelSelector m_levelSelector;
        private PaintByDrawingController m_paintByDrawingController;
        /// <summary>
        /// Set on the first successful payload, before the bundles finish loading, so a second
        /// response never starts another bundle load.
        /// </summary>
        private bool isBundleLoadCompleted = false;  
        private int m_difficultyLevel;
        private UILayer m_uiLayer;

        public StartPaintByActivityPayload<PaintByLevel> paintbyPayload
        {
            get { return m_startActivityPayload as StartPaintByActivityPayload<PaintByLevel>; }
        }
            
        /// <summary>
        /// Makes a new GameObject named after the type, adds this component and parents it under
        /// the given transform.
        /// </summary>
        public static PaintByActivityController Create(Transform parent)
        {
            GameObject controllerObject = new GameObject(typeof(PaintByActivityController).ToString());
            PaintByActivityController canvasController = controllerObject.AddComponent<PaintByActivityController>();
            controllerObject.transform.SetParent(parent);
            return canvasController;
        }

        /// <summary>
        /// Logs an error and returns null when no instance exists in the scene.
        /// </summary>
        public static PaintByActivityController Find()
        {
            PaintByActivityController activityController = FindObjectOfType<PaintByActivityController>();
            if (activityController == null)
            {
                Debug.LogError("Can't find instance of PaintByActivityController!");                    
            }
            return activityController;
        }
  
        protected override void Awake()
        {
            base.Awake();
            
            // This setting is global to the application, not limited to this activity.
            Input.multiTouchEnabled = false;
        }

        public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            base.OnActivityStarting(activityStartParameters);

            SendRequest();
        }

        public void SendRequest(int difficulty = 1)
        {
            // Stored before the request so the response handler and Initialize use the level that
            // was asked for; the same value goes into the navigation parameters sent with the
            // call.
            m_difficultyLevel = difficulty;

            m_navigateParameters["level"] = difficulty.ToString();

            CallStartActivityApi<CYDAVIKWebServicesResponse<StartPaintByActivityPayload<PaintByLevel>>>(OnStartActivityPayloadComplete, "paint by"); 
        }

        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPaintByActivityPayload<PaintByLevel>> response)
        {
            var activityStartResult = response;

            // On failure nothing is stored and no UI is built.
            if (!activityStartResult.m_success)
            {
                OnErrorOccured("Payoad reasponse failed");

                return;
            }

            m_startActivityPayload = activityStartResult.m_payload;

            if (!isBundleLoadCompleted)
            {
                isBundleLoadCompleted = true;

                InitializeAudio(paintbyPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths, true);

                // The content bundle key is the first key of the bundle info map.
                m_cidBundleKey = paintbyPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList()[0];

                m_bundlesMask = BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks | BundleType.LevelSelector;

                var loadBundleRequests = GetCommonRequests();
                // Requests the shared bundles plus the paint-by UI bundle and the content bundle;
                // OnBundlesLoadComplete runs when they finish.
                loadBundleRequests.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant, false));
                loadBundleRequests.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant, false));

                ActivityBundleLoader.Instance.LoadBundles(loadBundleRequests, OnBundlesLoadComplete);
            }
            else
            {
                Initialize();
            }
        }

        private void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
        {
            if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
            {
                OnErrorOccured("Bundle download failed");

                return;
            }

            // CreateUI must run before Initialize, which reads m_uiLayer.
            CreateUI();

            Initialize();
        }

        private void CreateUI()
        {
            // The prefab is instantiated only while m_uiLayer is null; later calls keep the
            // existing layer and view parent.
            if(m_uiLayer == null)
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MAIN_PREFAB_NAME), Vector3.zero, Quaternion.identity);
                ActivityCameraController.Find().InitializeUILayerCanvas();
                m_uiLayer = UILayer.Find();
                m_uiParent = m_uiLayer.GetComponentInChildren<View>().transform;
            }
        }

        private void Initialize()
        {
            var paintBySceneController = m_uiLayer.GetComponentsInChildren<PaintBySceneController>()[0];
            if(paintBySceneController == null)
            {
                Debug.LogError("PaintBySceneController not found!");
            }

            paintBySceneController.CreateModelAndDocumentUsingJSON(paintbyPayload, m_difficultyLevel);

            m_paintByDrawingController = m_uiLayer.GetComponentInChildren<PaintByDrawingController>();
            // Drawing stays blocked until CreateLevelSelector unblocks it.
            m_paintByDrawingController.isBlocked = true;

            PlaySelectDifficultySound(m_difficultyLevel);

            // Defers Resources.UnloadUnusedAssets by one frame through the coroutine.
            StartCoroutine(UnoadUnusedAssets());
        }

        private IEnumerator UnoadUnusedAssets()
        {
            yield return null;
            Resources.UnloadUnusedAssets();
        }

        private void m_sideTray_OnTabButtonClick()
        {
            if (canShowLevelSelector)
            {
                m_levelSelector.RequestShow();
            }
        }

        protected void OnLevelConfirm(int level)
        {
            m_sideTray.Show();

            // Choosing the current level only reshows the tray; a different level cancels the
            // running activity and stores the new level, and OnCancelComplete then re-requests
            // with it.
            if (level != m_difficultyLevel)
            {
                m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>>(paintbyPayload.m_game, m_navigateParameters, OnCancelComplete);

                m_navigateParameters["level"] = level.ToString();

                m_sideTray.ResetButtonDone();
            }
        }

        private void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            // Reads back the level stored in OnLevelConfirm, so "2" becomes SendRequest(2), which
            // reuses the loaded bundles and only calls Initialize.
            SendRequest(int.Parse(m_navigateParameters["level"]));
        }

        public void CreateUIControls(int maxLevelsNumber)
        {
            // The side tray is built once, from the paint-by UI bundle.
            if (m_sideTray == null)
            {
                m_sideTray = SideTray.Create(m_uiParent, ActivityBundleLoader.Instance.GetAssetBundle(BUNDLE_ID));
            }
                               
            CreateLevelSelector(maxLevelsNumber); 
        }

        public void CreateLevelSelector(int maxLevelsNumber)
        {
            m_levelSelector = LevelSelector.Find();

            // Handlers are wired only when no level selector exists yet, so they are not
            // subscribed twice; setting the level and unblocking drawing run on every call.
            if (m_levelSelector == null)
            {
                m_levels = maxLevelsNumber;
                            
                m_levelSelector = LevelSelector.Create();
                m_levelSelector.Initialize(m_levels, false);
                m_levelSelector.ConfirmLevel += OnLevelConfirm;

                m_sideTray.OnTabButtonClick += m_sideTray_OnTabButtonClick;

                ActiveToolView.instance.isTapCenter = false;
                ActiveToolView.instance.SetCamera(ActivityCameraController.Find().getCamera);
            }

            m_levelSelector.SetLevel(m_difficultyLevel);
            m_sideTray.SetLevel(m_difficultyLevel);
            m_paintByDrawingController.isBlocked = false;

            if(OnUICreatedEvent != null)
            {
                OnUICreatedEvent();
            }
        }

        public override void OnDestroy()
        {
            // Removes the handlers added in CreateLevelSelector before base cleanup.
            if (m_levelSelector != null) m_levelSelector.ConfirmLevel -= OnLevelConfirm;
            if (m_sideTray != null) m_sideTray.OnTabButtonClick -= m_sideTray_OnTabButtonClick;

            base.OnDestroy();
        }
    }
}
