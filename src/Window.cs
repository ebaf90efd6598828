/*
 * Base component for popup windows: it fills named children with text and images, wires every
 * button, toggle and input field to a name-based callback, and adds a full-screen blocker behind
 * the panel. It registers with WindowsManager.instance in Awake and unregisters in OnDestroy, so
 * the manager's open list follows the object's lifetime. InitAndShowWidow runs InitWindow and then
 * ExtractAdditionalAssets, which can load a JSON TextAsset into m_popUpContent and ends by
 * invoking finishedLoadingCallback once the load reports back. Subclasses override the OnWindow
 * hooks, HandleArguments and the close methods; the default button and blocker handlers close the
 * window unless blockClose was set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using CYDAVIK.Assets.V2;
using Newtonsoft.Json;
using TMPro;
using CYDAVIK.Core.V1.UI;

public class Window : MonoBehaviour
{
    public const string DEFAULT_AREA_OUTSIDE_PAYWALL = "native non-member::native login";
    protected const string cancelButtonName = "CancelButton";
    protected const string CloseButtonName = "CloseButton";
    protected const string confirmButtonName = "ConfirmButton";

    /// <summary>
    /// WindowsManager sets this to title@message@style after init, and IsUniqueWindowAlreadyOpen
    /// compares against it.
    /// </summary>
    public string uniqueId = string.Empty;

    protected Action<string> externalCallBack; // allows to free class from dependency to the external classes

    public Action<Window> finishedLoadingCallback; // for the popup to know when the prefab and json have loaded

    protected string m_additionalContentJson;
    /// <summary>
    /// Filled only when the additional JSON loads with non-empty text.
    /// </summary>
    protected PopUpContent m_popUpContent;

    private Button m_blocker;
    /// <summary>
    /// When true, CloseWindow does nothing, while CloseWindowImediately still destroys the window.
    /// </summary>
    private bool m_blockClose;

    protected virtual void Awake()
    {
        // WindowsManager.instance must already exist; this runs on instantiation, before
        // InitWindow, so the window is listed even before it is filled.
        WindowsManager.instance.RegisterOpenWindow(this);
    }

    protected virtual void OnDestroy()
    {
        // Removes the window from the open list; when the list empties, the manager announces that
        // all popups are gone.
        WindowsManager.instance.OnWindowsClosed(this);
    }

    public static string GenerateUniqueId(string title, string message, string windowStyle)
    {
        // E.g. "Hi", "Saved", "DEFAULT" gives "Hi@Saved@DEFAULT"; null parts concatenate as empty,
        // so a null title gives "@Saved@DEFAULT".
        return title + "@" + message + "@" + windowStyle;
    }

    private void ReplaceImageInChild(Texture2D tex, string childName, string windowsStyle)
    {
        if (tex != null)
        {
            // Transform.Find looks only at direct children here, unlike ReplaceTextInChild, which
            // searches the whole hierarchy.
            var childForTextInWindow = transform.Find(childName);
            if (childForTextInWindow == null)
            {
                Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
                return;
            }

            var imageComponent = childForTextInWindow.GetComponent<Image>();
            if (imageComponent == null)
            {
                Debug.LogError("no text component found in child with name" + childName + " not found in style windowsStyle = " + windowsStyle);
                return;
            }

            // Uses the whole texture with a centered pivot; overrideSprite shows it without
            // replacing the Image's assigned sprite.
            imageComponent.overrideSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }


    private void ReplaceTextInChild(string title, string childName, string windowsStyle)
    {
        if (title != null)
        {
            Transform childForTextInWindow = null;
            List<Transform> allChilds = new List<Transform>();
            // Includes inactive objects and the window itself; the first name match in hierarchy
            // order wins.
            allChilds.AddRange(GetComponentsInChildren<Transform>(true));

            for (int j = 0; j < allChilds.Count; j++)
            {
                if (allChilds[j].name == childName)
                {
                    childForTextInWindow = allChilds[j];
                    break;
                }
            }

            allChilds.Clear();
            allChilds = null;

            if (childForTextInWindow == null)
            {
                Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
                return;
            }

            // Legacy Text is tried first, then TextMeshProUGUI.
            var textComponent = childForTextInWindow.GetComponent<Text>();
            if (textComponent == null)
            {
                var textMeshProComponent = childForTextInWindow.GetComponent<TextMeshProUGUI>();
                if (textMeshProComponent == null)
                {
                    Debug.LogError("no Text or TextMeshPro component found in child with name " + childName + " not found in style windowsStyle = " + windowsStyle, gameObject);
                    return;
                }
                else
                {
                    textMeshProComponent.text = title;
                }
            }
            else
            {
                textComponent.text = title;
            }
        }
    }

    protected virtual void InitWindow(string title,
        string message,
        string windowsStyle,
        Action<string> externalCallBack,
        List<string> lables,
        List<Texture2D> images,
        bool blockClose = false)
    {
        this.externalCallBack = externalCallBack;
        m_blockClose = blockClose;

        if (title != null)
        {
            ReplaceTextInChild(title, "title", windowsStyle);
        }

        if (message != null)
        {
            ReplaceTextInChild(message, "message", windowsStyle);
        }

        if (lables != null)
        {
            InitLabels(lables, windowsStyle);
        }

        if (images != null)
        {
            InitImages(images, windowsStyle);
        }

        // These lookups skip inactive objects, so only controls active at this point get
        // listeners.
        InitButtons();
        InitToggles();
        InitTextFields();
    }

    private void InitToggles()
    {
        var toggles = GetComponentsInChildren<Toggle>();

        foreach (var toggle in toggles)
        {
            var name = toggle.gameObject.name;
            // Each listener captures its own copy of the name and passes only the name to
            // externalCallBack; the new value goes only to OnWindowToggleChanged.
            toggle.onValueChanged.AddListener((changedValue) =>
            {
                ToggleChanged(name, changedValue);
            });
        }
    }

    private void InitTextFields()
    {
        var textFields = GetComponentsInChildren<TMP_InputField>();

        foreach (var tf in textFields)
        {
            var name = tf.gameObject.name;
            tf.onValueChanged.AddListener((changedValue) => InputTextChanged(name, changedValue));
        }
    }

    private void InitButtons()
    {
        var buttons = GetComponentsInChildren<Button>();

        foreach (var button in buttons)
        {
            var name = button.gameObject.name;
            // Buttons are wired before the blocker exists, so the blocker's Button gets
            // OnBlockerPressed instead of OnClick.
            button.onClick.AddListener(() => OnClick(name));
        }

        try
        {
            // A failure here is logged and swallowed, so InitWindow still goes on to wire toggles
            // and input fields.
            CreateBlockerForPopUp();
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Receives ShowMessageSC.arguments, but only when WindowsManager adds a controllerType
    /// component.
    /// </summary>
    public virtual void HandleArguments(List<object> arguments)
    {

    }

    /// <summary>
    /// This method creates a button that covers the whole screen and everything that happens behind the popup.
    /// This means that if a user press any part of the screen (except for the popup), will be considered as a press on the blocker.
    /// </summary>
    protected virtual void CreateBlockerForPopUp()
    {
        RectTransform rt = GetComponent<RectTransform>();

        RectTransform contentRT = GetComponentInChildren<RectTransform>();

        Transform content = null;
        string contentGOName = "Content";

        // Content is looked for as a direct child of the window's RectTransform, or else of the
        // first RectTransform found in its children, and finally through
        // Extensions.FindChildrenWithName on rt.
        if (rt != null)
            content = rt.Find(contentGOName);
        else if (contentRT != null)
        {
            content = contentRT.Find(contentGOName);
        }

        if (content == null)
            content = Extensions.FindChildrenWithName(rt, contentGOName, true).FirstOrDefault();

        // Create a GameObject for the blocker with a RectTransform
        GameObject go = new GameObject("Blocker");

        // If no Content was found, the blocker is parented to the scene root.
        go.transform.SetParent(content);
        RectTransform blockerRT = go.AddComponent<RectTransform>();

        // Add a Button component to handle clicks
        m_blocker = go.AddComponent<Button>();
        m_blocker.onClick.AddListener(() => OnBlockerPressed());
        m_blocker.transition = Selectable.Transition.None; // no color transition
        // The Image gives the button a raycast target; with no transition set, it is never tinted
        // on press.
        m_blocker.targetGraphic = go.AddComponent<Image>();

        if (content != null)
        {
            Transform ts = content.Find("UIPanel");
            if (ts)
            {
                var ui_panel_sibling_index = ts.transform.GetSiblingIndex();
                // Taking UIPanel's index pushes UIPanel one slot later, so the blocker draws
                // beneath it and catches clicks only outside the panel.
                go.transform.SetSiblingIndex(ui_panel_sibling_index);
            }
        }

        blockerRT.localPosition = Vector2.zero;
        blockerRT.localScale = Vector2.one;
        blockerRT.anchorMin = Vector2.zero;
        blockerRT.anchorMax = Vector2.one;
        blockerRT.pivot = new Vector2(0.5f, 0.5f);
        // Anchors of 0 to 1 with a zero sizeDelta stretch the blocker over the whole of its
        // parent.
        blockerRT.sizeDelta = Vector2.zero;
    }

    protected virtual void ExtractAdditionalAssets()
    {
        // With no JSON name, the callback fires synchronously, before InitAndShowWidow returns.
        if (string.IsNullOrEmpty(m_additionalContentJson))
        {
            Debug.Log("Additional content name is empty");

            if (finishedLoadingCallback != null)
                finishedLoadingCallback.Invoke(this);
            return;
        }

        // Loaded as a TextAsset from RESOURCES_ALWAYS_IN_BUILD; the result arrives in
        // OnAssetsTextLoaded.
        BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson,
                                                                                OnAssetsTextLoaded,
                                                                                AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
    }

    protected virtual void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
    {
        if (isSuccess)
        {
            if (assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
            {
                m_popUpContent = JsonConvert.DeserializeObject<PopUpContent>(assetLoaded.text);
                // ShowWindow runs only when the JSON text was non-empty.
                ShowWindow();
            }
            else
            {
                Debug.LogError("No additional content json found!");
            }
        }
        else
        {
            Debug.LogError("Error to load Additional text asset: " + request.assetName);
        }

        // Invoked on success and on failure alike, so WindowsManager's loading flag is cleared
        // either way.
        if (finishedLoadingCallback != null)
            finishedLoadingCallback.Invoke(this);
    }

    private void InitImages(List<Texture2D> images, string windowsStyle)
    {
        for (int i = 0; i < images.Count; i++)
        {
            Texture2D tex = images[i];
            if (tex != null)
            {
                // Image i goes to the child named image_i; null entries are skipped but keep their
                // index, e.g. [null, tex] fills only image_1.
                ReplaceImageInChild(tex, "image_" + i, windowsStyle);
            }
        }
    }

    private void InitLabels(List<string> lables, string windowsStyle)
    {
        for (int i = 0; i < lables.Count; i++)
        {
            var lable = lables[i];
            if (!string.IsNullOrEmpty(lable))
            {
                // Labels map to label_0, label_1 and so on; null or empty strings leave that
                // child's text as authored.
                ReplaceTextInChild(lable, "label_" + i, windowsStyle);
            }
        }
    }

    public void OnClick(string name)
    {
        if (externalCallBack != null)
        {
            // externalCallBack sees the button's GameObject name first, then the overridable hook
            // runs.
            externalCallBack.Invoke(name);
        }

        OnWindowButtonPressed(name);
    }

    private void ToggleChanged(string toggleName, bool changedValue)
    {
        if (externalCallBack != null)
        {
            externalCallBack.Invoke(toggleName);
        }

        OnWindowToggleChanged(toggleName, changedValue);
    }

    private void InputTextChanged(string inputTextname, string changedValue)
    {
        if (externalCallBack != null)
        {
            externalCallBack.Invoke(inputTextname);
        }

        OnWindowInputTextChanged(inputTextname, changedValue);
    }

    public virtual void CloseWindowImediately()
    {
        // Destroy ends in OnDestroy, which unregisters the window.
        Destroy(gameObject);
    }

    public virtual void CloseWindow()
    {
        // blockClose, set through InitWindow, keeps back-button, blocker and default button
        // presses from closing the window.
        if (m_blockClose)
        {
            return;
        }

        CloseWindowImediately();
    }

    public virtual void ShowWindow()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public virtual void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = false)
    {
        InitWindow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        // Init runs first so that texts and listeners are in place before any loaded content is
        // shown or the manager hears that loading finished.
        ExtractAdditionalAssets();
    }


    public virtual void OnWindowToggleChanged(string toggleName, bool toggleValue)
    {
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    public virtual void OnWindowInputTextChanged(string inputTextname, string inputTextChanged)
    {
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    public virtual void OnWindowButtonPressed(string buttonName)
    {
        // By default any button closes the window, subject to blockClose.
        CloseWindow();
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }

    public virtual void HandleNativeBackButtonPressed()
    {
        // WindowsManager calls this on the most recently registered window.
        CloseWindow();
    }

    public virtual void OnBlockerPressed()
    {
        CloseWindow();
        Debug.Log("Override this function if you want do derived class from windows or assing external callback");
    }
}
