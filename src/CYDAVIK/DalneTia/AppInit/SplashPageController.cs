/*
 * Runs the splash screen. Awake hides the shell panel, sets the initial orientation and loads a
 * localized splash video sized to the canvas. Start hooks the video events and initializes web
 * services. Leaving the splash needs two conditions in either order: the video has ended (or the
 * user clicked or touched), and a successful server-init message has arrived. Whichever happens
 * last triggers the transition, which restores a stored session or loads the non-member home page.
 * The transition happens at most once and is blocked while the kill switch is restrictive.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Adjust.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.Killswitch;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.DalneTia.AppInit {
	public class SplashPageController : MonoBehaviour,
	ISynapseListener<EndSessionSC>,
		ISynapseListener<UpdateAfterServerInitSC>
	{
		/// <summary>
		/// Set only by a successful server-init message. Together with m_videoEnded it gates the
		/// transition.
		/// </summary>
		bool m_severFirstAnswerWasRecivedSuccesFully;

		[SerializeField]
		private MediaPlayerCtrl m_mediaPlayerController;
		private bool m_videoEnded;
		private bool m_videoReady;
		
		private ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native non-member::native launch::native launch::native intro animation","native launch", "native non-member::native launch::native launch::native intro animation");
		private CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent( "@mobileLoading:introAnimation", null, null, null, true );
		
		void Awake()
		{
			Transmitter.instance.Send( new ChangeShellPanelSC(false));
			OrientationManager.Instance.SetInitialOrientation();
			SetVideoToFitRatioOfMovie();
		}

		/// <summary>
		/// Device models mapped to 0 get the 480 video. Any other phone model, or a null model,
		/// gets the 960 portrait video.
		/// </summary>
		Dictionary<string,int> _videoResolution = new Dictionary<string,int>{
			{ "iPhone3,1" , 0 },
			{ "iPhone3,2" , 0 },
			{ "iPhone3,3" , 0 },
			{ "iPhone4,1" , 0 }
		}; 
		
		/// <summary>
		/// Sets the video height to the canvas reference width divided by fixRatio. With a
		/// reference width of 720, a phone gets 720 / (240/360) = 1080, and other devices get 720 /
		/// (540/360) = 480.
		/// </summary>
		void SetVideoToFitRatioOfMovie() 
		{
			var referenceWidth = m_mediaPlayerController.transform.parent.GetComponent<CanvasScaler>().referenceResolution.x;
			var fixRatio = 0f;
			if(QualityManager.GetDeviceType() == HandheldType.PHONE ) 
			{ 
				var deviceModel = SystemInfo.deviceModel; 
				Debug.LogFormat("SystemInfo.deviceModel = {0}", deviceModel);
				int res;
				
				if(deviceModel != null && _videoResolution.TryGetValue(deviceModel,out res) && res == 0)
				{
					// Each path segment is found through dictionary indexers, so a language
					// missing from either table throws instead of loading a video.
					m_mediaPlayerController.Load("locales/"+ NativeToString.nativeToString[LanguageToNative.mapping[AppData.LocalizedLanguage]]+ "/splash_video_480_notm.mp4");
				}else
				{
					m_mediaPlayerController.Load("locales/"+ NativeToString.nativeToString[LanguageToNative.mapping[AppData.LocalizedLanguage]]+ "/splash_video_960_notm_port.mp4");
				}
				fixRatio = 240f/360f;
			} else {
				m_mediaPlayerController.Load("locales/"+ NativeToString.nativeToString[LanguageToNative.mapping[AppData.LocalizedLanguage]]+ "/splash_video_960_notm_land.mp4");
				fixRatio = 540f / 360f;
			}
			if(fixRatio != 0)
			{
				var myRectTransform =m_mediaPlayerController.GetComponent<RectTransform>();
				myRectTransform.sizeDelta = new Vector2(referenceWidth, referenceWidth / fixRatio);
			}
			// The parent is shown only after the video has been loaded and sized.
			m_mediaPlayerController.transform.parent.gameObject.SetActive(true);
		}
		
		void Start()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			m_mediaPlayerController.OnReady += OnVideoReady;
			m_mediaPlayerController.OnEnd += OnVideoEnd;        
			SendFirstRequestToServer();

		}

		IEnumerator SendAnalyticsPageView()
		{
			// The intro-animation event is logged only if the video reported ready within this
			// short delay. The view event is always logged.
			yield return new WaitForSeconds(0.1f);

			AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
			if (m_videoReady)
			{
				AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);
			}
			AnalyticsTranslator.instance.ResetPageArea();
		}

		private void OnVideoReady()
		{
			m_videoReady = true;
		}
		
		private void OnVideoEnd()
		{
			m_videoEnded = true;
		}
		
		void Update()
		{
			// Holding the primary mouse button or any touch counts as skipping the video.
			if (Input.GetMouseButton(0) || Input.touches.Length > 0)
			{
				m_videoEnded = true;
			}

			// Checked every frame, so a transition blocked by the kill switch is retried while
			// both conditions hold.
			if (m_videoEnded && m_severFirstAnswerWasRecivedSuccesFully)
			{
				MakeTransitionToMarketingPage();
			}
		}

		/// <summary>
		/// A failure message changes nothing, so the splash waits for a later success.
		/// </summary>
		public void HandleSC (UpdateAfterServerInitSC command)
		{
			if (command.success)
			{
				m_severFirstAnswerWasRecivedSuccesFully = true;
				if (m_videoEnded)
				{
					MakeTransitionToMarketingPage();
				}
				StartCoroutine(SendAnalyticsPageView());
			}
		}
        private bool m_transitionCalled;


		public void MakeTransitionToMarketingPage()
		{
			// The kill switch is checked before the flag is set, so a blocked attempt does not use
			// up the single transition.
			if (KillSwitch.hasRestrictive)
			{
				return;
			}

			if (m_transitionCalled == true)
			{
				return;
			}
			Debug.Log("MakeTransitionToMarketingPage");
			m_transitionCalled = true;
			//já existe uma sessão iniciada
			if(AppSessionManager.instance.HasSessionDataInPlayerPrefs())
			{
				Transmitter.instance.Send( new RestoreSessionSC() );
			}
			else
			{
				Transmitter.instance.Send( new LoadSceneSC("NonMemberHomePage") );
			}
		}

		/// <summary>
		/// Any session end from this scene goes straight to the non-member home page.
		/// </summary>
		public void HandleSC(EndSessionSC command)
		{
			Transmitter.instance.Send( new LoadSceneSC("NonMemberHomePage") );
		}


		private void SendFirstRequestToServer()
		{
			// Without a web services wrapper, no first request is sent from here.
			if(WebServicesWrapper.instance != null) 
			{
				WebServicesWrapper.instance.Initialize();
			}
		}
	}
}
