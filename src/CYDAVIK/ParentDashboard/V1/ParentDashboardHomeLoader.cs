/*
 * Builds the parents' home screen. Start locks the screen orientation by device type and calls
 * Init, which asks Homepage.BuildParent whether the one-time introduction should be shown.
 * FinishInit picks phone or tablet prefab names and takes one of two paths. The intro path loads
 * the language folder of localized intro graphics and then the intro prefab. The dashboard path
 * destroys any intro still on screen, loads the dashboard prefab and hands it to
 * InitControllerOfType as a ParentDashboardHome. ParentIntroduction overlays the localized sprites
 * on the intro prefab. Init(true) skips the server call and goes straight to the dashboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentDashboardHomeLoader : BasePageLoader
    {
        /// <summary>
        /// Name parts joined in FinishInit. A phone yields ParentsIntroduction_phone for the intro
        /// and ParentsHome_phone for the dashboard; any other device gets the _tablet pair.
        /// </summary>
        private readonly string INTRO_PREFAB_NAME_PREFIX = "ParentsIntroduction_";
        /// <summary>
        /// Joined with a language folder name as LocalizedGraphics/&lt;folder&gt; to form the
        /// bundle path of the intro graphics.
        /// </summary>
        private readonly string LOCALIZED_GRAPHICS_NAME = "LocalizedGraphics";
        private readonly string PATH_DELIMITER = "/";
        private readonly string LOCALIZED_GRAPHICS_INTRO_PREFAB_NAME = "ParentIntroduction";
        private readonly string PREFAB_NAME_PREFIX = "ParentsHome_";
        private readonly string PREFAB_NAME_SUFFIX_PHONE = "phone";
        private readonly string PREFAB_NAME_SUFFIX_TABLET = "tablet";
        /// <summary>
        /// Passed to Popup.Respond by SaveSeenIntro.
        /// </summary>
        private readonly string PARENT_ANNOUNCEMENT_API_PARAM = "parent_announcement";
        private readonly string ADDITIONAL_CONTENT_NAME = "ParentDashboardHome/ParentDashboardHomeAdditionalContent";
        /// <summary>
        /// Set on each FinishInit and read later by OnGetLocalizedIntroGraphics, which loads the
        /// intro prefab under this name.
        /// </summary>
        private string m_prefabIntroName;
        /// <summary>
        /// Objects kept from the last intro load, so that a later FinishInit without the intro can
        /// destroy them before loading the dashboard.
        /// </summary>
        private GameObject m_introInstance;
        private LocalizedGraphicsReferencer lgr;
        private ParentIntroduction parentIntro;
        /// <summary>
        /// Set in Awake, so the last loader to wake is the one reachable through this property.
        /// </summary>
        public static ParentDashboardHomeLoader instance { get; private set; }

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        /// <summary>
        /// Waits for the orientation change to finish before Init. A device type other than phone
        /// or tablet keeps the current orientation.
        /// </summary>
        private IEnumerator Start()
        {
            if(QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                yield return StartCoroutine(OrientationManager.Instance.SetOrientationToPortraitOnly(true));
            }
            else if(QualityManager.GetDeviceType() == HandheldType.TABLET)
            {
                yield return StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
            }
            this.Init();
        }

        /// <summary>
        /// The default path asks the server through Homepage.BuildParent; skipIntro bypasses that
        /// call and always leads to the dashboard.
        /// </summary>
        public void Init(bool skipIntro = false)
        {
            if (!skipIntro)
            {
                Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError);
            }
            else
            {
                this.FinishInit();
            }
        }

        private void OnBuildParentSuccess(BuildParent payload)
        {
            this.FinishInit(payload.showDashboardIntro);
        }

        /// <summary>
        /// A failed call is logged and treated as no intro, so the dashboard still loads.
        /// </summary>
        private void OnBuildParentError(IEndpointError error)
        {
            Debug.LogError("ParentDashboardHomeLoader encountered an error when trying to call BuildParent: " + error);
            this.FinishInit();
        }

        /// <summary>
        /// Chooses prefab names by device type, hides the shell panel, then takes one of two asset
        /// paths. showIntro defaults to false, so every caller except OnBuildParentSuccess goes to
        /// the dashboard.
        /// </summary>
        private void FinishInit(bool showIntro = false)
        {
            // Determine which prefab to use
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            string prefabName;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                this.m_prefabIntroName = INTRO_PREFAB_NAME_PREFIX + this.PREFAB_NAME_SUFFIX_PHONE;
                prefabName = PREFAB_NAME_PREFIX + this.PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                this.m_prefabIntroName = INTRO_PREFAB_NAME_PREFIX + this.PREFAB_NAME_SUFFIX_TABLET;
                prefabName = PREFAB_NAME_PREFIX + this.PREFAB_NAME_SUFFIX_TABLET;
            }
            Transmitter.instance.Send(new ChangeShellPanelSC(false));
            
            if (showIntro)
            {
                // The intro path clears the additional content name; the dashboard path sets it
                // again right before its own load.
                m_additionalContentJson = string.Empty;
                // The folder follows the dashboard's current language, so the intro graphics match
                // the language the toggle shows as current.
                string languageFolderName = LanguageToString.languageToString[TranslationManager.instance.currentLanguage_parent_dashboard];
                string localizedResourcePath = this.LOCALIZED_GRAPHICS_NAME + this.PATH_DELIMITER + languageFolderName;
                // Loads the graphics first. The intro prefab is requested only from
                // OnGetLocalizedIntroGraphics, since ParentIntroduction needs the referencer those
                // graphics carry.
                CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(localizedResourcePath, OnGetLocalizedIntroGraphics, this.LOCALIZED_GRAPHICS_INTRO_PREFAB_NAME, this);
            }
            else
            {
                // A non-null m_introInstance means an intro is still up. It and the graphics
                // object are destroyed, and the references dropped, before the dashboard appears.
                if (this.m_introInstance != null)
                {
                    UnityEngine.Object.Destroy(this.m_introInstance);
                    UnityEngine.Object.Destroy(this.lgr.gameObject);
                    this.lgr = null;
                    this.parentIntro = null;
                }
                m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
                CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject, null, this);
            }

        }

        /// <summary>
        /// Reports the parent announcement as answered through Popup.Respond.
        /// </summary>
        public void SaveSeenIntro()
        {
            CYDAVIK.DalneTia.Client.Endpoints.Popup.Respond(this.PARENT_ANNOUNCEMENT_API_PARAM);
        }

        /// <summary>
        /// First step of the intro chain. Any load failure logs and stops, so neither the intro
        /// prefab nor the dashboard is loaded after it.
        /// </summary>
        private void OnGetLocalizedIntroGraphics(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + this.GetType().Name);
                return;
            }

            // Reuses an existing LocalizedGraphicsReferencer on the loaded object or adds one, so
            // lgr is set past this point.
            if ((this.lgr = obj.GetComponent<LocalizedGraphicsReferencer>()) == null)
            {
                this.lgr = obj.AddComponent<LocalizedGraphicsReferencer>();
            }

            CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(this.m_prefabIntroName, OnGetParentsIntro, null, this);
        }

        private void OnGetParentsIntro(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + this.GetType().Name);
                return;
            }

            this.m_introInstance = obj;
            // Same reuse-or-add pattern for ParentIntroduction, before handing it the graphics
            // referencer.
            if ((this.parentIntro = obj.GetComponent<ParentIntroduction>()) == null)
            {
                this.parentIntro = obj.AddComponent<ParentIntroduction>();
            }

            this.parentIntro.Init(this.lgr);
        }

        /// <summary>
        /// Final step of the dashboard path: on success the object is passed to
        /// InitControllerOfType with ParentDashboardHome as the type.
        /// </summary>
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + this.GetType().Name);
                return;
            }


            this.InitControllerOfType<ParentDashboardHome>(obj);
        }
        
    }

    /// <summary>
    /// Applies the sprites of a LocalizedGraphicsReferencer to Image components inside the intro
    /// prefab, and logs that the announcement was shown.
    /// </summary>
    public class ParentIntroduction : MonoBehaviour
    {
        private LocalizedGraphicsReferencer lgr;

        /// <summary>
        /// Stores the referencer and swaps in its sprites, then logs the announcement event once
        /// per Init call.
        /// </summary>
        public void Init(LocalizedGraphicsReferencer lgr)
        {
            this.lgr = lgr;
            
            this.SetupLocalizedGraphics();

            // The intro's buttons close it: the announcement is answered and the dashboard loads.
            foreach (Button button in GetComponentsInChildren<Button>())
            {
                button.onClick.AddListener(OnIntroClosed);
            }
            
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@parents:parentAnnouncementPop"));
        }

        private void OnIntroClosed()
        {
            ParentDashboardHomeLoader.instance.SaveSeenIntro();
            ParentDashboardHomeLoader.instance.Init(true);
        }
        
        /// <summary>
        /// Walks pathsToSetAssetReference in step with assets: the path at index i is looked up
        /// under this object, and its Image gets assets[i]. Example: paths ["Title", ""] set
        /// Title's sprite from assets[0] and only warn for index 1. When
        /// LocalizedGraphicsReferencer.IsValid rejects the referencer, nothing is changed.
        /// </summary>
        private void SetupLocalizedGraphics()
        {
            if (LocalizedGraphicsReferencer.IsValid(this.lgr) == false)
            {
                return;
            }
            
            GameObject assetGO;
            Transform localizedGraphics = this.transform;

            for (int i = 0; i < lgr.pathsToSetAssetReference.Length; i++)
            {
                string path = lgr.pathsToSetAssetReference[i];
                if (string.IsNullOrEmpty(path) == false)
                {
                    Transform trans;
                    if ((trans = localizedGraphics.FindChild(path)) != null &&
                        trans.gameObject != null)
                    {
                        assetGO = trans.gameObject;
                        if (assetGO != null)
                        {
                            Image localizedGraphic;
                            if ((localizedGraphic = assetGO.GetComponent<Image>()) != null)
                            {
                                // overrideSprite leaves the Image's own sprite in place and only
                                // replaces what is drawn.
                                localizedGraphic.overrideSprite = lgr.assets[i];
                            }
                            else
                            {
                                Debug.LogError("Could not locate Image at path: " + path);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Could not locate object at path: " + path);
                    }
                }
                else
                {
                    Debug.LogWarning("Path is empty at index: " + i);
                }
            }
        }

    }
}
