/*
 * Extends the shared video player for read-to-me videos. Awake stretches the video to its
 * container and subscribes to the first-frame event. Start finds the overlay image by object name,
 * and when the first frame is ready the handler makes that overlay fully opaque. After a video
 * ends, the loader calls StartTicketMachine with the end-activity response, which packs tickets,
 * totals and continue/more links into a TicketMachineDataSC broadcast through the Transmitter. On
 * play-again, the ticket machine left over from the previous run is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Video.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.DalneTia.Activities.V1;

using ControlFreak2;

namespace CYDAVIK.DalneTia.ReadToMe
{
	public class ReadToMe : VideoPlayer, ISynapseListener<PlayAgainSC>
	{
		private readonly string OVERLAY_IMG_OBJ_NAME = "OverlayImage";

		private Image m_overlayImage = null;

		#region Override Methods
		protected override void Awake()
		{
			base.Awake();

			// Stretch video to container
			m_mediaPlayerController.ApplyRectRatioFix = true;
			// The handler writes to m_overlayImage, which is filled in only by Start when the
			// named object exists.
			m_mediaPlayerController.OnVideoFirstFrameReady += OnReadToMeVideoReady;
		}

		protected override void Start()
		{
			GameObject overlayImageObject = GameObject.Find(OVERLAY_IMG_OBJ_NAME);

			if (overlayImageObject)
			{
				m_overlayImage = overlayImageObject.GetComponent<Image>();
			}
			else
			{
				Debug.Log("Image overlay object not found");
			}
        }

		public override void HandleSC(PlayAgainSC command)
		{
			base.HandleSC(command);

			TicketMachine ticketMachine = TicketMachine.Find();
			if (ticketMachine != null)
			{
				// Removes the ticket machine shown by the previous completion so the replay starts
				// without it on screen.
				Destroy(ticketMachine.gameObject);
			}
		}
		#endregion

		private void OnReadToMeVideoReady()
		{
			// Keeps the current RGB and forces alpha to 1, revealing the overlay once video is
			// visible.
			m_overlayImage.color = new Color(m_overlayImage.color.r,m_overlayImage.color.g,m_overlayImage.color.b, 1f);
		}

		public float GetPercentWatched()
		{
			// The loader compares this result with 0.6. Example: m_timeWatched 30 and a duration
			// of 60000 give 30000 / 60000 = 0.5.
			return (m_timeWatched * 1000) / m_mediaPlayerController.GetDuration();
		}

		public void StartTicketMachine(CYDAVIKWebServicesResponse<EndActivityPayload> response,int nCID, bool bBelow60percent )
		{
			int totalTickets = 0;
			// The server's running total is used on success; otherwise the local user's stored
			// points are used.
			if(response!= null && response.m_success){
				totalTickets = response.m_payload.total_points;
			}
			else{
				totalTickets = CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_points.Value;
			}

			string continueUrl = string.Empty;

            // A continue link is set only when the payload's activity map has an entry for
            // nextCidInBlock with a non-empty url; otherwise it stays empty.
            if (response != null && response.m_payload != null && response.m_payload.activityInfo != null &&  response.m_payload.activityInfo.ContainsKey(response.m_payload.nextCidInBlock) && response.m_payload.activityInfo[response.m_payload.nextCidInBlock] != null && !string.IsNullOrEmpty(response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url))
				continueUrl = response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url;

			int numOfTickets = 0;
			string moreText = string.Empty;
			string moreType = string.Empty;
			// This checks only for a payload, not for success, so a failed response that carries a
			// payload still supplies points and meta type.
			if (response != null && response.m_payload != null)
			{
				numOfTickets = response.m_payload.points;
				moreText = "More " + response.m_payload.meta_type;
				moreType = response.m_payload.meta_type;
			}

			TicketMachineData ticketMachineData = new TicketMachineData
			{
				numberOfTickets = numOfTickets,
				totalNumOfTickets = totalTickets,
				continueImg = string.Empty,
				continueSound = string.Empty,
				continueUrl = continueUrl,
				currentCid = nCID,
				moreImage = "books",
				moreSound = string.Empty,
				moreText = moreText,
				moreType = moreType,
				moreUrl = string.Empty,
				activityCompleted = numOfTickets > 0 || !bBelow60percent,
				doNotPlayFiveTimeAudio = bBelow60percent
			};
			TicketMachineDataSC ticketMachineDataSC = new TicketMachineDataSC(ticketMachineData);
			Transmitter.instance.Send(ticketMachineDataSC);
		}
		private void SubtractTicket(int newTicketGiven, ref int numOfTickets, ref EndActivityPayload response, ref int totalTickets)
		{
			int diff = numOfTickets - newTicketGiven;
			numOfTickets = newTicketGiven;
			response.points = newTicketGiven;
			totalTickets = totalTickets - diff;
		}
	}
}
