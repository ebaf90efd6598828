/*
 * Drives the InitAfterLogin scene. It logs loading-screen analytics when it wakes, and once the
 * post-login update pass reports completion, it clears the navigation state and loads the user's
 * destination scene.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit {
	/// <summary>
	/// Unity adds a BundleStorageUpdater to this object if none is present.
	/// </summary>
	[RequireComponent(typeof(BundleStorageUpdater))]
	public class InitAfterLoginController : MonoBehaviour, 
		ISynapseListener<UpdateAfterLoginWasFinishedSC>
	{
		public static InitAfterLoginController instance
		{
			get;
			private set;
		}
		
		private ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native loading::native loading::native loading screen","native member::native loading", "native member::native loading::native loading::native loading screen");
		private CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent( "@mobileLoading:loadingScreen" );
		
		private void Awake()
		{
			instance = this;
			
			// Both events are logged each time this controller wakes, that is, each time the scene
			// is entered.
			AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
			AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);
		}
		
		/// <summary>
		/// The destination is read before the action stack and persistent scenes are cleared, and
		/// then it is loaded. The command's success flag is not checked.
		/// </summary>
		public void HandleSC(UpdateAfterLoginWasFinishedSC command)
		{
			var currLoc = UserDataManager.instance.GetUserGoToLocation();
			SceneLoader.instance.ClearActionStack();
			PersistentScenesContainer.instance.CleanPersistentContainer();
			Transmitter.instance.Send(new LoadSceneSC( currLoc));
		}
	}
}
