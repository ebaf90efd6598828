/*
 * Runs a small grouped page that has back and customer-support buttons and takes in the asset list
 * from the GetAssets response. Start fills m_childActions, which maps child object names to
 * actions. SetupPointerEventHandler then looks up each child's name in that map, so it relies on
 * Start having run first. When the asset list arrives, OnReceivedData stores the audio map under
 * the shared key and then calls PreloadAudioButtons, which hides the loading indicator.
 */
namespace CYDAVIK.ParentDashboard.V1 {
	using System.Collections.Generic;
	using Analytics.V1;
	using Core.Synapse.V1;
	using UI.V1;
	using UnityEngine;
	using WebServices.V1;

	public class ParentItunesMembershipPage : GroupedPage {
		const string ASSETS_KEY = "ParentsHome";

		Dictionary<string, System.Action> m_childActions;
		
		/// <summary>
		/// Starts as an empty map, so it is only null if the payload's entry for ASSETS_KEY is
		/// null.
		/// </summary>
		Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		/// <summary>
		/// On a null payload the earlier map is kept; PreloadAudioButtons runs in both branches, so
		/// the progress indicator is hidden either way.
		/// </summary>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
			if (data.m_payload != null) {
				GetAssetsPayload payload = data.m_payload;
				m_audioAssets = payload.m_assets[ASSETS_KEY];
			} else {
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}
			PreloadAudioButtons();
		}
		
		protected override void Start() {
			base.Start();
			m_childActions = new Dictionary<string, System.Action>() {
				{"BackButton", OnBackButtonPressed},
				{"CustomerSupport", OnCustomerSupportPressed},
			};
		}

		void OnCustomerSupportPressed() {
			Transmitter.instance.Send(new LoadSceneSC("ParentCustomerSupport"));
		}

		void OnBackButtonPressed() {
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		/// <summary>
		/// A child whose name is not a key in m_childActions gets no tap action.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler) {
			System.Action action;
			if(m_childActions.TryGetValue(child.name, out action)) {
				pointerEventHandler.OnTapAction += action;
			}
		}

		void PreloadAudioButtons() {
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			if (m_audioAssets == null) {
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}
	}
}
