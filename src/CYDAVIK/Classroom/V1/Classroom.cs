/*
 * Builds and drives a classroom landing screen. The static Create picks a prefab and bundle for
 * the classroom type and asks BundleStorage to instantiate it. Its load callback sets the type and
 * location and then runs Initialize, which fills the calendar from the current date, picks a level
 * icon sprite, and creates or reuses a teacher. Calendar and level art come from a sprite manager
 * found by name, and Create also requests that manager from the assets bundle when it isn't
 * already present. Enabling the screen logs a view event when the base reports an earlier load,
 * and sends a shell-panel message on every enable after the first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Sprites;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using System;
using CYDAVIK.Core.V1.Utils;
using DG.Tweening;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Classroom.V1
{
    public class Classroom : LandingPageBase, ITrackableItem
    {
        /// <summary>
        /// Values start at 1 so DateTime.Month casts straight to a member; GetMonthName returns its
        /// name, e.g. 3 gives "March", which InitializeCalendar lowercases for the sprite key.
        /// </summary>
        private enum Month
        {
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12
        }

        /// <summary>
        /// Chooses the prefab and bundle in GetClassTypeDependentMembers and is passed on to
        /// TeacherManager.Create.
        /// </summary>
        public enum Type
        {
            PRE_K,
            FIRST_AND_SECOND_GRADE,
            INT_A,
            INT_B
        }

        public static readonly string PREFAB_KINDER_NAME = "ClassroomKindergartenUI";
        public static readonly string PREFAB_1STGRADE_NAME = "Classroom1stGradeUI";
        public static readonly string PREFAB_INT_A_NAME = "ClassroomINT_A_UI";
        public static readonly string PREFAB_INT_B_NAME = "ClassroomINT_B_UI";

        /// <summary>
        /// Joined with the level string and lowercased to form the level sprite key, so "01" gives
        /// "level01".
        /// </summary>
        public static readonly string LEVEL_PREFIX = "Level";
        public static readonly string BUNDLE_1ST_PACKAGE_NAME = "Classroom_FirstGrade";
        public static readonly string BUNDLE_K_PACKAGE_NAME = "Classroom_Kinder";
        public static readonly string BUNDLE_INTA_PACKAGE_NAME = "ClassroomINT_A_UI";
        public static readonly string BUNDLE_INTB_PACKAGE_NAME = "ClassroomINT_B_UI";
        public static readonly string BUNDLE_ASSETS_PACKAGE_NAME = "Classroom_Assets";
        public static readonly string BUNDLE_PACKAGE_NAME = "Classroom";

        /// <summary>
        /// Used both to look up the loaded sprite manager and as the asset name requested from the
        /// assets bundle.
        /// </summary>
        private static readonly string SPRITE_MANAGER = "SpriteManager_ClassroomResSprites";

        [SerializeField] private Type m_type;
        [SerializeField] private MarketLocation m_location;
        [SerializeField] private Image m_calendar;
        [SerializeField] private Button m_whiteboard;
        [SerializeField] private Image m_levelIcon;

        public Transform m_togglePlaceholder;
        public Transform m_teacherPlaceholder;
        /// <summary>
        /// Computed once per instance, so a screen kept alive across a month change keeps showing
        /// the earlier month.
        /// </summary>
        private string m_monthName;

        /// <summary>
        /// Assigned by the callback given to TeacherManager.Create rather than by SetTeacher
        /// itself.
        /// </summary>
        private Teacher m_Teacher;
        /// <summary>
        /// False until the first OnEnable, which only sets it; later enables use it to send the
        /// shell-panel message.
        /// </summary>
        private bool m_preload;

        private static readonly ViewAnalyticsEvent m_analyticsId = new ViewAnalyticsEvent("native member::native classroom::native classroom main", "native member::classroom", "native member::native classroom::native classroom::native classroom");

        [SerializeField]
        private AnalyticsEventTypeEnum m_eventType = AnalyticsEventTypeEnum.VIEW;

        /// <summary>
        /// Starts as an empty delegate so OnDisable can invoke it without a null check; keep it
        /// non-null when reassigning.
        /// </summary>
        public Action OnDisableCallback = () => { };

        public Type type { get { return m_type; } }
        public AnalyticsEventTypeEnum eventType { get { return m_eventType; } }

        void OnEnable()
        {
            // Runs before base.OnEnable, and only when the base reports an earlier load.
            if (WasAlreadyLoaded())
            {
                Track();
            }

            base.OnEnable();

            if (m_preload)
            {
                Transmitter.instance.Send(new ChangeShellPanelSC(true));
            }
            else
            {
                m_preload = true;
            }
        }

        void OnDisable()
        {
            OnDisableCallback();
        }

        /// <summary>
        /// Order is calendar, then level icon, then teacher; the calendar reads m_location, so
        /// Create sets it before calling this.
        /// </summary>
        public void Initialize(string level = "01", string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
        {
            InitializeCalendar();
            SetLevel(level);
            SetTeacher(teacherName, teacherAudio);
        }

        public void SetTeacher(string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
        {
            // A teacher of the same type is reused and only re-initialised with the new audio; the
            // match compares the enum name with teacherName exactly, case included.
            if (m_Teacher != null)
            {
                if (m_Teacher.TeacherType.ToString() != teacherName)
                {
                    CleanTeacherMemory();
                    TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio, new Action<Teacher>((Teacher t) => { m_Teacher = t; }));
                }
                else
                {
                    m_Teacher.Init(teacherAudio);
                }
            }
            else
            {
                // With no teacher reference held, any Teacher objects already under this classroom
                // are still removed before a new one is created.
                CleanTeacherMemory();
                TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio, new Action<Teacher>((Teacher t) => { m_Teacher = t; }));
            }
        }

        void CleanTeacherMemory()
        {
            // Passing true also finds Teacher components on inactive children.
            Teacher[] teacherGAF = gameObject.GetComponentsInChildren<Teacher>(true);
            for (int i = 0; i < teacherGAF.Length; i++)
            {
                teacherGAF[i].CleanTeacherGAF();

                GameObject teacher = teacherGAF[i].gameObject;
                Destroy(teacher);
            }

            Resources.UnloadUnusedAssets();
        }

        public static void Create(BundleStorage.GetGameObjectCallback callback, Type classroomType = Type.PRE_K, MarketLocation location = MarketLocation.US, string level = "01", 
                                  string teacherName = "TEACHER_WHITE", string teacherAudio = "")
        {
            string uiPrefabName;
            string bundlePackageName;
            GetClassTypeDependentMembers(classroomType, out uiPrefabName, out bundlePackageName);

            // Wraps the caller's callback so the instance is configured before the caller sees it;
            // the caller is notified even when the object is null or has no Classroom component.
            BundleStorage.GetGameObjectCallback _callback = (bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest gameObjectFromBundle) =>
            {
                Classroom classroomS = obj != null ? obj.GetComponent<Classroom>() : null;
                if (classroomS != null)
                {
                    // Set before Initialize because InitializeCalendar checks m_location and
                    // SetTeacher passes m_type to TeacherManager.
                    classroomS.m_type = classroomType;
                    classroomS.m_location = location;
                    classroomS.Initialize(level, teacherName, teacherAudio);
                }

                if (callback != null)
                {
                    callback(isSuccess, obj, gameObjectFromBundle);
                }
            };

            // Requests the sprite manager only when none is found, with an empty callback, and
            // then requests the UI right away without waiting for it.
            if (SpritesManager.Find(SPRITE_MANAGER) == null)
            {
                BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_ASSETS_PACKAGE_NAME, (bool b, GameObject go, CYDAVIK.Assets.V2.AssetBundleRequest abr) =>
                { }, SPRITE_MANAGER);
            }

            BundleStorage.instance.GetInstantiatedGameObject(bundlePackageName, _callback, uiPrefabName);
        }

        private static void GetClassTypeDependentMembers(Type classroomType, out string uiPrefabName, out string bundlePackageName)
        {
            // A type with no matching case leaves both names empty.
            uiPrefabName = string.Empty;
            bundlePackageName = string.Empty;
            switch (classroomType)
            {
                case Type.FIRST_AND_SECOND_GRADE:
                    {
                        uiPrefabName = PREFAB_1STGRADE_NAME;
                        bundlePackageName = BUNDLE_1ST_PACKAGE_NAME;
                    }
                    break;
                case Type.PRE_K:
                    {
                        uiPrefabName = PREFAB_KINDER_NAME;
                        bundlePackageName = BUNDLE_K_PACKAGE_NAME;
                    }
                    break;
                case Type.INT_A:
                    {
                        uiPrefabName = PREFAB_INT_A_NAME;
                        bundlePackageName = BUNDLE_INTA_PACKAGE_NAME;
                    }
                    break;
                case Type.INT_B:
                    {
                        uiPrefabName = PREFAB_INT_B_NAME;
                        bundlePackageName = BUNDLE_INTB_PACKAGE_NAME;
                    }
                    break;
            }
        }

        public void SetLevel(string level)
        {
            if (m_levelIcon != null)
            {
                // "00" hides the icon instead of looking up a sprite.
                if (level == "00")
                {
                    m_levelIcon.enabled = false;
                    return;
                }

                m_levelIcon.enabled = true;
                SpritesManager spritesManager = SpritesManager.Find(SPRITE_MANAGER);
                string key = LEVEL_PREFIX + level;
                key = key.ToLower();
                Sprite sprite = spritesManager.GetSprite(key);
                if (sprite != null)
                {
                    m_levelIcon.sprite = sprite;
                    // Resizes the icon to the sprite's own pixel size.
                    m_levelIcon.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                }
                else
                {
                    Debug.LogError("Can't load sprite: " + LEVEL_PREFIX + level);
                }
            }
        }

        private static string GetMonthName()
        {
            string monthName = "";
            int month = DateTime.Now.Month;
            Month monthValue = (Month)month;
            monthName = monthValue.ToString();
            return monthName;
        }

        private void InitializeCalendar()
        {
            // Computes and lowercases the month name only once.
            if (string.IsNullOrEmpty(m_monthName))
            {
                m_monthName = GetMonthName();
                m_monthName = m_monthName.ToLower();
            }

            // The calendar sprite is keyed by the lowercased month name, e.g. "october".
            if (m_calendar != null && SpritesManager.Find(SPRITE_MANAGER) != null)
            {
                m_calendar.sprite = SpritesManager.Find(SPRITE_MANAGER).GetSprite(m_monthName);
            }

            // Only the US location fills the text fields: the weekday name such as "Monday", the
            // lowercased month, the day of the month and the four-digit year.
            if (m_location == MarketLocation.US && m_calendar != null)
            {
                InitializeCalendarText("day", DateTime.Now.DayOfWeek.ToString());
                InitializeCalendarText("month", m_monthName);
                InitializeCalendarText("date", DateTime.Now.Day.ToString());
                InitializeCalendarText("year", DateTime.Now.Year.ToString());
            }
        }

        private void InitializeCalendarText(string objectName, string value)
        {
            // Finds a sibling of the calendar image by name under its parent; a missing child or
            // missing text component leaves nothing changed.
            Transform child = m_calendar.transform.parent.FindChild(objectName);
            TextMeshProUGUI txt = child == null ? null : child.GetComponent<TextMeshProUGUI>();

            if (txt != null)
            {
                txt.text = value;
            }
        }

        public override void Track()
        {
            // Every classroom logs the same static view event, whatever its type.
            AnalyticsReceiver.instance.LogEvent(m_analyticsId);
        }

        void OnDestroy()
        {
        }
    }
}
