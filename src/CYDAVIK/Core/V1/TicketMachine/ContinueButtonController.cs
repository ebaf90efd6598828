/*
 * Handles the ticket machine's continue button. After the base click handling, it sends a scene
 * load message through the Transmitter for the continue URL and its parameters, or sends a native
 * back-button message when no URL is set.
 */
using UnityEngine;

using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class ContinueButtonController : TicketMachineButtonController
	{
		
		#region ENDPOINTS

		const string TM_ACTIVITY_TYPE_KEY = "native ticket machine:native complete:{0}";

		const string TM_LAST_ACTIVITY_KEY = "lastActivity";

		const string TM_CURRENT_ACTIVITY_URL_KEY = "currentAct";

		const string TM_NEXT_ACTIVITY_URL_KEY = "nextActivity";

		#endregion


		#region Unity Methods

		void Awake()
		{
			// Assigns the inherited sound id in Awake, so it is in place before any click arrives.
			base.m_soundId = "continuenextactivity";
		}

		#endregion


		#region Events
		protected override void OnPointerDidClick()
		{
			base.OnPointerDidClick();

			Debug.Log("Continue Button Clicked!");

			// Null and empty URLs both take the back-button branch, and the parameters are then
			// not sent.
			if (!string.IsNullOrEmpty(m_tmData.continueUrl))
			{
				Debug.Log("Loading Unity scene with synapse shortcut.");

				LoadSceneSC msg = new LoadSceneSC();
				msg.m_scene = m_tmData.continueUrl;
				msg.m_parameters = m_tmData.parameters;
				Transmitter.instance.Send( msg );
			}
			else
			{
				Debug.Log("Unity Editor using back button instead of data!");
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
			}
		}

		#endregion

		#region Backend Calls

		protected override string GetAnalyticsID()
		{
			return "native ticket machine:native continue";
		}

		#endregion
	}
}
