/*
 * Sets up the classroom-linked homepage. It forces landscape orientation, loads two popup prefabs
 * independently and wraps each in a ClassroomLinkedPopup. Only once both popups exist does it
 * register the buttons under the top and bottom rows. Learning path and classroom taps open their
 * popup, and my lessons sends a scene change. If either popup fails to load, the buttons are never
 * registered.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;

using System.Collections.Generic;

namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage
{
    /// <summary>
    /// The controller for the Classroom Linked Homepage
    /// </summary>
    public class ClassroomLinkedHomepage : BasePage
    {
        #region Constants
        const string LEARNING_PATH_BUTTON   = "ButtonLearningPath";
        const string CLASSROOM_BUTTON       = "ButtonClassroom";
        const string MY_LESSONS_BUTTON      = "ButtonMyLessons";
        #endregion

        /// <summary>
        /// Button containers searched for tappable children, given as paths relative to this page.
        /// </summary>
        readonly List<string> m_buttonParents = new List<string>() { "Content/UIPanel/BottomRow", "Content/UIPanel/TopRow" };

        ClassroomLinkedPopup m_learningPathPopup;
        ClassroomLinkedPopup m_classroomPopup;

        protected override void Start()
        {
            HandleScreenOrientation();

            BundleStorage.instance.GetInstantiatedGameObject("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_LearningPathPopup"
                , OnGetInstantiatedGameObjectLearningPath
                , sender: this);

            BundleStorage.instance.GetInstantiatedGameObject("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_ClassroomPopup"
                , OnGetInstantiatedGameObjectClassroom
                , sender: this);
        }

        void CheckLoaded()
        {
            // Each popup callback calls this, and only the one that finds both popups set
            // registers the buttons, so no tap handler can reach a null popup.
            if (m_learningPathPopup != null && m_classroomPopup != null)
            {
                foreach (string buttonParent in m_buttonParents)
                {
                    AddHandlerToAndRegisterButtons(buttonParent);
                }
            }
        }

        public void OnGetInstantiatedGameObjectLearningPath(bool isSuccess, UnityEngine.GameObject obj, AssetBundleRequest info)
        {
            // The shell panel command is sent before the success check, so it goes out even when
            // this popup fails to load.
            Transmitter.instance.Send(new ChangeShellPanelSC(true));

            if (!isSuccess || obj == null)
            {
                UnityEngine.Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            m_learningPathPopup = obj.AddComponent<ClassroomLinkedPopup>();
            // The learning path popup is given two child paths, while the classroom popup gets
            // only the panel path.
            m_learningPathPopup.Initialize(new List<string>()
            {
                "Content/UIPanel/Body/ImagePanel/Spacer",
                "Content/UIPanel"
            });

            CheckLoaded();
        }

        public void OnGetInstantiatedGameObjectClassroom(bool isSuccess, UnityEngine.GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                UnityEngine.Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            m_classroomPopup = obj.AddComponent<ClassroomLinkedPopup>();
            m_classroomPopup.Initialize(new List<string>()
            {
                "Content/UIPanel"
            });

            CheckLoaded();
        }

        protected override void SetupPointerEventHandler(UnityEngine.GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Only the three named buttons get a tap action, which replaces any handler already
            // assigned; other children are left unchanged.
            switch (child.name)
            {
                case LEARNING_PATH_BUTTON:
                    pointerEventHandler.OnTapAction = OnLearningPathButtonTap;
                    break;
                case CLASSROOM_BUTTON:
                    pointerEventHandler.OnTapAction = OnClassroomButtonTap;
                    break;
                case MY_LESSONS_BUTTON:
                    pointerEventHandler.OnTapAction = OnMyLessonsButtonTap;
                    break;
            }
        }

        void OnLearningPathButtonTap()
        {
            m_learningPathPopup.Enable();
        }

        void OnClassroomButtonTap()
        {
            m_classroomPopup.Enable();
        }

        void OnMyLessonsButtonTap()
        {
            // Leaves the homepage by requesting the MyLessons scene instead of opening a popup.
            Transmitter.instance.Send(new LoadSceneSC("MyLessons"));
        }

        void HandleScreenOrientation()
        {
            // The orientation change runs as a coroutine on this page, so it stops if the page's
            // object is destroyed or deactivated first.
            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
        }
    }
}
