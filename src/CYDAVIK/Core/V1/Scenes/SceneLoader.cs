/*
 * Routes scene-change commands to Unity scenes, preloaded persistent screens, webview pages or
 * popups. A LoadSceneSC arrives through HandleSC, and DoLoadScene refuses it while another load
 * runs. Otherwise it translates location aliases, lets SceneMapper classify and rewrite the
 * command, then asks for verification with CheckSceneSC. The SceneVerifiedSC reply continues in
 * FinishChangingScene, which records the back location, stores the link parameters and dispatches
 * by scene type. The scene type and unparsed name wait in fields between those two steps, so the
 * loading flag blocks any second request until TurnOffLoadingFlag runs after the load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Webview;
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Scenes
{

    public class SceneLoader : MonoBehaviour,
        ISynapseListener<LoadSceneSC>, ISynapseListener<SceneVerifiedSC>
    {
        /// <summary>
        /// Maps a requested name to its target scene or path, loaded in Awake from the same
        /// resource SceneMapper reads; used to resolve names for the back stack and for reset-scene
        /// checks.
        /// </summary>
        private Dictionary<string, string> m_scenesMap = new Dictionary<string, string>();

        public static readonly string CONTAINER_NAME = "SceneLoaderContainer";
        public static readonly string SCENES_FILENAME = "scenes";
        //This is also the name of the prefab
        private const string TRANSITION_OVERLAY_PREFAB_NAME = "LoadingScreenOverlayCanvas";
        private const string SCENE_KEY = "scene";
        private const string IS_BACK_EVENT_KEY = "isBackEvent";
        private const string SCENES_MAP_PATH = "Config/SceneMapping";

        private GameObject m_loadingScreen;

        //A list of all Unity scenes currently loaded
        private List<string> m_unityScenes;

        //The loading screen covering the screen (hiding) the middle of
        //the loading process.
        protected TransitionScreen m_transitionScreen;

        private Coroutine m_loadRoutine;

        private string m_lastSceneName;
        private string m_lastUnitySceneName;
        private string m_currentSceneName;
        private ActionStack m_actionStack;

        //A list of scenes that will reset the stack of other scenes for webview navigation.
        private List<string> m_stackResetScenes = new List<string>();

        /// <summary>
        /// Blocks overlapping loads: set when DoLoadScene accepts a command and cleared on
        /// rejection, failed verification, unknown scenes, load completion or disabling.
        /// </summary>
        private bool m_isLoadingProcessActive = false;

        /// <summary>
        /// Only ever set to true, when a requested scene matches the user's go-to location.
        /// </summary>
        private bool m_canGoBack = false;

        /// <summary>
        /// Classification returned by SceneMapper.Map, saved in DoLoadScene and read in
        /// FinishChangingScene after verification.
        /// </summary>
        private SceneType m_sceneType;
        /// <summary>
        /// Requested name after alias translation but before SceneMapper rewrites it; StackScene
        /// records this name rather than the resolved target.
        /// </summary>
        private string m_sceneNameUnparsed;

        public delegate void OnLoadEventDelegate();

        public bool isNonMember = false;

        public static SceneLoader instance { get; private set; }

        /// <summary>
        /// Parameters of the last finished scene change; null until the first one, and never null
        /// afterwards because FinishChangingScene substitutes an empty dictionary.
        /// </summary>
        public Dictionary<string, string> navigateParameters { get; private set; }

        public SerializableObject navigateParametersObject { get; private set; }

        public bool isBackEvent { get; private set; }

        public string currentSceneName
        {
            get
            {
                return m_currentSceneName;
            }
        }

        public string LastSceneName
        {
            get
            {
                return m_lastSceneName;
            }
        }

        public string LastUnitySceneName
        {
            get
            {
                return m_lastUnitySceneName;
            }
        }

        public bool IsLoadingProcessActive
        {
            get
            {
                return m_isLoadingProcessActive;
            }
            set
            {
                m_isLoadingProcessActive = value;
            }
        }

        public void ClearActionStack()
        {
            m_actionStack.ClearActionStack();
        }

        public void DoLoadScene(LoadSceneSC command)
        {
            if (IsLoadingProcessActive)
            {
                Debug.LogWarning("DoLoadScene Prevented by IsLoadingProcessActive");
                return;
            }

            // Set before the checks below, so every path that rejects the command must clear it
            // again or all later requests would be refused.
            m_isLoadingProcessActive = true;

            if (command == null)
            {
                Debug.LogWarning("LoadScene prevented: command is null");

                m_isLoadingProcessActive = false;

                return;
            }

            if (WindowsManager.instance.popupIsLoading)
            {
                Debug.LogWarning("DoLoadScene prevented: WindowsManager.instance.popupIsLoading");

                m_isLoadingProcessActive = false;

                return;
            }

            if(currentSceneName == "InitBeforeLoginSplashPage")
            {
                m_isLoadingProcessActive = false;

                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }

            if (command.m_scene == UserDataManager.instance.GetUserGoToLocation())
            {
                m_canGoBack = true;
            }

            isNonMember = false;

            // Location aliases from the web-service cache are swapped for their cached target
            // before mapping; names not in the cache pass through unchanged.
            if (MWSDataCache.m_locationMap.ContainsKey(command.m_scene))
            {
                command.m_scene = MWSDataCache.m_locationMap [command.m_scene];
            }

            m_sceneNameUnparsed = command.m_scene;

            // Map may replace command.m_scene and fill command.m_parameters, which is why the
            // unparsed name is saved first.
            m_sceneType = SceneMapper.instance.Map(ref command);

            // Loading continues only when a SceneVerifiedSC answer reaches the HandleSC below.
            Transmitter.instance.Send(new CheckSceneSC(command));
        }

        public void HandleSC(SceneVerifiedSC parameters)
        {
            if (parameters.isValidScene)
            {
                FinishChangingScene(parameters.command);
            }
            else
            {
                // A rejected scene ends the process here, so the flag is cleared to accept the
                // next request.
                m_isLoadingProcessActive = false;
            }
        }

        private void FinishChangingScene(LoadSceneSC command)
        {
            // StackScene must see the requested name, so the resolved one is swapped out and put
            // back afterwards.
            string sceneTemp = command.m_scene;

            command.m_scene = m_sceneNameUnparsed;

            StackScene(command);

            command.m_scene = sceneTemp;

            navigateParameters = command.m_parameters;
            navigateParametersObject = command.m_serializableParameters;

            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC());

            // Guarantees that later readers such as UpdateNavigateParameters get a dictionary even
            // when the link had no parameters.
            if (navigateParameters == null)
            {
                navigateParameters = new Dictionary<string, string>();
            }

            HandleNavigateParameters(navigateParameters);

            Debug.Log("SceneLoader: FinishChangingScene " + command.m_scene + ". Scene type: " + m_sceneType);

            // Every case that loads returns; only an unknown name falls through to OpenPopup
            // below.
            switch(m_sceneType)
            {
                case SceneType.PERSISTENT:

                    // A scene that was preloaded but is now unloaded is restored by the
                    // container's coroutine, which receives the whole command.
                    if (PersistentScenesContainer.instance != null &&
                        PersistentScenesContainer.instance.IsUnloadedPersistentScene(command.m_scene))
                    {
                        Debug.Log("SceneLoader: Scene \"" + command.m_scene + "\" found in unloaded scenes. Loading it.");

                        StartCoroutine(PersistentScenesContainer.instance.LoadUnloadedPersistentScene(command.m_scene, command));

                        return;
                    }

                    if (!LoadScene(command.m_scene, command.OnComplete)) TurnOffLoadingFlag();

                    return;

                case SceneType.UNITY:
                    
                    Debug.Log("SceneLoader: Scene \"" + command.m_scene + "\" found in build list. Loading it.");
                    
                    if (!LoadScene(command.m_scene, command.OnComplete)) TurnOffLoadingFlag();

                    return;

                case SceneType.MAPPED:

                    Debug.Log("SceneLoader: Scene \"" + m_sceneNameUnparsed + "\" found in scene-mapping list. Loading \"" + command.m_scene + "\"");
                    
                    // Only these two target names mark the user as a non-member; DoLoadScene
                    // resets the mark on every request.
                    if (command.m_scene.Equals("NonMemberHomePage") || command.m_scene.Equals("SubscriptionPage"))
                    {
                        isNonMember = true;
                    }

                    if (!LoadScene(command.m_scene, command.OnComplete)) TurnOffLoadingFlag();
                
                    return;

                case SceneType.URL:

                    if (command.m_scene.Equals("NonMemberHomePage") || command.m_scene.Equals("SubscriptionPage"))
                    {
                        isNonMember = true;
                    }

                    if (!LoadScene(command.m_scene, command.OnComplete)) TurnOffLoadingFlag();

                    return;

                case SceneType.UNKNOWN:

                    Debug.LogError('"' + command.m_scene + "\" could not be found in scene-mappings, and is also not a valid URL.");
                    
                    m_isLoadingProcessActive = false;

                    break;
            }

            //Probably a popup if it reaches here
            OpenPopup(command.m_scene);
        }

        /// <summary>
        /// Records where navigation came from before LoadScene replaces m_currentSceneName;
        /// commands flagged m_doNotStack leave all back-navigation state untouched.
        /// </summary>
        private void StackScene(LoadSceneSC command)
        {

            if (!command.m_doNotStack)
            {
                /*
                 * When the webview still shows a page, that page is remembered as the last scene,
                 * so going back to the webview keeps its last page instead of reloading the webview scene.
                */

                if (!UnityWebviewController.instance.m_Webview.currentUrl.Trim().Equals("about:blank"))
                {
                    Debug.Log("!!!!! webview url: " + UnityWebviewController.instance.m_Webview.currentUrl);

                    command.m_lastScene = UnityWebviewController.instance.m_Webview.currentUrl;
                }
                else
                {
                    // With the webview blank, the current scene and its parameters become the back
                    // target.
                    command.m_lastScene = m_currentSceneName;
                    command.m_lastParameters = navigateParameters;
                }

                // Names that map to a path starting with "/" are webview pages, so only names
                // resolving to Unity scenes update m_lastUnitySceneName. A name mapped to "/home"
                // is skipped, while one mapped to a scene name is stored as requested.
                string sceneName = command.m_scene;

                if (m_scenesMap.ContainsKey(sceneName))
                {
                    sceneName = m_scenesMap[command.m_scene];
                }

                if (!sceneName.StartsWith("/"))
                {
                    m_lastUnitySceneName = command.m_scene;
                }

                m_lastSceneName = m_currentSceneName;
            }
        }

        /// <summary>
        /// True when the name itself or its mapped target is in the reset list; a name mapped to
        /// "/home" matches once "/home" has been added.
        /// </summary>
        public bool IsSceneInResetScenes(string sceneName)
        {
            string mappedName;

            return m_stackResetScenes.Contains(sceneName) ||
                    (m_scenesMap.TryGetValue(sceneName, out mappedName) && m_stackResetScenes.Contains(mappedName));
        }

        /// <summary>
        /// Hook for subclasses, called with the non-null parameters before the new scene loads;
        /// does nothing here.
        /// </summary>
        virtual protected void HandleNavigateParameters(Dictionary<string, string> navigateParameters)
        {

        }

        //called by Transmitter
        public void HandleSC(LoadSceneSC parameters)
        {
            print("RECEIVED LOAD SCENE COMMAND FOR SCENE: " + parameters.m_scene);
            DoLoadScene(parameters);
        }

        /// <summary>
        /// Returns false only while a popup is loading. A request for the current scene only logs
        /// and still reloads, and m_currentSceneName changes at once, before the load finishes.
        /// </summary>
        public bool LoadScene(string sceneName, Action onComplete = null)
        {
            if (sceneName == m_currentSceneName)
            {
                Debug.Log("Current Scene " + m_currentSceneName + " " + Time.time);
            }

            if (WindowsManager.instance.popupIsLoading)
            {
                Debug.LogWarning("LoadScene Prevented: WindowsManager.instance.popupIsLoading");

                return false;
            }

            //Whether or not a popup is open the loading process is complete once a new scene finishes loading
            if (onComplete != null)
            {
                // Appending keeps the caller's callback first and clears the loading flag after
                // it, whichever loading path completes.
                onComplete += TurnOffLoadingFlag;
            }
            else
            {
                onComplete = TurnOffLoadingFlag;
            }

            Debug.Log("SceneLoader: Calling LoadScene with: " + sceneName);

            // Persistent objects are shown with the webview blanked. Otherwise all persistent
            // scenes are disabled, then paths starting with "/" go to the webview and anything
            // else loads as a Unity scene after the webview is blanked.
            if (PersistentScenesContainer.instance != null &&
                    PersistentScenesContainer.instance.IsPersistantScene(sceneName))
            {
                Transmitter.instance.Send(new LoadBlankAndHideWebviewSC());
                PersistentScenesContainer.instance.ShowPersistentObject(sceneName, null, onComplete);
            }
            else
            {
                if (PersistentScenesContainer.instance != null)
                {
                    PersistentScenesContainer.instance.DisableAllPersistentScenes();
                }

                if (sceneName.StartsWith("/"))
                {
                    Transmitter.instance.Send(new LoadWebviewSceneSC(sceneName) { OnComplete = onComplete });
                }
                else
                {
                    Transmitter.instance.Send(new LoadBlankAndHideWebviewSC());

                    StartCoroutine(SceneManagerLoad(sceneName, onComplete));
                }
            }


            m_currentSceneName = sceneName;

            return true;
        }

        /// <summary>
        /// Hook for subclasses, run by SceneManagerLoad after a Unity scene finishes loading and
        /// before the completion callback.
        /// </summary>
        virtual protected void InternalOnComplete(string sceneName)
        {

        }

        private void TurnOffLoadingFlag()
        {
            m_isLoadingProcessActive = false;
        }

        /// <summary>
        /// Clears the flag so a loader disabled mid-load does not keep refusing later requests.
        /// </summary>
        private void OnDisable()
        {
            TurnOffLoadingFlag();
        }

        private IEnumerator SceneManagerLoad(string sceneName, Action onComplete)
        {
            // Single mode unloads every other loaded scene, and the yield waits until the async
            // load is done.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

            InternalOnComplete(sceneName);

            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        }

        public void SetLoadingScreenOverlay(Texture2D setToTexture)
        {
            m_transitionScreen.SetOverlay(setToTexture);
        }

        public void SetLoadingScreenOverlay(Sprite setToSprite)
        {
            m_transitionScreen.SetOverlay(setToSprite);
        }

		/// <summary>
		/// A null list is rejected with an error; each entry goes through AddStackResetScene, which
		/// skips empty names and duplicates.
		/// </summary>
		public void AddToStackResetScenes(List<string> inScenes)
		{
			if(inScenes == null)
			{
				Debug.LogError("List of stack reset scenes cannot be null.");
				return;
			}

			foreach(string scene in inScenes)
			{
				AddStackResetScene(scene);
			}
		}

		public void AddStackResetScene(string inScene)
		{
			if(string.IsNullOrEmpty(inScene))
			{
				Debug.LogError("Cannot add a scene with an empty name or null to stack reset scenes.");
				return;
			}

			if(m_stackResetScenes == null)
			{
				m_stackResetScenes = new List<string>();
			}

			if(!m_stackResetScenes.Contains(inScene))
			{
				m_stackResetScenes.Add(inScene);

                Debug.Log("SceneLoader: " + inScene + " scene added to stack-reset list.");
			}
		}

        public bool CanGoBack()
        {
            return m_canGoBack;
        }

        /// <summary>
        /// Requires a finished scene change first, since navigateParameters is only assigned in
        /// FinishChangingScene; an existing key is overwritten.
        /// </summary>
        public void UpdateNavigateParameters(string key, string value)
        {
            navigateParameters[key] = value;
        }

        /// <summary>
        /// The latest Awake becomes the singleton even if one already exists; a missing mapping
        /// resource leaves m_scenesMap empty.
        /// </summary>
        private void Awake()
        {
            if(instance != null)
            {
                Debug.LogWarning("More than one SceneLoader found. No good can come of this");
            }

            instance = this;
            m_actionStack = gameObject.AddComponent<ActionStack>();

            TextAsset scenesJsonFile = Resources.Load(SCENES_MAP_PATH) as TextAsset;

            if (scenesJsonFile == null)
            {
                Debug.LogWarning("No json file for scenes was found.");
            }
            else
            {
                m_scenesMap = JsonConvert.DeserializeObject<ScenesContainer>(scenesJsonFile.text).scenes;
            }
        }

        /// <summary>
        /// Static, so callers can open a popup by name through the transmitter without a loader
        /// reference.
        /// </summary>
        public static void OpenPopup(string popup)
        {
            Transmitter.instance.Send<OpenPopupSC>(new OpenPopupSC(popup));
        }
    }
}
