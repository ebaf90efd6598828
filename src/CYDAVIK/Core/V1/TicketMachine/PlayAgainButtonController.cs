/*
 * A ticket machine button that runs the base click handling and then sends a PlayAgainSC command.
 * Holding plays the "playagain" sound. Its analytics id adds the activity type and current cid
 * taken from the data the click just refreshed.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class PlayAgainButtonController : TicketMachineButtonController
	{
		#region Class Functions

		private void Awake()
		{
			m_soundId = "playagain";
		}

		#endregion


		#region Overrides and Implements

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		protected override void OnPointerDidClick()
		{
			base.OnPointerDidClick();
			Transmitter.instance.Send(new PlayAgainSC());
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#endregion

		protected override string GetAnalyticsID ()
		{
			return string.Format ("native ticket machine:native play again:native {0}:native {1}", m_tmData.activityType, m_tmData.currentCid.ToString());
		}
	}
}
