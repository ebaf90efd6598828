/*
 * Builds the student homepage (persistent scene "StudentHomepageMain"): loads the homepage UI,
 * fetches the homepage payload and hands every tile its school level and market. The payload is
 * fetched again when the user data changes (another child logged in), or on showing the homepage
 * when it belongs to another child. Without a payload the tiles
 * are still set up and fall back to their defaults. A new session (no visit in the last hour, or
 * another child now) is greeted with the tutorial hand, once per child.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using ClassroomType = CYDAVIK.Classroom.V1.Classroom.Type;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageControl : MonoBehaviour, ISynapseListener<UserDataUpdatedSC>
    {
        public const string HOMEPAGE_ENDPOINT = "homepage_build_student";

        // Path level up to which the pre-k classroom is shown (same rule as the classroom).
        private const int PRE_K_MAX_LEVEL = 6;

        public static StudentHomepageControl instance { get; private set; }

        public static StudentHomepageInfoPayload homepagePayload;

        public static StudentHomepage homepageInstance;

        public bool b_ChangeUserLastSession;
        public bool m_changingUser;
        public HomepageLocationEnum m_homepageLocation = HomepageLocationEnum.StudentHomepage;

        private bool m_requestPending;
        private string m_sessionCheckedFor;

        public static StudentHomepageControl Find()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<StudentHomepageControl>();
            }
            return instance;
        }

        private void Awake()
        {
            instance = this;
            gameObject.name = "StudentHomepageControl";
            if (LastSessionControl.instance == null)
            {
                gameObject.AddComponent<LastSessionControl>();
            }
        }

        private void Start()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            BundleStorage.instance.GetInstantiatedGameObject(StudentHomeLandingPageLoader.PREFAB_NAME, OnHomepageLoaded, null, this);
        }

        private void OnEnable()
        {
            if (homepageInstance != null)
            {
                Transmitter.instance.Send(new ChangeShellPanelSC(true));

                // Another child was logged in while the homepage was hidden (class login, change user): its payload.
                AccountData user = UserDataManager.instance.GetCurrentUser();
                if (homepagePayload == null || (user != null && homepagePayload.m_child.m_id != user.m_id))
                {
                    RequestHomepagePayload();
                }
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                homepageInstance = null;
                homepagePayload = null;
            }
        }

        private void OnHomepageLoaded(bool isSuccess, GameObject homepage, AssetBundleRequest request)
        {
            if (!isSuccess || homepage == null)
            {
                Debug.LogError("StudentHomepageControl could not load " + StudentHomeLandingPageLoader.PREFAB_NAME);
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                return;
            }

            homepage.transform.SetParent(transform, false);
            homepageInstance = homepage.GetComponent<StudentHomepage>();
            if (homepageInstance == null)
            {
                homepageInstance = homepage.AddComponent<StudentHomepage>();
            }

            Transmitter.instance.Send(new ChangeShellPanelSC(true));
            RequestHomepagePayload();
        }

        private void RequestHomepagePayload()
        {
            if (m_requestPending)
            {
                return;
            }

            m_requestPending = true;
            WebServicesWrapper.instance.ApiRequestWithEndpoint<StudentHomepageCYDAVIKWebServicesResponse<StudentHomepageInfoPayload>>(
                HOMEPAGE_ENDPOINT, new Dictionary<string, string>(), OnHomepagePayload, OnHomepagePayloadFailed, OnHomepagePayloadFailed);
        }

        private void OnHomepagePayload(StudentHomepageCYDAVIKWebServicesResponse<StudentHomepageInfoPayload> response)
        {
            if (response != null && response.m_success && response.m_payload != null)
            {
                homepagePayload = response.m_payload;
            }
            else
            {
                OnHomepagePayloadMissing();
            }
            OnPayloadDone();
        }

        private void OnHomepagePayloadFailed()
        {
            OnHomepagePayloadMissing();
            OnPayloadDone();
        }

        /// <summary>
        /// A failed refresh keeps the current child's payload; without one the tiles use their defaults.
        /// </summary>
        private void OnHomepagePayloadMissing()
        {
            AccountData user = UserDataManager.instance.GetCurrentUser();
            if (homepagePayload == null || user == null || homepagePayload.m_child.m_id != user.m_id)
            {
                homepagePayload = null;
                Debug.LogWarning("StudentHomepageControl: no homepage payload, the tiles use their defaults");
            }
        }

        private void OnPayloadDone()
        {
            m_requestPending = false;
            bool changedUser = b_ChangeUserLastSession;
            b_ChangeUserLastSession = false;
            InitButtons();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            CheckLastSession(changedUser);
        }

        private void CheckLastSession(bool changedUser)
        {
            AccountData user = UserDataManager.instance.GetCurrentUser();
            if (LastSessionControl.instance == null || user == null || (user.m_id == m_sessionCheckedFor && !changedUser))
            {
                return;
            }

            m_sessionCheckedFor = user.m_id;
            LastSessionControl.instance.setUserId(user.m_id);
            bool recent = LastSessionControl.instance.HasLogoutInTheLastHour();
            if ((!recent || changedUser) && StudentHomepageTutorial.instance != null)
            {
                StartCoroutine(PlayTutorialWhenShown());
            }
        }

        private IEnumerator PlayTutorialWhenShown()
        {
            yield return new WaitUntil(() => SceneLoader.instance.currentSceneName == "StudentHomepageMain");
            StudentHomepageTutorial.instance.Play();
        }

        private void InitButtons()
        {
            if (homepageInstance == null)
            {
                return;
            }

            School school = GetSchool();
            MarketLocation location = MarketAndLanguage.GetMarketLocation();

            foreach (StudentHomepageButtonViewController button in homepageInstance.GetComponentsInChildren<StudentHomepageButtonViewController>(true))
            {
                button.Init(school, location);
            }
        }

        /// <summary>
        /// The classroom the student last saw, else the one the learning-path level calls for.
        /// </summary>
        private School GetSchool()
        {
            ClassroomType lastType;
            if (ClassroomSaveState.GetLastType(out lastType))
            {
                return lastType == ClassroomType.FIRST_AND_SECOND_GRADE ? School.FIRST_GRADE : School.PRE_K;
            }

            if (homepagePayload != null && homepagePayload.m_pathInfo != null && homepagePayload.m_pathInfo.m_level > PRE_K_MAX_LEVEL)
            {
                return School.FIRST_GRADE;
            }

            return School.PRE_K;
        }

        public void HandleSC(UserDataUpdatedSC command)
        {
            if (homepageInstance != null)
            {
                RequestHomepagePayload();
            }
        }
    }
}
