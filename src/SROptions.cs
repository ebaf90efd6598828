/*
 * Exposes debug-panel settings and actions as public members of one shared instance, and the
 * attributes on each member give its group, label and position in the panel. Getters read live
 * values from AppData, Application and UserDataManager, and setters write straight back to AppData
 * or to fields of this object. Most actions build a command object and hand it to
 * Transmitter.instance.Send, and others call WindowsManager, ActivityCidStarter or the webview's
 * app-call parser directly. Server and proxy changes both send a logout before the new endpoint
 * takes effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.AppSession.V1;
using SRDebugger.Internal;
using SRF.Service;
using SRDebugger.Services;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Video.V1;
using BestHTTP;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.ConnectivityManager;
using SRDebugger;
using UnityEngine.Analytics;

#pragma warning disable 1591

public class SROptions
{
    /// <summary>
    /// Marks a numeric property with a lower and an upper bound, stored as doubles in the order
    /// they are passed, (min, max).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Marks a numeric property with the step size used when it is changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Carries an ordering number for a panel member. Several members here share a value, such as
    /// the three ticket grants at 8, so this class doesn't fix their order relative to each other.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Listeners subscribe here and are told which property changed whenever OnPropertyChanged is
    /// called.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Created once, when the class is first used, and handed out by Current, so every reader sees
    /// the same field values, such as bookID and cidValue.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Book id that GoToBook sends. It can be edited through BookID, and "21645" is used until it
    /// is changed.
    /// </summary>
    public string bookID = "21645";

    /// <summary>
    /// Logs the connectivity manager's ToString output. It returns early when there is no instance,
    /// so the panel action only writes a message in that case.
    /// </summary>
    [SROptions.Sort(301)]
    [Category("Connectivity Manager")]
    public void LogDetails()
    {
        if (ConnectivityManager.Instance == null)
        {
            Debug.Log("Connectivitymanager instance is null");
            return;
        }

        Debug.Log(ConnectivityManager.Instance.ToString());
    }

    /// <summary>
    /// Shows "Null" when there is no instance, "Bad" when HasConnection is false, and "OK" otherwise.
    /// </summary>
    [Category("Connectivity Manager")]
    [SROptions.Sort(302)]
    public string PingStatus
    {
        get
        {
            if (ConnectivityManager.Instance == null)
                return "Null";
            return ConnectivityManager.Instance.HasConnection == false ? "Bad" : "OK";
        }
    }

    public static SROptions Current
    {
        get { return _current; }
    }

    /// <summary>
    /// The null test means a change with no subscribers does nothing.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            this.PropertyChanged(this, propertyName);
        }
    }

    /// <summary>
    /// Reads and writes AppData.ServerURI directly, so an edit changes the value in memory at once.
    /// Saving it and telling the app needs SetServer.
    /// </summary>
    [DisplayName("API Server")]
    [SROptions.Sort(12)]
    [Category("Server")]
    public string APIServer
    {
        get { return AppData.ServerURI; }
        set { AppData.ServerURI = value; }
    }

    [DisplayName("Set Server")]
    [SROptions.Sort(11)]
    [Category("Server")]
    public void SetServer()
    {
        // The steps run in order: the URI is saved under the PlayerPrefs key "APIServer", a
        // LogoutSC is sent, and then ChangeServerSC carries the same URI.
        PlayerPrefs.SetString("APIServer", APIServer);
        this.Logout();
        Debug.Log("Set Server to: " + APIServer);
        Transmitter.instance.Send(new ChangeServerSC(APIServer));
    }

    [DisplayName("Host")]
    [SROptions.Sort(30)]
    [Category("Proxy")]
    public string ProxyHost
    {
        get { return AppData.ProxyHost; }
        set { AppData.ProxyHost = value; }
    }

    [DisplayName("Port")]
    [SROptions.Sort(30)]
    [Category("Proxy")]
    public int ProxyPort
    {
        get { return AppData.ProxyPort; }
        set { AppData.ProxyPort = value; }
    }

    [DisplayName("Set Proxy")]
    [Category("Proxy")]
    [SROptions.Sort(30)]
    public void SetProxy()
    {
        if (Debug.isDebugBuild)
        {
            this.Logout();
            string myProxy = "http://" + ProxyHost + ":" + ProxyPort;
            HTTPProxy newPrx = new HTTPProxy(new Uri(myProxy));
            HTTPManager.Proxy = newPrx;
        }
    }

    [DisplayName("Unity Version")]
    [Category("Information")]
    [SROptions.Sort(1)]
    public string UnityVersion
    {
        get { return Application.unityVersion; }
    }

    [DisplayName("App Version")]
    [Category("Information")]
    [SROptions.Sort(2)]
    public string AppVersion
    {
        get { return Application.version; }
    }

    [DisplayName("API Version")]
    [Category("Information")]
    [SROptions.Sort(3)]
    public string ApiVersion
    {
        get { return AppData.ApiVersion.ToString(); }
    }

    [DisplayName("Market")]
    [Category("Information")]
    [SROptions.Sort(4)]
    public string Market
    {
        get { return AppData.Market.ToString(); }
    }

    [DisplayName("Build Version")]
    [Category("Information")]
    [SROptions.Sort(5)]
    public string BuildVersion
    {
        get { return Application.version; }
    }

    [DisplayName("Current User")]
    [Category("User Data")]
    [SROptions.Sort(2)]
    public string CurrentUser
    {
        get
        {
            // Both the manager and its current user must exist before the name is read. Otherwise
            // the literal text "Null" is returned.
            if (UserDataManager.instance != null && UserDataManager.instance.GetCurrentUser() != null)
                return UserDataManager.instance.GetUserName();
            return "Null";
        }
    }

    [DisplayName("Master Account ID")]
    [Category("User Data")]
    [SROptions.Sort(3)]
    public string MasterAccountID
    {
        get
        {
            // The bare test on the instance is false when there is no manager, and the getter then
            // returns the text "Null", as the other User Data getters do.
            if (UserDataManager.instance)
                return UserDataManager.instance.GetAccountMasterID();
            return "Null";
        }
    }

    [DisplayName("User Homepage")]
    [Category("User Data")]
    [SROptions.Sort(4)]
    public string UserHomepage
    {
        get
        {
            if (UserDataManager.instance)
                return UserDataManager.instance.GetUserGoToLocation();
            return "Null";
        }
    }

    [DisplayName("User Account Type")]
    [Category("User Data")]
    [SROptions.Sort(5)]
    public string UserAccountType
    {
        get
        {
            if (UserDataManager.instance)
                return UserDataManager.instance.GetUserAccountType().ToString();
            return "Null";
        }
    }

    [DisplayName("User Gender")]
    [Category("User Data")]
    [SROptions.Sort(6)]
    public string UserGender
    {
        get
        {
            if (UserDataManager.instance)
                return UserDataManager.instance.GetUserGender().ToString();
            return "Null";
        }
    }

    [DisplayName("Has Assessment Access")]
    [Category("User Data")]
    [SROptions.Sort(7)]
    public string HasAsessmentAccess
    {
        get
        {
            if (UserDataManager.instance)
                return UserDataManager.instance.HasAsessementAccess().ToString();
            return "Null";
        }
    }

    [DisplayName("Grant 50 Tickets")]
    [Category("User Data")]
    [SROptions.Sort(8)]
    public void Grant50Tickets()
    {
        // Adds a fixed 50 through AddPoints. The 100 and 500 grants below work the same way with
        // their own amounts.
        UserDataManager.instance.AddPoints(50);
    }

    [DisplayName("Grant 100 Tickets")]
    [Category("User Data")]
    [SROptions.Sort(8)]
    public void Grant100Tickets()
    {
        UserDataManager.instance.AddPoints(100);
    }

    [DisplayName("Grant 500 Tickets")]
    [Category("User Data")]
    [SROptions.Sort(8)]
    public void Grant500Tickets()
    {
        UserDataManager.instance.AddPoints(500);
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void getRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall(
            "uniwebview://{\"action\":\"checkForRecord\",\"cid\":10,\"type\":\"card\"}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void StartRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall(
            "uniwebview://{\"action\":\"startRecording\",\"cid\":10,\"uri\":\"/userart2430221774_card_10.mp3\",\"type\":\"card\",\"sectionName\":\"html5 member::activities::ell practice\"}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void StopRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"stopRecording\",\"cid\":10}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void playRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"playRecord\",\"cid\":10}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void MakeAppsFlyerRegCall()
    {
        // Sends a tracking call whose eventName is a registration event, through the same parser
        // path as the recording tests.
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall(
            "uniwebview://{\"action\":\"trackAppsFlyerEventWithParameters\",\"eventName\":\"af_complete_registration\"}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void MakeAppsFlyerPurchaseCall()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall(
            "uniwebview://{\"action\":\"trackAppsFlyerEventWithParameters\",\"eventName\":\"af_purchase\"}");
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void LoadOfflinePopupTest()
    {
        // Sends a ShowMessageSC naming the popup resource together with the popup's C# type.
        Transmitter.instance.Send(new ShowMessageSC("Popup_OfflineWarning", typeof(OfflineWarningPopup)));
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void LoadOnlinePopupTest()
    {
        Transmitter.instance.Send(new ShowMessageSC("Popup_OnlineWarning", typeof(OnlineWarningPopup)));
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void LoadReadToMeTest()
    {
        // Loads the test scene with a fixed argument wrapped in a SerializableObject.
        Transmitter.instance.Send(new LoadSceneSC("TestReadToMe", new SerializableObject(3647)));
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void LoadActivityTest()
    {
        // Loads the scene with no data and false as the third argument, the same form GoToBook
        // uses.
        Transmitter.instance.Send(new LoadSceneSC("Start_activity_test", null, false));
    }

    [Category("Test")]
    [SROptions.Sort(20)]
    public void LoadUnityCallTest()
    {
        // Opens a webview scene at the given site path.
        Transmitter.instance.Send(new LoadWebviewSceneSC("/html5/unitycalltest"));
    }

    [DisplayName("Logout")]
    [Category("Utilities")]
    [SROptions.Sort(101)]
    public void Logout()
    {
        Debug.Log("Logout");
        // SetServer and SetProxy also call this, so the logout is sent by either of them as well.
        Transmitter.instance.Send(new LogoutSC());
    }

    [DisplayName("Clear Cookies")]
    [Category("Utilities")]
    [SROptions.Sort(101)]
    public void ClearWebviewCookies()
    {
        Debug.Log("Clear Webview Cookies");
        // When no session handler exists, a temporary GameObject hosts one just for this call.
        // AddComponent attaches the handler, and GetComponent fetches that same handler. Destroy
        // is deferred by Unity until the end of the frame, so the call above finishes first.
        if (UnityWebviewSessionHandler.instance != null)
        {
            UnityWebviewSessionHandler.instance.DebugClearCookies();
        }
        else
        {
            GameObject go = new GameObject();
            go.AddComponent<UnityWebviewSessionHandler>();

            go.GetComponent<UnityWebviewSessionHandler>().DebugClearCookies();

            MonoBehaviour.Destroy(go);
        }
    }

    [DisplayName("Clear Webview Cache")]
    [Category("Utilities")]
    [SROptions.Sort(101)]
    public void ClearWebviewCache()
    {
        Debug.Log("Clear Webview Cache");
        if (UnityWebviewSessionHandler.instance != null)
        {
            // Follows the same pattern as ClearWebviewCookies: it uses the existing handler, or
            // else a temporary object that is destroyed afterwards.
            UnityWebviewSessionHandler.instance.DebugClearCache();
        }
        else
        {
            GameObject go = new GameObject();
            go.AddComponent<UnityWebviewSessionHandler>();

            go.GetComponent<UnityWebviewSessionHandler>().DebugClearCache();

            MonoBehaviour.Destroy(go);
        }
    }

    [DisplayName("Clear Player Prefs")]
    [Category("Utilities")]
    [SROptions.Sort(100)]
    public void ClearPlayerPrefs()
    {
        Debug.Log("Clear Player Prefs");
        // Deletes every saved key, including the "APIServer" value written by SetServer.
        PlayerPrefs.DeleteAll();
    }

    [DisplayName("Show Rate-App popup")]
    [Category("Popup-test")]
    [SROptions.Sort(100)]
    public void ShowRateApp()
    {
        WindowsManager.instance.OpenRateApp();
    }

    [DisplayName("Library Popup")]
    [Category("Popup-test")]
    [SROptions.Sort(100)]
    public void ShowLibraryPopup()
    {
        WindowsManager.instance.OpenLibraryLogin();
    }

    [DisplayName("Show Age-Gate popup")]
    [Category("Popup-test")]
    [SROptions.Sort(100)]
    public void ShowAgeGate()
    {
        // The callback passed here only writes a log line, so closing the popup has no other
        // effect.
        WindowsManager.instance.OpenAgeGate(() =>
        {
            Debug.Log("ShowAgeGate w/ test argument!");
        });
    }

    [DisplayName("Release Memory")]
    [Category("Memory")]
    [SROptions.Sort(100)]
    public void ReleaseMemory()
    {
        Debug.LogWarning("--Release memory  sc true true true");
        // Sends a ReleaseMemorySC with all three flags set to true.
        Transmitter.instance.Send(new ReleaseMemorySC(true, true, true));
    }

    [DisplayName("Show Feedback Popup")]
    [Category("Popup-test")]
    [SROptions.Sort(100)]
    public void ShowFeedbackPopup()
    {
        WindowsManager.instance.OpenFeedback();
    }

    /// <summary>
    /// Shared input for the three Activity-Test actions. It stays null until a value is typed, and
    /// it is passed on unchanged.
    /// </summary>
    [DisplayName("Activity CID")]
    [Category("Activity-Test")]
    [SROptions.Sort(11)]
    public string cidValue { get; set; }

    [DisplayName("Start Activity")]
    [Category("Activity-Test")]
    [SROptions.Sort(10)]
    public void TestActivityByCID()
    {
        ActivityCidStarter.instance.StartActivityByCID(cidValue);
    }

    [DisplayName("Start Read To Me")]
    [Category("Activity-Test")]
    [SROptions.Sort(10)]
    public void TestReadToMeByCID()
    {
        ActivityCidStarter.instance.StartReadToMeByCID(cidValue);
    }

    [DisplayName("Start Music Video")]
    [Category("Activity-Test")]
    [SROptions.Sort(10)]
    public void TestMusicVideoCID()
    {
        ActivityCidStarter.instance.StartMovieTheaterVideoByCID(cidValue);
    }

    [DisplayName("BookID")]
    [Category("Book")]
    [SROptions.Sort(12)]
    public string BookID
    {
        get { return bookID; }
        set { bookID = value; }
    }

    [DisplayName("GoToBook")]
    [Category("Book")]
    [SROptions.Sort(11)]
    public void GoToBook()
    {
        // Closes the debug panel first, then asks for the book scene with a new dictionary holding
        // only the "cid" key. With the default, the data is {"cid": "21645"}.
        SRServiceManager.GetService<IDebugService>().DestroyDebugPanel();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("cid", bookID);
        LoadSceneSC _loadScene = new LoadSceneSC("BookPlayerMain", data, false);
        Transmitter.instance.Send(_loadScene);
    }

    [Category("VideoPlayer")]
    [SROptions.Sort(401)]
    public void FinishVideo()
    {
        // FindObjectOfType returns the first active VideoPlayer found, or null when there is none.
        VideoPlayer vp = UnityEngine.Object.FindObjectOfType<VideoPlayer>();
        if (vp == null)
        {
            Debug.LogError("can't find video player");
            return;
        }

        // Uses reflection to call the player's non-public instance method OnVideoHasEnded with no
        // arguments, so the end-of-video handling runs as if playback had finished.
        var method = vp.GetType().GetMethod("OnVideoHasEnded", BindingFlags.NonPublic | BindingFlags.Instance);
        method.Invoke(vp, null);
    }
}
