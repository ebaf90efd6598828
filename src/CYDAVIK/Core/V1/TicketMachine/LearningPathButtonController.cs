/*
 * Loads the learning path scene when this ticket machine button is clicked, and reports a fixed
 * analytics id.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class LearningPathButtonController : TicketMachineButtonController
	{
		#region INSPECTOR VARIABLES

		/// <summary>
		/// The path is set in the inspector and sent as the scene, with an empty parameter
		/// dictionary and a false flag.
		/// </summary>
		[SerializeField] string m_learningPath = "/html5/abc/path_section";

		#endregion


		#region Unity Methods

		void Awake()
		{
			base.m_soundId = "stayonlearningpath";
		}

		#endregion


		#region Events
		protected override void OnPointerDidClick()
		{
			base.OnPointerDidClick();

			//Start Learning Path Url
			LoadSceneSC msg = new LoadSceneSC(m_learningPath, new Dictionary<string, string>(), false);
			Transmitter.instance.Send(msg);
		}

		#endregion

		#region Backend Calls

		protected override string GetAnalyticsID()
		{
			return "native ticket machine:native learning path";
		}

		#endregion
	}
}
