/*
 * Loads and drives a read-to-me activity scene. Start takes the content id from the scene loader's
 * parameter object or its "cid" entry, stores it in a static field and requests the UI prefab.
 * Once the prefab exists, the loader wraps it in a ReadToMe controller and starts the activity on
 * the server. The response supplies content info, and the overlay image is downloaded from the CDN
 * root before the video starts. When the video ends, the watched fraction decides which parameters
 * end the activity, and the server's reply is forwarded to ReadToMe.StartTicketMachine. Play-again
 * repeats the server start, and the native back button sends ChangeShellPanelSC(true).
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Video.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.ReadToMe
{
	public class ReadToMeLoader : VideoPlayerLoader,
	ISynapseListener<NativeBackButtonPressedSC>, ISynapseListener<PlayAgainSC>
	{
		#region Static Variables
		public const string PREFAB_NAME = "ReadToMeUI";
		public const string OVERLAY_IMG_OBJ_NAME = "OverlayImage";
		private const string ADDITIONAL_CONTENT_NAME = "VideoPlayer/VideoPlayerAdditionalContent";

		// cid value
		private static int PARAMETER = -1;
		#endregion

		#region Non Static Variables
		/// <summary>
		/// Both payload fields are replaced on every successful start response, including after
		/// play-again.
		/// </summary>
		private ReadToMePayload m_readToMePayload = null;
		private ReadToMeActivityPayload m_readToMeActivityPayload = null;

		private ReadToMe m_readToMe = null;

		private Image m_overlayImage = null;

		private ActivityApiHandler m_activityApiHandler = null;

		/// <summary>
		/// Set in OnVideoEnd before EndActivity is called, so OnEndActivityPayload reads the value
		/// for the current run.
		/// </summary>
		private bool m_bBelow60percent;

		/// <summary>
		/// These override the measured fraction; High is applied after Low, so High wins when both
		/// are set.
		/// </summary>
		public bool bDebug_ForcePercentToLow;
		public bool bDebug_ForcePercentToHigh;

		#endregion

		#region Object Generated Method
		//-----------------------------------------------------------------------------
		void Awake()
		{
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			m_activityApiHandler = new ActivityApiHandler();
		}

		//-----------------------------------------------------------------------------
		private void Start()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			// The parameter object takes precedence over the "cid" entry. If neither supplies an
			// id, no prefab is requested.
			if (SceneLoader.instance.navigateParametersObject != null)
			{
                PARAMETER = SceneLoader.instance.navigateParametersObject.id;
				Debug.Log("Read to me loaded with the following id: " + PARAMETER);
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
			}
			else if (SceneLoader.instance.navigateParameters.ContainsKey("cid"))
			{
				PARAMETER = SceneLoader.instance.navigateParameters["cid"].ToInt();
				Debug.Log("Read to me loaded with the following id: " + PARAMETER);
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
			}
		}

		private void InitReadToMe()
		{
			int cid = PARAMETER;
			int pathID = 0;
			int lessonID = 0;
			string pathValue;
			string lessonValue;
            if (SceneLoader.instance != null && SceneLoader.instance.navigateParameters != null)
			{
				// TryParse leaves the id at 0 when the value is missing or not an integer, so 0 is
				// sent in that case.
				if (SceneLoader.instance.navigateParameters.TryGetValue("pathid", out pathValue) && int.TryParse(pathValue, out pathID))
				{
					Debug.Log("path id readToMe is " + pathValue);
				}
				if (SceneLoader.instance.navigateParameters.TryGetValue("lessonid", out lessonValue) && int.TryParse(lessonValue, out lessonID))
				{
					Debug.Log("lesson id readToMe is " + lessonValue);
				}
			}
			// Fills the {0} placeholder to give "native member::native activities::native read to
			// me".
			string app_info = string.Format("native member::native activities::native {0}", "read to me");
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<ReadToMeActivityPayload>>(new StartActivityArgument.StartActivityArgumentsBuilder(cid, string.Empty, 0, pathID, lessonID, string.Empty,string.Empty, string.Empty, 0, app_info).Build(), (CYDAVIKWebServicesResponse<ReadToMeActivityPayload>  response) =>
			{
				OnReceivedData(response);
			});
		}

		#endregion

		#region ISynapseListener implementation
		public virtual void HandleSC (PlayAgainSC command)
		{
			// Starts a fresh server activity, which replaces the payload and game result id used
			// when this run ends.
			InitReadToMe();
		}
		#endregion

		#region bundle loading
		override protected void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// On failure the loading indicator is hidden and no activity is started.
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + name);
				LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
				return;
			}

			m_readToMe = InitControllerOfType<ReadToMe>(obj);
			InitReadToMe();
		}
		#endregion

		#region Event Handler Methods
		private void OnReceivedData(CYDAVIKWebServicesResponse<ReadToMeActivityPayload> response)
		{
			// Only engine_info is checked here; the content info and its fields are used later
			// without a null check.
			if (response.m_success &&
				response.m_payload.m_engineInfo != null)
			{
				m_readToMeActivityPayload = response.m_payload;
				m_readToMePayload = response.m_payload.m_engineInfo.m_contentInfo;

				GameObject overlayImageObj = GameObject.Find(OVERLAY_IMG_OBJ_NAME);

				if (overlayImageObj)
				{
					m_overlayImage = overlayImageObj.GetComponent<Image>();
				}
				else
				{
					Debug.Log("Overlay image object not found.");
				}

				if(m_overlayImage != null)
				{
					// The video starts from the download callback, so if no overlay Image is found
					// the video never starts.
					DownloadOverlayImage(m_readToMePayload.m_foregroundImagePath, InitializeVideoPlayer);
				}
				else
				{
					Debug.Log("Overlay image component not found.");
				}
			}
			else
			{
				Debug.Log(response.m_success + " Payload. The content is missing. ");
			}
		}

		/// <summary>
		/// Initializes the video player.
		/// </summary>
		/// <param name="isSuccess">Is success.</param>
		/// <param name="assetLoaded">Asset loaded.</param>
		/// <param name="assetLoadRequest">Asset load request.</param>
		private void InitializeVideoPlayer(bool isSuccess, Sprite assetLoaded,LoadWebAssetRequest<Sprite> assetLoadRequest)
		{
			// A failed download leaves the existing sprite in place, and the video still starts.
			if(isSuccess){
				m_overlayImage.sprite = assetLoaded;
			}

			// The mp4 path is required; without it nothing plays and OnVideoEnd never runs.
			if(!string.IsNullOrEmpty(m_readToMePayload.m_videoPath.m_mp4))
			{
				Debug.Log("Starting Video Player...");

				if(m_readToMe != null)
				{
					m_readToMe.VideoName = m_readToMePayload.m_name;
				}
				// The activity id comes from engine_info.activity_info; OnVideoEnd is passed as
				// the callback for the video's end.
				StartVideoPlayer(m_readToMePayload.m_videoPath.m_mp4,m_readToMeActivityPayload.m_engineInfo.m_activityInfo.m_id,OnVideoEnd,null,m_readToMePayload.m_hasGlossary);
			}
			else{
				Debug.Log("Video path is missing. ");
			}
		}

		private void OnVideoEnd()
		{
			var percentWatched = m_readToMe.GetPercentWatched();
			if (bDebug_ForcePercentToLow)
				percentWatched = 0f;
			if (bDebug_ForcePercentToHigh)
				percentWatched = 0.75f;

			// The comparison is inclusive: 0.6 counts as low and 0.61 as high.
			if(percentWatched <= 0.6f)
			{
				Debug.Log("<color=#ff00ffff>lowpercentage</color>");
				// Works on a copy so adding custom_Points does not change the scene loader's own
				// parameters. Add throws if the copy already has a custom_Points key.
				var dictionary = new System.Collections.Generic.Dictionary<string, string>(SceneLoader.instance.navigateParameters);
                dictionary.Add("custom_Points", "0");
                if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id"))
				{
					dictionary["member_lesson_id"] = SceneLoader.instance.navigateParameters["member_lesson_id"];
				}
				m_bBelow60percent = true;
				m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_readToMeActivityPayload.m_gameResultId, dictionary, (CYDAVIKWebServicesResponse<EndActivityPayload>  payload) =>
				{
					OnEndActivityPayload(payload);
				});
			}
			else
			{
				Debug.Log("<color=#ff00ffff>Highpercentage</color>");
				m_bBelow60percent = false;
				// The high branch passes the scene loader's parameters unchanged, with no
				// custom_Points entry.
				m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_readToMeActivityPayload.m_gameResultId,SceneLoader.instance.navigateParameters, (CYDAVIKWebServicesResponse<EndActivityPayload>  payload) =>
				{
					OnEndActivityPayload(payload);
				});
			}
		}

		private void OnEndActivityPayload(CYDAVIKWebServicesResponse<EndActivityPayload> payload)
		{
			// PARAMETER is static, so it holds the cid read by the most recent Start of any
			// instance.
			m_readToMe.StartTicketMachine(payload,PARAMETER,m_bBelow60percent);
		}

		public void HandleSC(NativeBackButtonPressedSC command)
		{
			Transmitter.instance.Send(new ChangeShellPanelSC(true));
		}
		#endregion

		#region HTTP Wrapper methods
		private void DownloadOverlayImage(string imagePath, System.Action<bool,Sprite,LoadWebAssetRequest<Sprite>> onDownloadCallback)
		{
			LoadWebAssetRequest<Sprite> loadRequest = new LoadWebAssetRequest<Sprite>();
			// The relative path is appended straight to the CDN root with no separator added.
			loadRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + imagePath;
			loadRequest.m_callback = onDownloadCallback;

			WebServicesWrapper.instance.GetAsset<Sprite>(loadRequest);
		}
		#endregion

		#region Analytics

		private BaseEventLogPayload GetBaseEventLogPayload()
		{
			return null;
		}
		#endregion
	}

}
