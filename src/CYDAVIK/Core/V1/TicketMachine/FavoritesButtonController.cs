/*
 * Adds the current activity to the user's favorites. A click stops the ticket machine from
 * awarding tickets and posts the activity id to the favorites endpoint. The response callback then
 * builds a localized popup. The popup is created asynchronously, and OnFavPopupCreate caches it in
 * m_favModal and shows it on the UI layer.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;

using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class FavoritesButtonController : TicketMachineButtonController
	{

		#region ENDPOINTS
		const string m_favorites_endpoint = "user_add_favorite";
		#endregion

		//The popup we are using... kept so it is only created once
		FavoritesPopupModal m_favModal;
		
		#region Unity Methods

		void Awake()
		{
			base.m_soundId = "addtofavorites";
		}

		#endregion

		#region Events
		protected override void OnPointerDidClick()
		{
			//Stop awarding tickets
			TicketMachine tm = TicketMachine.Find();
			// This runs before the base click handling and is skipped when no TicketMachine is
			// found.
			if( tm != null ) { tm.awardingTickets = false; }

			base.OnPointerDidClick();

			string id = m_tmData.currentCid.ToString();
			// The endpoint takes its arguments as a JSON-style array string, so cid 42 becomes
			// "[42]".
			string pid = "[" + id + "]";

			Dictionary<string, string> jsonPostFields = new Dictionary<string, string>();

			jsonPostFields["arguments"] = pid;

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<string>>(m_favorites_endpoint, jsonPostFields, OnFavoriteAdded);
		}

		private void InitializeFavoritePopup()
		{
			// Once m_favModal is cached, later responses neither create nor show a popup here.
			if(m_favModal == null)
				{
				    CYDAVIK.Core.V1.UI.Modal.Parameters newParams = new CYDAVIK.Core.V1.UI.Modal.Parameters();

				    newParams.m_title = global::Core.Localization.LinguaFranca.Runtime.TranslationInterpreter.instance.LocalizeString("Favorites");
                    newParams.m_message = global::Core.Localization.LinguaFranca.Runtime.TranslationInterpreter.instance.LocalizeString("This activity has been added to your favorites.");


                    //Show popup
                    UILayer uiLayer = CYDAVIK.Core.V1.UI.UILayer.Find();
				    FavoritesPopupModal.Create(uiLayer, newParams, OnFavPopupCreate);
			}
		}

		void OnFavPopupCreate(FavoritesPopupModal p_popup)
		{
			UILayer uiLayer = CYDAVIK.Core.V1.UI.UILayer.Find();

			m_favModal = p_popup;
			
			uiLayer.ShowModal( m_favModal );

			// Keep Hide, SetActive and Show in this order, so the popup is shown starting from its
			// hidden state.
			m_favModal.Hide();            //Needed to make animation fire
			m_favModal.gameObject.SetActive( true );
			m_favModal.Show();
		}

		void OnFavoriteAdded(CYDAVIKWebServicesResponse<string> response)
		{
			// The response body is not inspected, so any callback here leads to the popup.
			InitializeFavoritePopup();
		}
		#endregion

		#region Backend Calls
		protected override string GetAnalyticsID()
		{
			return string.Format("native ticket machine:native favorite:native {0}:native {1}", m_tmData.activityType, m_tmData.currentCid.ToString());
		}
		#endregion
	}
}
