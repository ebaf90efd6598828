/*
 * Draws two immediate-mode buttons every frame, at the top and bottom of the screen. Both load the
 * marketing page.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit {
	public class SubscriptionPageController : MonoBehaviour {
		private void OnGUI()
		{
			if (GUI.Button(
				new Rect(Screen.width / 2, 0, Screen.width / 3, 30), "Buy subcription!"))
			{
				Transmitter.instance.Send(new LoadSceneSC( "MarketingPage"));
			}
			if (GUI.Button(
				new Rect(Screen.width / 2, Screen.height- 30, Screen.width / 3, 30), "Free trial!" )) {
				Transmitter.instance.Send(new LoadSceneSC( "MarketingPage"));
			}
		}        
    }
}
