/*
 * Shows a favorites popup by loading the FavoritesPopUp prefab through ResourceLoader, filling in
 * its title and message, parenting it under the UI layer's modal canvas and passing it to the
 * caller's callback. Create stores its inputs in static fields, and OnLoadFinish reads them when
 * the load completes. Accept calls TabClicked on the ticket machine, and the go-to-favorites
 * button loads the favorites path. The native back button does nothing while the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using Core.Localization.LinguaFranca;
using Core.Localization.LinguaFranca.Runtime;
using System;

namespace CYDAVIK.Core.V1.UI
{
	//=========================================================
	public class FavoritesPopupModal : Modal
	{
		public delegate void OnFavPopupCreateFinish(FavoritesPopupModal popup);

		public static readonly string PREFAB_NAME = "FavoritesPopUp";

		private static readonly string m_PathToFavorites = "/html5/abc/myfavorites";

		public Action OkClicked;

		[SerializeField]
		protected TextButton m_goToFavoritesButton;

		private static FavoritesPopupModal modal;
		private static OnFavPopupCreateFinish onCreateFinish;

		/// <summary>
		/// Each Create call overwrites these statics, and OnLoadFinish uses whichever values are
		/// current when it runs.
		/// </summary>
		private static Parameters m_parameters;
		private static UILayer m_uiLayer;

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public static void Create (UILayer uiLayer, object parameters, OnFavPopupCreateFinish onCreateFinishCallback)
		{
			// An argument of any other type leaves m_parameters null, and OnLoadFinish then reads
			// m_title from it.
			m_parameters = parameters as Parameters;
			m_uiLayer = uiLayer;
			onCreateFinish = onCreateFinishCallback;

			ResourceLoader resLoader = new ResourceLoader (PREFAB_NAME);
			resLoader.LoadResource (OnLoadFinish);
		}

		private static void OnLoadFinish (UnityEngine.Object resource)
		{
			var tmp = Instantiate (resource) as GameObject;
			// Zeroing the position before calling SetParent with worldPositionStays false puts the
			// popup at the canvas's local origin.
			tmp.transform.position = Vector3.zero;

			modal = tmp.GetComponent<FavoritesPopupModal> ();

			modal.m_titlePro.text = m_parameters.m_title;
			modal.m_messagePro.text = m_parameters.m_message;

			// The translation components are refreshed only after the new title and message text
			// has been assigned.
			if (modal.m_titlePro.GetComponent<TextToTranslate_TicketMachine>() != null)
			{
				modal.m_titlePro.GetComponent<TextToTranslate_TicketMachine>().RefreshDumpKeyAndTranslate();
			}

			if (modal.m_messagePro.GetComponent<TextToTranslate_TicketMachine>() != null)
			{
				modal.m_messagePro.GetComponent<TextToTranslate_TicketMachine>().RefreshDumpKeyAndTranslate();
			}

			modal.Accept = OnOkButtonClicked;

			tmp.transform.SetParent (m_uiLayer.modalCanvas.transform, false);
			m_uiLayer.ShowModal (modal);

			onCreateFinish (modal);
		}

		protected override void Awake()
		{
			m_goToFavoritesButton.onClick.AddListener(OnGoToFavoritesButtonClick);
			base.Awake();
		}

		private static void OnGoToFavoritesButtonClick()
		{
			LoadSceneSC sceneCommand = new LoadSceneSC();
			sceneCommand.m_scene = m_PathToFavorites;
			Transmitter.instance.Send(sceneCommand);
		}

		private static void OnOkButtonClicked ()
		{
			TicketMachine.TicketMachine.Find ().TabClicked ();
		}

		/// <summary>
		/// This override has an empty body, so native back presses are ignored.
		/// </summary>
		public override void HandleNativeBackButtonPressed()
		{
		}
	}
}
