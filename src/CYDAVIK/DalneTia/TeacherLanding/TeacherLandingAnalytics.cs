/*
 * Builds and sends analytics for the teacher class-login screen and its change-user and logout
 * prompts. Click events fill "{0}" and "{1}" placeholders in colon-separated templates with fixed
 * words chosen from boolean arguments, and are sent through SendAnalyticsLinkClick. Page views are
 * built as ViewAnalyticsEvent objects. Custom events map an enum value to a fixed name. Every
 * event goes to AnalyticsReceiver.instance as non-major, and the class holds no state beyond its
 * constant strings.
 */
using CYDAVIK.Analytics.V1;


namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class TeacherLandingAnalytics
    {
        //Clicks
        private readonly string LINK_CLICK_AVATAR_EVENT = "native teachers:native class login:native {0}:native {1} icon interaction"; //Fields: linkd/not linked, teacher/student
        private readonly string LINK_CLICK_DROPDOWN_EVENT = "native teachers:native class login:native {0}:native group dropdown button"; //Fields: linkd/not linked
        private readonly string LINK_CLICK_DROPDOWN_ITEM_EVENT = "native teachers:native class login:native {0}:native group list interaction"; //Fields: linkd/not linked
        private readonly string LINK_CLICK_LOGOUT_BUTTON_EVENT = "native teachers:native class login:native {0}:native log out"; //Fields: linkd/not linked

        //ChangeUser Clicks
        private readonly string LINK_CLICK_CHANGE_USER = "native teachers:native change user:native log out prompt:native {0}"; //Fields: yes/no
        /// <summary>
        /// The close and forgot-password clicks have no placeholders and are sent unchanged.
        /// </summary>
        private readonly string LINK_CLICK_LOGOUT_CLOSE = "native teachers:native log out password prompt:native close";
        private readonly string LINK_CLICK_LOGOUT_FORGOT_PASS = "native teachers:native log out password prompt:native forgot password";

        // Teacher events
        private readonly string TEACHER_EVENT_LOGOUT_PROMPT = "@teacher:changeUser:logOutPrompt";
        /// <summary>
        /// SendTeacherCustomEvent chooses among these custom event names by TeacherCustomEventType,
        /// one name per enum value.
        /// </summary>
        private readonly string TEACHER_EVENT_PASSWORD_POP = "@teacher:logOutPasswordPrompt:openPop";
        private readonly string TEACHER_EVENT_PASSWORD_SUBMIT = "@teacher:logOutPasswordPrompt:submit";

        //Fields
        private readonly string LINKED_ACCOUNT_NAME = "multiple teachers";
        /// <summary>
        /// Fills the account placeholder: a linked account (true) picks LINKED_ACCOUNT_NAME, and
        /// false picks this one.
        /// </summary>
        private readonly string NON_LINKED_ACCOUNT_NAME = "one teacher";

        /// <summary>
        /// These fill the user-type placeholder of the avatar click event.
        /// </summary>
        private readonly string TEACHER_USER_NAME = "teacher";
        private readonly string STUDENT_USER_NAME = "student";


        //Page Views
        private readonly string URL = "native teacher::native class login::native class login::native {0}";
        /// <summary>
        /// AREA is shared by all three page-view methods.
        /// </summary>
        private readonly string AREA = "native teacher::native class login";

        /// <summary>
        /// PAGE_CATEGORY and PAGE_SECTION are used only as the two arguments of the popup page-view
        /// templates.
        /// </summary>
        private readonly string PAGE_CATEGORY = "native teacher::native class login";
        private readonly string PAGE_SECTION = "native teacher::native class login::native class login";
        private readonly string PAGE_DETAIL = "native teacher::native class login::native class login::native {0}";

        //Copied teacher landing page view in student homepage page
        private readonly string POPUP_PAGEVIEW_CHANGEUSER_EVENT = "native teacher::{0}::{1}::native log out pop";

        /// <summary>
        /// Both popup templates receive PAGE_CATEGORY and PAGE_SECTION, so the full category and
        /// section paths are nested inside the result, and url and detail get the same string.
        /// </summary>
        private readonly string POPUP_PAGEVIEW_LOGOUT_EVENT = "native teacher::{0}::{1}::native log out password prompt";

        /// <summary>
        /// For a non-linked account the url becomes "native teacher::native class login::native
        /// class login::native one teacher". The detail uses PAGE_DETAIL, which holds the same
        /// text, and AREA is fixed.
        /// </summary>
        public void SendAnalyticsPageView(bool p_isLinkedAccount)
        {
            string fields = string.Empty;

            if (p_isLinkedAccount)
            {
                fields = LINKED_ACCOUNT_NAME;
            }
            else
            {
                fields = NON_LINKED_ACCOUNT_NAME;
            }

            CYDAVIK.Analytics.V1.ViewAnalyticsEvent pageViewEvent = new CYDAVIK.Analytics.V1.ViewAnalyticsEvent(
                                          url: string.Format(URL, fields),
                                          area: AREA,
                                          pageDetail: string.Format(PAGE_DETAIL, fields), forceSend: false);
            AnalyticsReceiver.instance.LogEvent(pageViewEvent);
        }

        /// <summary>
        /// url and detail are the same formatted string, and nothing in it depends on the account.
        /// </summary>
        public void SendAnalyticsChangeUserPageView()
        {
            CYDAVIK.Analytics.V1.ViewAnalyticsEvent pageViewEvent = new CYDAVIK.Analytics.V1.ViewAnalyticsEvent(
                                            url: string.Format(POPUP_PAGEVIEW_CHANGEUSER_EVENT, PAGE_CATEGORY, PAGE_SECTION),
                                            area: AREA,
                                            pageDetail: string.Format(POPUP_PAGEVIEW_CHANGEUSER_EVENT, PAGE_CATEGORY, PAGE_SECTION), forceSend: false);
            AnalyticsReceiver.instance.LogEvent(pageViewEvent);
        }

        /// <summary>
        /// Same as the change-user view, but built from the log out password prompt template.
        /// </summary>
        public void SendAnalyticsLogoutPageView()
        {
            CYDAVIK.Analytics.V1.ViewAnalyticsEvent pageViewEvent = new CYDAVIK.Analytics.V1.ViewAnalyticsEvent(
                                           url: string.Format(POPUP_PAGEVIEW_LOGOUT_EVENT, PAGE_CATEGORY, PAGE_SECTION),
                                           area: AREA,
                                           pageDetail: string.Format(POPUP_PAGEVIEW_LOGOUT_EVENT, PAGE_CATEGORY, PAGE_SECTION), forceSend: false);
            AnalyticsReceiver.instance.LogEvent(pageViewEvent);
        }

        /// <summary>
        /// For a linked account and a student, the event reads "native teachers:native class
        /// login:native multiple teachers:native student icon interaction".
        /// </summary>
        public void SendAnalyticsAvatarClicked(bool p_isLinkedAccount, bool p_isTeacher)
        {
            string fields1 = string.Empty;
            string fields2 = string.Empty;

            if (p_isLinkedAccount)
            {
                fields1 = LINKED_ACCOUNT_NAME;
            }
            else
            {
                fields1 = NON_LINKED_ACCOUNT_NAME;
            }


            if (p_isTeacher)
            {
                fields2 = TEACHER_USER_NAME;
            }
            else
            {
                fields2 = STUDENT_USER_NAME;
            }

            string eventNameWithParam = string.Format(LINK_CLICK_AVATAR_EVENT, fields1, fields2);

            SendAnalyticsLinkClick(eventNameWithParam);
        }

        /// <summary>
        /// Makes the same account choice as the other click events and inserts it into the logout
        /// button template.
        /// </summary>
        public void SendAnalyticsLogoutButtonClicked(bool p_isLinkedAccount)
        {
            string fields = string.Empty;

            if (p_isLinkedAccount)
            {
                fields = LINKED_ACCOUNT_NAME;
            }
            else
            {
                fields = NON_LINKED_ACCOUNT_NAME;
            }
            string eventNameWithParam = string.Format(LINK_CLICK_LOGOUT_BUTTON_EVENT, fields);

            SendAnalyticsLinkClick(eventNameWithParam);
        }

        /// <summary>
        /// The answer is written as "yes" or "no" into LINK_CLICK_CHANGE_USER.
        /// </summary>
        public void SendAnalyticsChangeUserLogoutPrompt(bool p_clickedYes)
        {
            string fields = string.Empty;

            if (p_clickedYes)
            {
                fields = "yes";
            }
            else
            {
                fields = "no";
            }

            string eventNameWithParam = string.Format(LINK_CLICK_CHANGE_USER, fields);

            SendAnalyticsLinkClick(eventNameWithParam);
        }

        /// <summary>
        /// p_isItem picks the group list template over the dropdown button template; both take only
        /// the account placeholder.
        /// </summary>
        public void SendAnalyticsDropdownClicked(bool p_isLinkedAccount, bool p_isItem)
        {
            string eventName = string.Empty;
            string fields = string.Empty;

            if (p_isLinkedAccount)
            {
                fields = LINKED_ACCOUNT_NAME;
            }
            else
            {
                fields = NON_LINKED_ACCOUNT_NAME;
            }

            if (p_isItem)
            {
                eventName = LINK_CLICK_DROPDOWN_ITEM_EVENT;
            }
            else
            {
                eventName = LINK_CLICK_DROPDOWN_EVENT;
            }

            string eventNameWithParam = string.Format(eventName, fields);

            SendAnalyticsLinkClick(eventNameWithParam);
        }

        public void SendTeacherCustomEvent(TeacherCustomEventType p_eventType)
        {
            string eventName = string.Empty;

            // Each value matches at most one of these checks. A value that none of them matches
            // leaves eventName empty, and nothing is logged.
            if (p_eventType == TeacherCustomEventType.CHANGE_USER_LOGOUT_PROMPT) eventName = TEACHER_EVENT_LOGOUT_PROMPT;
            if (p_eventType == TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_OPEN_POP) eventName = TEACHER_EVENT_PASSWORD_POP;
            if (p_eventType == TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_SUBMIT) eventName = TEACHER_EVENT_PASSWORD_SUBMIT;

            if (!string.IsNullOrEmpty(eventName))
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(urlIn: eventName));
            }
        }

        public void SendAnalyticsPasswordPromptClose()
        {
            SendAnalyticsLinkClick(LINK_CLICK_LOGOUT_CLOSE);
        }

        public void SendAnalyticsPasswordPromptForgot()
        {
            SendAnalyticsLinkClick(LINK_CLICK_LOGOUT_FORGOT_PASS);
        }

        /// <summary>
        /// All click events from this class pass through here and are logged as non-major.
        /// </summary>
        private void SendAnalyticsLinkClick(string eventValue)
        {
            AnalyticsReceiver.instance.LogClickEvent(eventValue, isMajor: false);
        }
        /// <summary>
        /// Selects which fixed custom event name SendTeacherCustomEvent sends.
        /// </summary>
        public enum TeacherCustomEventType
        {
            CHANGE_USER_LOGOUT_PROMPT,
            LOGOUT_PASSWORD_PROMPT_OPEN_POP,
            LOGOUT_PASSWORD_PROMPT_SUBMIT,
        }
    }
}
