/*
 * Picks and loads the login UI prefab. Start hides the shell panel when a Shell exists, then
 * chooses one of four prefabs by market and device type and requests it. The callback logs errors
 * and stops on failure; otherwise it sets the additional content name and builds the LoginPage
 * controller on the loaded object.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace

public class LoginPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME_PHONE = "Pages/LoginUI_Phone";
    public static readonly string PREFAB_NAME_TABLET = "Pages/LoginUI_Tablet";
    public static readonly string PREFAB_NAME_PHONE_INTL = "Pages/LoginUI_Phone_INTL";
    public static readonly string PREFAB_NAME_TABLET_INTL = "Pages/LoginUI_Tablet_INTL";
    public const string ADDITIONAL_ASSETS = "LoginAdditionalContent";
    
    private void Start()
    {
        // Shell.instance is checked, so the panel command is sent only when a shell exists.
        if(Shell.instance != null)
    		Transmitter.instance.Send(new ChangeShellPanelSC(false));

        string gui;
        // USA gets the plain prefabs and every other market gets the INTL ones. Any device type
        // other than PHONE uses the tablet layout, so a USA phone loads Pages/LoginUI_Phone.
        if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
            gui = QualityManager.GetDeviceType() != HandheldType.PHONE ? PREFAB_NAME_TABLET : PREFAB_NAME_PHONE;
        else
            gui = QualityManager.GetDeviceType() != HandheldType.PHONE ? PREFAB_NAME_TABLET_INTL : PREFAB_NAME_PHONE_INTL;

        BundleStorage.instance.GetInstantiatedGameObject(gui, OnGetInstantiatedGameObject);
    }
    
    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        if (!isSuccess || obj == null) 
        {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
            Debug.LogError("So temp Gui will be added");

            return;
        }

        // Set before the controller is built, as the other loaders do.
        this.m_additionalContentJson = ADDITIONAL_ASSETS;         
        InitControllerOfType<LoginPage>(obj);
    }
}
