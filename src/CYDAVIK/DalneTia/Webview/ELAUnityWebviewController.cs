/*
 * Extends the webview controller with a video-activity round trip, ticket results, inset layout
 * and popup shell handling. A VideoAppCallStartSC starts an activity on the server; its response
 * configures the parser's media player, hides the shell and webview, and loads the video. A
 * VideoAppCallEndSC ends the activity through the same ActivityApiHandler, so a start must come
 * first. The end response is turned into ticket-machine data and sent at the end of the frame. The
 * inset overrides size the webview for the current scene and write the resulting content size into
 * the user agent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.Core.Utils;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.DalneTia.Webview
{
	using CYDAVIK.Video.V1;

	public class ELAUnityWebviewController : UnityWebviewController, ISynapseListener<PlayAgainSC>, ISynapseListener<VideoAppCallEndSC>, ISynapseListener<VideoAppCallStartSC>
	{
		/// <summary>
		/// Created fresh by each start command and reused by the matching end command; it is null
		/// until the first start.
		/// </summary>
		private ActivityApiHandler m_activityApiHandler;

		/// <summary>
		/// Captured in LoadPopup and compared in CloseWebviewPopup to restore the shell panel.
		/// </summary>
		private bool m_shellOnUnderPopup = false;

		public void HandleSC(VideoAppCallStartSC command)
		{			
			// Only the video id is meaningful; the pathId is set only when the string parses as an
			// int, so "12" gives 12 while "" or "abc" leaves the builder's default.
			StartActivityArgument.StartActivityArgumentsBuilder pStartBuilder = new StartActivityArgument.StartActivityArgumentsBuilder(command.m_videoId,string.Empty,0,0,0,string.Empty,string.Empty,string.Empty,0,string.Empty,null);
			if (!string.IsNullOrEmpty(command.m_pathIdStr) && int.TryParse(command.m_pathIdStr, out int parsedPathId)) {
				pStartBuilder.pathId(parsedPathId);
			}
			StartActivityArgument pStart = pStartBuilder.Build();			
			m_activityApiHandler = new ActivityApiHandler();
			// The C# overload matching the response type selects which OnReceivedAssets receives
			// the result.
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<ActivityVideoPayload> > (pStart, OnReceivedAssets);
		}

		private void OnReceivedAssets(CYDAVIKWebServicesResponse<ActivityVideoPayload> payload)
		{
			ELAAppCallParser appcalls = ELAAppCallParser.Instance;
			// With a null payload nothing is shown and the webview stays as it was.
			if (payload.m_payload != null) {
				// Depends on ELAAppCallParser.Instance having already run Awake; otherwise this
				// dereference throws.
				appcalls.mediaAppCalls.gameResultId = payload.m_payload.m_game;
				MediaPlayerCtrl pMediaPlayerCtrl = appcalls.mediaAppCalls.videoCtrl;
				// Callbacks are wired before Load so the ready, end and first-frame events reach
				// the media handler for this video.
				pMediaPlayerCtrl.m_bLoop = false;
				pMediaPlayerCtrl.OnReady = appcalls.mediaAppCalls.videoActivityOnReady;
				pMediaPlayerCtrl.OnEnd = appcalls.mediaAppCalls.videoActivityOnEnd;
				pMediaPlayerCtrl.OnVideoFirstFrameReady = appcalls.mediaAppCalls.videoFirstFrameReady;
				Transmitter.instance.Send(new ChangeShellPanelSC(false));
				appcalls.mediaAppCalls.HideWebViewForVideoAppCalls();
				appcalls.mediaAppCalls.ShowVideoPlayer();
				appcalls.mediaAppCalls.videoCtrl.Load(appcalls.mediaAppCalls.videoUrl);
			}
		}

		public void HandleSC(VideoAppCallEndSC command)
		{		
			// The game result id comes from the command; the other constructor arguments are
			// fixed.
			EndActivityArgument.EndActivityArgumentsBuilder pEndBuilder = new EndActivityArgument.EndActivityArgumentsBuilder(command.m_gameResultId,0,-1,0,0,0);
			EndActivityArgument pEnd = pEndBuilder.Build();
			// If no start command has run, m_activityApiHandler is still null and this call
			// throws.
			m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload> > (pEnd, OnReceivedAssets);
		}

		private void OnReceivedAssets(CYDAVIKWebServicesResponse<EndActivityPayload> response)
		{
			if (response.m_payload != null) {
				string pPageArea = m_Webview.GetCookie(m_primaryDomain, "pageArea");
				string continueUrl = string.Empty;
				// Only the "learning path" cookie value yields a continue URL; any other value, or
				// none, leaves it empty.
				switch (pPageArea) {
					case "learning path":
						continueUrl = "/html5/abc/path_section";
						break;
				}
				
				int total_points;
				// On an unsuccessful response the total falls back to the current user's stored
				// points, though the payload still has to be non-null to get here.
				if (response.m_success) {
					total_points = response.m_payload.total_points;
				} else {
					total_points = UserDataManager.instance.GetCurrentUser().m_points.Value;
				}

				int numberOfTickets = response.m_payload.points;

				ELAAppCallParser appcalls = ELAAppCallParser.Instance;
				if (appcalls.mediaAppCalls.playedAgain) {
					numberOfTickets = 1;
				}

				// Played-again caps tickets at 1, then a watch percentage under 0.6 forces 0; e.g.
				// 5 points with percent 0.5 gives 0 tickets.
				if (appcalls.mediaAppCalls.percent < 0.6f) {
					numberOfTickets = 0;
				}
				
				// activityCompleted needs tickets above 0 or percent above 0.6; at exactly 0.6
				// with 0 points it is false.
				TicketMachineData pData = new TicketMachineData() { 
					numberOfTickets = numberOfTickets, 
					totalNumOfTickets = total_points,
					continueImg = string.Empty, 
					continueSound = string.Empty, 
					continueUrl = continueUrl,
					currentCid = appcalls.mediaAppCalls.videoId,
					moreImage = string.Empty, 
					moreSound = string.Empty,
					moreText = "More " + response.m_payload.meta_type,
					moreType = response.m_payload.meta_type,
					moreUrl = string.Empty,
					activityCompleted = (numberOfTickets > 0) || appcalls.mediaAppCalls.percent > 0.6f,
				};
				StartCoroutine(CallTicketMachine(pData));
			}
		}

		private System.Collections.IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
		{
			// The ticket data is sent only after the current frame has finished rendering.
			yield return new WaitForEndOfFrame();
			TicketMachinePersistentDataSC ticketMachineDataCommand = new TicketMachinePersistentDataSC(ticketMachineData);
			Transmitter.instance.Send(ticketMachineDataCommand);
			yield return null;
		}

		public void HandleSC(PlayAgainSC command)
		{
			ELAAppCallParser pAppCall = ELAAppCallParser.Instance;
			pAppCall.mediaAppCalls.videoActivityStart();
		}

		protected override void UpdateInsets()
		{
			int pHideSideInset = 0;
			// Without a shell, or online before onboarding finishes, all insets are zeroed and the
			// user agent is left as it was.
			if (Shell.Shell.instance == null || (!HasUserFinishedOnboarding() && !m_offline)) {
				pHideSideInset = 0;
				m_Webview.insets.top = 0;
				m_Webview.insets.bottom = 0;
				m_Webview.insets.right = 0;
				m_Webview.insets.left = 0;
				return;
			}

			if (ELASceneChecker.IsSceneAParentSectionScene(SceneManager.GetActiveScene().name)) {
				// For example, a 1000-unit-wide phone gets 110 on each side; only non-phones also
				// get top and bottom insets, 6% of the height.
				float pExtraInset = QualityManager.GetDeviceType() == HandheldType.PHONE ? 0.11f : 0.06f;
				int pLeftRight = (int) (UniWebViewHelper.screenWidth * pExtraInset);
				m_Webview.insets.left = pLeftRight;
				m_Webview.insets.right = pLeftRight;
				if (QualityManager.GetDeviceType() != HandheldType.PHONE) {
					int pTopBottom = (int) (UniWebViewHelper.screenHeight * pExtraInset);
					m_Webview.insets.top = pTopBottom;
					m_Webview.insets.bottom = pTopBottom;
				}
				UpdateUserAgent();
				return;
			}

			bool pOtherInsetsZero = m_Webview.insets.top == 0 && m_Webview.insets.bottom == 0 && m_Webview.insets.right == 0;
			int pPrevLeftInset = m_Webview.insets.left;
			m_Webview.insets.top = 0;
			m_Webview.insets.bottom = 0;
			m_Webview.insets.right = 0;
			m_Webview.insets.left = 0;
			// The nav bar width is divided by screenScale and rounded up, e.g. 151 / 2 = 75.5
			// gives 76.
			pHideSideInset = Mathf.CeilToInt(Shell.Shell.instance.navBarRealScreenWidth / UniWebViewHelper.screenScale);

			// When the layout is unchanged the user agent is not rewritten.
			if (pOtherInsetsZero && pPrevLeftInset == pHideSideInset) {
				m_Webview.insets.left = pHideSideInset;
				return;
			}

			m_Webview.insets.left = pHideSideInset;
			
			UpdateUserAgent();
		}

		protected override void UpdateUserAgent()
		{
			Debug.Log("UnityWebviewController: Updating current user agent, from:\t" + m_Webview.userAgent);

			float pCtntWidth = Screen.width;
			float pCtntHeight = Screen.height;
			float pCtntWidthDIP = UniWebViewHelper.screenWidth;
			float pCtntHeightDIP = UniWebViewHelper.screenHeight;
			
			//compute width/height for content-size
			pCtntWidth = (Screen.width - m_Webview.insets.left) / DisplayMetricsAndroid.density;
			// Content size is the screen minus the insets, divided by the Android density; these
			// assignments replace the initial values above.
			pCtntHeight = (Screen.height - m_Webview.insets.bottom - m_Webview.insets.top) / DisplayMetricsAndroid.density;
			pCtntWidthDIP = (Screen.width - m_Webview.insets.left) / DisplayMetricsAndroid.density;
			pCtntHeightDIP = (Screen.height - m_Webview.insets.bottom - m_Webview.insets.top) / DisplayMetricsAndroid.density;

			// The greedy prefix targets the last "|ctnt-size:WxH" tag and keeps everything else,
			// e.g. "A|ctnt-size:1x1|B" becomes "A|ctnt-size:540x960|B"; if there is no tag the
			// string is unchanged.
			string pNewUserAgent = Regex.Replace(m_Webview.userAgent,@"(.*)\|ctnt-size:(\d+)x(\d+)(.*)",@"$1|ctnt-size:" + Mathf.RoundToInt(pCtntWidth) + "x" + Mathf.RoundToInt(pCtntHeight) + "$4", RegexOptions.IgnoreCase);
			pNewUserAgent = Regex.Replace(pNewUserAgent,@"(.*)\|ctnt-sizeDIP:(\d+)x(\d+)(.*)",@"$1|ctnt-sizeDIP:" + Mathf.RoundToInt(pCtntWidthDIP) + "x" + Mathf.RoundToInt(pCtntHeightDIP) + "$4", RegexOptions.IgnoreCase);

			m_Webview.SetUserAgent(pNewUserAgent);

			Debug.Log("UnityWebviewController: Updated user agent, to:\t" + m_Webview.userAgent);
		}

		protected override void LoadPopup(string popupUrl, string continueToCookie, string accountRedirectCookie)
		{
			// Recorded before the popup loads so that closing it can restore this shell state.
			m_shellOnUnderPopup = Shell.Shell.instance.isActive;
			base.LoadPopup(popupUrl, continueToCookie, accountRedirectCookie);
		}

		public override void CloseWebviewPopup()
		{
			bool pShellIsCurrentlyOn = Shell.Shell.instance.isActive;
			// A shell change is sent only when the state differs from before the popup.
			if (m_shellOnUnderPopup != pShellIsCurrentlyOn)
			{
				Transmitter.instance.Send(new ChangeShellPanelSC(m_shellOnUnderPopup));
			}
			base.CloseWebviewPopup();
		}
	}
}
