/*
 * Hides the loading indicator on start and draws two immediate-mode buttons every frame, one
 * loading the login page and one the subscription page.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit {
	public class MarketingPageController : MonoBehaviour{
		void Start()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}
		
		private void OnGUI()
		{
			// Each button starts at mid-screen, is a third of the screen wide and 30 pixels high,
			// and sits on the top or bottom edge.
			if (GUI.Button(
				new Rect(Screen.width / 2, 0, Screen.width / 3, 30), "Go to login Server Ok"))
			{
				Transmitter.instance.Send(new LoadSceneSC( "LoginPage"));
			}
			if (GUI.Button(
				new Rect(Screen.width / 2, Screen.height- 30, Screen.width / 3, 30), "got to subscription" )) {
				Transmitter.instance.Send(new LoadSceneSC( "SubscriptionPage"));
			}
		}

	}

}
