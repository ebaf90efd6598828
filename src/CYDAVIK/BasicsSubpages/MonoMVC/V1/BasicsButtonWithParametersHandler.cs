/*
 * Button handler registered under the name in its ButtonHandlerClass attribute that records
 * whether a hold is in progress. OnHold sets RollOverState after the base handling, and OnButtonUp
 * clears it.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using BestHTTP.JSON;

using CYDAVIK.UnityAudio.V1;
using CYDAVIK.BasicsSubpages;
using CYDAVIK.Analytics.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	[ButtonHandlerClass ("BasicsButtonWithParameters")]
	public class BasicsButtonWithParametersHandler : ButtonWithParametersHandler 
	{
		/// <summary>
		/// SubpageView's click handler reads this flag so that a release ending a hold does not
		/// navigate.
		/// </summary>
		private bool m_rollOverState;
		public bool RollOverState
		{
			get { return m_rollOverState;}
		}

		public BasicsButtonWithParametersHandler ()
		{
		}

		public override void OnHold (GameObject sender)
		{
			base.OnHold (sender);
			m_rollOverState = true;
		}

		public override void OnButtonUp (GameObject sender)
		{
			base.OnButtonUp (sender);
			m_rollOverState = false;
		}
	}
}
