/*
 * Starts up the app. RequireComponent makes Unity add each listed service to this object when the
 * component is added. Awake keeps the object alive across scene loads, and Start loads the local
 * config and then asks for the splash scene one frame later.
 */
using CYDAVIK.DalneTia.AppInit;
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Adjust.V1;
using CYDAVIK.DalneTia.Debugger.V1;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Memory.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Mobile.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using CYDAVIK.UI.V1;
using System.Collections;
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.DalneTia.IAP;
using CYDAVIK.DalneTia.Killswitch;
using CYDAVIK.WebServices.V1.Network;
using CYDAVIK.Fonts.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UnityAudio.V1;
using com.adjust.sdk;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.ConnectivityManager;
using ELA.Analytics;

//This script cotains all the required Monobehaviors for the game. 
//Make sure no gameobject is destroyed when this componenet is destroyed.
[RequireComponent(typeof(Adjust))]
[RequireComponent(typeof(AdjustController))]
[RequireComponent(typeof(AnalyticsReceiver))]
[RequireComponent(typeof(AppsFlyerController))]
[RequireComponent(typeof(BundleStorage))]
[RequireComponent(typeof(BundleManager))]
[RequireComponent(typeof(ComponentUpdater))]
[RequireComponent(typeof(ConnectivityManager))]
[RequireComponent(typeof(CanvasScaleDirection))]
[RequireComponent(typeof(DynamicAssetLoader))]
[RequireComponent(typeof(ELAAnalyticsTranslator))]
[RequireComponent(typeof(ELAAppSessionManager))]
[RequireComponent(typeof(ELAMWSDataCache))]
[RequireComponent(typeof(ELASceneLoader))]
[RequireComponent(typeof(ELASceneChecker))]
[RequireComponent(typeof(ELAWebServicesWrapper))]
[RequireComponent(typeof(ELAUnityWebviewController))]
[RequireComponent(typeof(FacebookManager))]
[RequireComponent(typeof(IAPManager))]
[RequireComponent(typeof(KillSwitch))]
[RequireComponent(typeof(LoadingIndicatorHandler))]
[RequireComponent(typeof(MemoryManager))]
[RequireComponent(typeof(LowMemoryWarningHandler))]
[RequireComponent(typeof(NetworkWrapper))]
[RequireComponent(typeof(OrientationManager))]
[RequireComponent(typeof(RuntimeFontRestorer))]
[RequireComponent(typeof(SceneMapper))]
[RequireComponent(typeof(ScreenConsole))]
[RequireComponent(typeof(Sound2dChannelController))]
[RequireComponent(typeof(Transmitter))]
[RequireComponent(typeof(SRDebuggerWrapper))]
[RequireComponent(typeof(TouchscreenKeyboardControl))]
[RequireComponent(typeof(LoginPopupSystem))]
[RequireComponent(typeof(UserDataManager))]
[RequireComponent(typeof(UnityAudioPlayerController))]
[RequireComponent(typeof(UserTimeLimitController))]
[RequireComponent(typeof(WebServicesController))]

public class RequiredComponents : MonoBehaviour {

	/// <summary>
	/// DontDestroyOnLoad applies to the whole GameObject, so every required component survives
	/// scene changes together.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
  		UtilsIOS.IgnoreMuteSwitch();
	}
	
	void Start()
	{
		// The local config is loaded synchronously, before the splash scene load is even
		// scheduled.
		AppData.LoadLocalConfigFile();
		StartCoroutine(GotoSplashScreen());
	}

	public IEnumerator GotoSplashScreen()
	{
		// Waiting one frame means Start has run on the other components before the scene load
		// message is sent.
		yield return null;
		Transmitter.instance.Send (new LoadSceneSC("InitBeforeLoginSplashPage"));
	}
}
