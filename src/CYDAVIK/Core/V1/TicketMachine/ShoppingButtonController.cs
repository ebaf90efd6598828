/*
 * A ticket machine button that, after the base click handling, loads the scene named in
 * m_shoppingPlaza. The field is serialized, so an inspector value replaces the "ShoppingPlaza"
 * default. Holding plays the "goshopping" sound, and every click logs the same fixed analytics id.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.UI;
using Core.Localization.LinguaFranca;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class ShoppingButtonController : TicketMachineButtonController
	{
		[SerializeField]
		private string m_shoppingPlaza = "ShoppingPlaza";

		#region Class Functions

		private void Awake()
		{
			m_soundId = "goshopping";
		}

		#endregion


		#region Overrides and Implements

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		protected override void OnPointerDidClick()
		{
			base.OnPointerDidClick();
			// The load gets an empty parameter dictionary and false as its third argument, the
			// same as the More button's SubjectPageMain load.
			LoadSceneSC loadCommand = new LoadSceneSC(m_shoppingPlaza, new Dictionary<string, string>(), false);
			Transmitter.instance.Send(loadCommand);
		}
			
		protected override string GetAnalyticsID ()
		{
			return "native ticket machine:native go shopping";
		}
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#endregion
	}
}
