/*
 * Creates, tracks and closes popup windows for the whole app, driven by Synapse commands that
 * arrive through its ISynapseListener handlers. A ShowMessageSC waits for any scene load to end,
 * instantiates the prefab chosen by style name, reuses or attaches a Window component, and starts
 * it. The Window reports back through finishedLoadingCallback and through its Awake and OnDestroy
 * hooks, which add it to and remove it from m_openedWindows. That list is the shared state behind
 * the duplicate check, the back button (sent to the most recently added window) and the hide-all
 * command. This Awake must run before any Window wakes, because windows reach the manager through
 * the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// When a Window registers itself on WindowsManager when it is awaken.
    /// </summary>
    public class WindowRegisteredOpenSC : SynapseCommand
    {
        /// <summary>
        /// The window that was just added to the open list; RegisterOpenWindow sends this once per
        /// window because its Contains check filters out repeats.
        /// </summary>
        public readonly Window window;

        public WindowRegisteredOpenSC(Window window)
        {
            this.window = window;
        }
    }
}

public class WindowsManager : MonoBehaviour, ISynapseListener<LoadSceneSC>, ISynapseListener<NativeBackButtonPressedSC>,
ISynapseListener<ShowMessageSC>, ISynapseListener<HideAllMessageWindowsSC>, ISynapseListener<HideMessageSC>
{
    public delegate void NativeBackDelegate();
    /// <summary>
    /// Run when the Android Escape key is pressed; when it is null, Update sends
    /// NativeBackButtonPressedSC directly. A LoadSceneSC resets it to NativeBackButtonPressed, so a
    /// custom handler lasts only until the next scene load.
    /// </summary>
    public NativeBackDelegate m_native_back_delegate;

    public GameObject m_defaultMessageWindowsInBuild;
    /// <summary>
    /// InitDictionary keys these prefabs by their GameObject name, so a ShowMessageSC windowStyle
    /// must equal one of those names to select a prefab.
    /// </summary>
    public List<GameObject> m_windowsPrefabInBuild;

    public List<string> m_windowsPrefabNamesForBunldesPreloaded;
    public List<string> m_windowsPrefabNamesForBunldesByRequest;
    public List<GameObject> m_windowsPrefabFromBunldesPreloaded;

    /// <summary>
    /// Style name to prefab lookup, filled once in Awake; it also holds the default prefab under an
    /// empty-string key.
    /// </summary>
    private Dictionary<string, GameObject> m_windowsPrefabMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// Windows in registration order; the last entry is the one that receives the back button.
    /// </summary>
    protected List<Window> m_openedWindows = new List<Window>();

    public GameObject m_target = null;

    //Flag that has to be turned on when a Popup is being loaded asynchronnously.
    private bool m_popupIsLoading = false;

    //Return the corresponding prefab name based on the windowStyle value.
    public static string WindowStyleToPrefabName(WindowStyle windowStyle)
    {
        // The enum converts by name, e.g. WindowStyle.DEFAULT gives "WindowStyle_DEFAULT".
        return "WindowStyle_" + windowStyle;
    }

    public static WindowsManager instance { get; private set; }

    /// <summary>
    /// Compares exact runtime types, so an open subclass of windowType does not count as a match.
    /// </summary>
    public bool ContainsOpenWindow(Type windowType)
    {
        foreach (var wnd in m_openedWindows)
        {
            if (wnd.GetType() == windowType)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsThereAnyPopupOpen => m_openedWindows.Count > 0;

    /// <summary>
    /// True from the moment a ShowMessageSC starts building its window until that window calls back
    /// through finishedLoadingCallback.
    /// </summary>
    public bool popupIsLoading => m_popupIsLoading;

    void Awake()
    {
        //Change Settings for all App.
        if (m_target == null)
        {
            // Full screen is forced only when no target was set in the Inspector; the sleep
            // timeout below applies in every case.
            m_target = gameObject; //Put popups inside Windows Manager by default.
            Screen.fullScreen = true;
        }

        Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

        // Windows find the manager through this static; DontDestroyOnLoad keeps the manager, and
        // popups parented under it by default, alive across scene changes.
        instance = this;
        DontDestroyOnLoad(gameObject);
        InitDictionary();
    }

    /// <summary>
    /// Called from Window.Awake and again from OnFinishedLoadingWindow; the Contains check keeps a
    /// single entry per window, but PopupInstantiatedSC is sent on every call.
    /// </summary>
    public void RegisterOpenWindow(Window window)
    {
        if (!m_openedWindows.Contains(window))
        {
            m_openedWindows.Add(window);
            Transmitter.instance.Send(new WindowRegisteredOpenSC(window));
        }

        Transmitter.instance.Send(new PopupInstantiatedSC());
    }

    public void HandleSC(LoadSceneSC command)
    {
        // A scene load restores the default back-button handler.
        NativeBackButtonDefault();
    }

    public void HandleSC(NativeBackButtonPressedSC command)
    {
        if (m_openedWindows.Count > 0)
        {
            // The latest registered window handles the press, e.g. with [A, B] open, B gets it;
            // its default reaction is CloseWindow, which respects blockClose.
            var w = m_openedWindows[m_openedWindows.Count - 1];
            w.HandleNativeBackButtonPressed();
        }
    }

    public void HandleSC(HideAllMessageWindowsSC com)
    {
        Debug.Log("WindowsManager: HandleSC-HideAllMessageWindowsSC.");
        Window exceptThisWindow = null;

        // The excepted window and every Window beneath it in the hierarchy are spared, so windows
        // nested inside it are not closed.
        List<Window> windowsToExclud = new List<Window>();

        if (com.exceptThisWindow != null)
        {
            windowsToExclud.AddRange(com.exceptThisWindow.transform.GetComponentsInChildren<Window>());
        }

        foreach (var wnd in m_openedWindows)
        {
            if (wnd != com.exceptThisWindow && !windowsToExclud.Contains(wnd))
            {
                // Unity defers Destroy to the end of the frame, so the list does not change while
                // this loop runs; the later OnDestroy calls find their window gone from the
                // cleared list and return early.
                wnd.CloseWindowImediately();
            }
            else
            {
                // Set whenever a spared window is met, whether that is the excepted window itself
                // or one of its children.
                exceptThisWindow = com.exceptThisWindow;
            }
        }

        // && binds tighter than ||: notify and clear when something was open and nothing was
        // spared, or when more than one was open and something was spared. E.g. with three open
        // and one spared, two close, the list is cleared and only the excepted window is put back;
        // with one open and spared, nothing is sent.
        if (m_openedWindows.Count > 0 && exceptThisWindow == null || m_openedWindows.Count > 1 && exceptThisWindow != null)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            m_openedWindows.Clear();

            if (exceptThisWindow != null)
            {
                m_openedWindows.Add(exceptThisWindow);
            }
        }

        OnHideAllMessageWindowsReceived(com);
    }

    public void HandleSC(HideMessageSC com)
    {
        if (com == null || com.hideThisWindow == null)
        {
            Debug.LogError("Cannot hide a non-existent  window");
            return;
        }

        // Bypasses blockClose; the window leaves the open list through its own OnDestroy.
        com.hideThisWindow.CloseWindowImediately();
    }

    public void HandleSC(ShowMessageSC com)
    {
        // The id is title@message@style, the same string later stored on the window, so an
        // identical request is dropped while the first window is still in m_openedWindows.
        var wndUniqueId = Window.GenerateUniqueId(com.title, com.message, com.windowStyle);
        if (IsUniqueWindowAlreadyOpen(wndUniqueId))
        {
            Debug.LogWarning("You can not show duplicated windows. Tried to open window with id: " + wndUniqueId);
            return;
        }
        StartCoroutine(WaitForSceneToFinishLoadingAndShowMessage(com));
    }

    IEnumerator WaitForSceneToFinishLoadingAndShowMessage(ShowMessageSC com)
    {
        Debug.LogWarning("WindowsManager: Pausing ShowMessageSC until SceneLoader.instance.IsLoadingProcessActive has finished.");
        // Polls once per frame until SceneLoader reports that no load is active.
        while (SceneLoader.instance.IsLoadingProcessActive)
        {
            yield return null;
        }
        m_popupIsLoading = true;
        Debug.LogWarning("WindowsManager | Loading is true for window: " + Window.GenerateUniqueId(com.title, com.message, com.windowStyle));
        var wndObj = CreateObjectForMessage(com.windowStyle);
        // CreateObjectForMessage first parented the object under the manager; here it moves under
        // m_target and keeps its local values.
        wndObj.transform.SetParent(m_target.transform, false);
        wndObj.transform.localPosition = Vector3.zero; //Added manually because SetParent with param "false" seems to have no effect when setting the position of the transform to the origin of the parent.

        Window wnd = wndObj.GetComponent<Window>();

        // A prefab without a Window gets one: the command's controllerType if given (it must
        // derive from Window), and only that branch receives com.arguments; otherwise a plain
        // Window. On an active object AddComponent runs the new component's Awake, which registers
        // it here.
        if (wnd == null)
        {
            if (com.controllerType != null)
            {
                wnd = wndObj.AddComponent(com.controllerType) as Window;
                if (com.arguments != null)
                {
                    wnd.HandleArguments(com.arguments);
                }
            }
            else
            {
                wnd = wndObj.AddComponent<Window>();
            }
        }

        // This must be set before InitAndShowWidow, because a window with no additional JSON
        // invokes it synchronously inside that call.
        wnd.finishedLoadingCallback = OnFinishedLoadingWindow;
        wnd.InitAndShowWidow(com.title, com.message, com.windowStyle, com.callbackAction, com.lables, com.images, com.blockClose);
        wnd.uniqueId = Window.GenerateUniqueId(com.title, com.message, com.windowStyle);

        OnShowMessageReceived(com, wndObj);
    }

    /// <summary>
    /// Window calls this whether or not its extra content loaded, so the loading flag is always
    /// cleared before registration.
    /// </summary>
    private void OnFinishedLoadingWindow(Window window)
    {
        m_popupIsLoading = false;
        Debug.LogWarning("WindowsManager | Loading is false for window: " + window.uniqueId);
        RegisterOpenWindow(window);
    }

    protected virtual void OnShowMessageReceived(ShowMessageSC command, GameObject wndObj)
    {

    }

    protected virtual void OnHideAllMessageWindowsReceived(HideAllMessageWindowsSC command)
    {

    }

    protected virtual void OnAllWindowsClose()
    {

    }

    public void OnWindowsClosed(Window wnd)
    {
        // Ignores windows already dropped, e.g. after the hide-all handler cleared the list, so
        // AllPopupsDestroyedSC is not sent again for them.
        if (!m_openedWindows.Contains(wnd))
            return;

        m_openedWindows.Remove(wnd);

        // Only the removal that empties the list triggers the notice and the OnAllWindowsClose
        // hook.
        if (m_openedWindows.Count == 0)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            OnAllWindowsClose();
        }
    }

    public bool IsUniqueWindowAlreadyOpen(string uid)
    {
        if (uid == null)
        {
            Debug.LogError("wnd uid cannot be null");
            return false;
        }

        foreach (var wnd in m_openedWindows)
        {
            if (uid == wnd.uniqueId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A null style uses the default prefab directly; any other string goes through the name map,
    /// which falls back to the default.
    /// </summary>
    private GameObject CreateObjectForMessage(string windowsStyle = null)
    {
        GameObject go = m_defaultMessageWindowsInBuild;

        if (windowsStyle != null)
        {
            go = GetPrefabForWindowsByStyle(windowsStyle);
        }

        var obj = Instantiate(go);
        // UI objects are parented with worldPositionStays false, so the RectTransform keeps its
        // prefab layout; other objects use plain parent assignment, which keeps their world
        // position.
        if (obj.GetComponent<RectTransform>() != null)
        {
            obj.GetComponent<RectTransform>().SetParent(transform, false);
        }
        else
        {
            obj.transform.parent = transform;
        }

        return obj;
    }


    private GameObject GetPrefabForWindowsByStyle(string windowsStyle)
    {
        if (m_windowsPrefabMap.ContainsKey(windowsStyle))
        {
            return m_windowsPrefabMap[windowsStyle];
        }

        Debug.LogError("No this style for windows = " + windowsStyle + " So return default windows");
        return m_defaultMessageWindowsInBuild;
    }

    /// <summary>
    /// Runs once from Awake; null prefabs and repeated names are skipped with the same warning, so
    /// when two prefabs share a name only the first is used.
    /// </summary>
    private void InitDictionary()
    {
        m_windowsPrefabMap.Add(string.Empty, m_defaultMessageWindowsInBuild);
        foreach (var go in m_windowsPrefabInBuild)
        {
            if (go != null && !m_windowsPrefabMap.ContainsKey(go.name))
                m_windowsPrefabMap.Add(go.name, go);
            else
                Debug.LogWarning("Null object in windows prefab map in windows manager.");
        }
    }

    protected virtual void Update()
    {
        // The Android back key arrives as Escape; on other platforms this branch is never entered.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_native_back_delegate != null)
            {
                m_native_back_delegate();
            }
            else
            {
                NativeBackButtonPressed();
            }
        }
    }

    protected virtual void NativeBackButtonPressed()
    {
        Transmitter.instance.Send(new NativeBackButtonPressedSC());
    }

    public virtual void NativeBackButtonDefault()
    {
        m_native_back_delegate = NativeBackButtonPressed;
    }
}
