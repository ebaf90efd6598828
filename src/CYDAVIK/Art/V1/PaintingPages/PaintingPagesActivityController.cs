using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
	/// <summary>
	/// Runs a colouring page activity (twin of the dot-to-dot and paint-by controllers): asks the
	/// server to start it, loads its bundles, builds the UI and hands the payload and the content
	/// bundle to the PaintingPagesSceneController.
	/// </summary>
	public class PaintingPagesActivityController : ActivityControllerBase
	{
		private const string MAIN_PREFAB_NAME = "PaintingPagesUI";
		private const string BUNDLE_ID = "paintingpagesui";
		private const string ACTIVITY_TYPE = "coloring";

		private UILayer m_uiLayer;
		private bool isBundleLoadCompleted = false;

		public StartPaintingActivityPayload coloringPayload
		{
			get { return m_startActivityPayload as StartPaintingActivityPayload; }
		}

		public PaintActivity paintActivity { get; private set; }

		public static PaintingPagesActivityController Find()
		{
			PaintingPagesActivityController activityController = FindObjectOfType<PaintingPagesActivityController>();
			if (activityController == null) {
				Debug.LogError("Can't find instance of PaintingPagesActivityController!");
			}
			return activityController;
		}

		public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
		{
			base.OnActivityStarting(activityStartParameters);
			CallStartActivityApi<CYDAVIKWebServicesResponse<StartPaintingActivityPayload>>(OnStartActivityPayloadComplete, ACTIVITY_TYPE);
		}

		public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPaintingActivityPayload> response)
		{
			if (response == null || !response.m_success) {
				OnErrorOccured("Payload response failed");
				return;
			}
			m_startActivityPayload = response.m_payload;
			paintActivity = new PaintActivity(coloringPayload);
			if (isBundleLoadCompleted) {
				Initialize();
				return;
			}
			isBundleLoadCompleted = true;
			InitializeAudio(coloringPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);
			m_cidBundleKey = coloringPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList()[0];
			m_bundlesMask = BundleType.ArtToolbox | BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks;
			var loadBundleRequests = GetCommonRequests();
			loadBundleRequests.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant, false));
			loadBundleRequests.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant, false));
			ActivityBundleLoader.Instance.LoadBundles(loadBundleRequests, OnBundlesLoadComplete);
		}

		private void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
		{
			if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED) {
				OnErrorOccured("Bundle download failed");
				return;
			}
			InitializeToolMasksController();
			if (m_uiLayer == null) {
				Object.Instantiate(Resources.Load<GameObject>(MAIN_PREFAB_NAME), Vector3.zero, Quaternion.identity);
				ActivityCameraController.Find().InitializeUILayerCanvas();
				m_uiLayer = UILayer.Find();
			}
			Initialize();
		}

		private void Initialize()
		{
			PaintingPagesSceneController sceneController = m_uiLayer.GetComponentInChildren<PaintingPagesSceneController>();
			if (sceneController == null) {
				Debug.LogError("PaintingPagesSceneController not found!");
				return;
			}
			sceneController.CreateModelAndDocumentUsingJSON(coloringPayload, ActivityBundleLoader.Instance.GetAssetBundle(m_cidBundleKey));
		}
	}
}
