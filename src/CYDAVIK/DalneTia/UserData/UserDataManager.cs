/*
 * Holds the signed-in account: the user-data model of the last login or revalidation, the active
 * user (a child, the parent, a teacher's student...), the parent-account data and the child the
 * parent dashboard is editing. Everything the app asks about the user is answered from these;
 * with nobody signed in the answers are empty (account type NONE).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.DalneTia.UserData
{
    public class UserDataManager : MonoBehaviour
    {
        private const string SUBSCRIPTION_EXPIRED_LOCATION = "LOCATION_RENEW_SUBSCRIPTION";
        private const string TEACHER_ACCOUNT_TYPE = "teacher";
        private const string PARENT_STRING = "parent";
        private const string CHILD_STRING = "child";

        private static readonly HashSet<string> SOUTHERN_HEMISPHERE_COUNTRIES = new HashSet<string>
        {
            "AR", "AU", "BO", "BR", "BW", "CL", "FJ", "ID", "LS", "MG", "MU", "MZ", "NA", "NZ", "PE", "PG", "PY", "SZ", "UY", "ZA", "ZM", "ZW"
        };

        [SerializeField]
        private string m_imageResolution = "sdpi";

        [SerializeField]
        private string m_abTestingVariant = "NoRotation";

        private UserDataModel m_userDataModel;
        private AccountData m_currentUser;
        private string m_targetChildId;

        public static UserDataManager instance
        {
            get;
            private set;
        }

        public MasterUserDataManager MasterUserData
        {
            get;
            private set;
        }

        void Awake()
        {
            instance = this;
        }

        #region Model

        public void Initialize(UserDataModel model)
        {
            m_userDataModel = model;
            m_currentUser = model != null ? model.m_userInfo : null;
            m_targetChildId = null;
            MasterUserData = new MasterUserDataManager();
            if (m_currentUser != null)
            {
                // The parent dashboard reads the account's cached data (children, settings, FAQs, subscription).
                MasterUserData.CallAllGetterEndpoints(MemberId);
            }
            Transmitter.instance.Send(new UserDataUpdatedSC());
        }

        public void UpdateUserDataModel(UserDataModel model)
        {
            m_userDataModel = model;
            if (model != null && model.m_userInfo != null)
            {
                m_currentUser = model.m_userInfo;
            }
            Transmitter.instance.Send(new UserDataUpdatedSC());
        }

        public void UpdateActiveUser(AccountData user)
        {
            m_currentUser = user;
            Transmitter.instance.Send(new UserDataUpdatedSC());
        }

        public AccountData GetCurrentUser()
        {
            return m_currentUser;
        }

        public List<Cookie> GetCookiesList()
        {
            return m_userDataModel != null && m_userDataModel.m_cookies != null ? m_userDataModel.m_cookies : new List<Cookie>();
        }

        /// <summary>
        /// The signed-in user's go-to location; with no user data, the non-member home page.
        /// </summary>
        public string GetUserGoToLocation()
        {
            return m_userDataModel != null ? m_userDataModel.m_goTo : "NonMemberHomePage";
        }

        public string GetUserPopupValue()
        {
            return m_userDataModel != null ? m_userDataModel.m_popup : null;
        }

        #endregion

        #region Account

        public static string MemberId
        {
            get
            {
                return instance != null && instance.m_currentUser != null ? instance.m_currentUser.m_id : null;
            }
        }

        public static string MasterAccountMemberId
        {
            get
            {
                return instance != null ? instance.GetAccountMasterID() : null;
            }
        }

        public string GetAccountMasterID()
        {
            return m_userDataModel != null ? m_userDataModel.m_masterID : null;
        }

        public string GetMasterAccountType()
        {
            return m_userDataModel != null && m_userDataModel.m_masterAccountType != null ? m_userDataModel.m_masterAccountType : string.Empty;
        }

        public AccountType GetUserAccountType()
        {
            if (m_currentUser == null || string.IsNullOrEmpty(m_currentUser.m_accountType))
            {
                return AccountType.NONE;
            }

            AccountType accountType;
            if (Enum.TryParse(m_currentUser.m_accountType, true, out accountType))
            {
                return accountType;
            }

            Debug.LogWarning("UserDataManager: unknown account type " + m_currentUser.m_accountType);
            return AccountType.NONE;
        }

        public bool isTeacherAccount
        {
            get
            {
                return GetUserAccountType() == AccountType.TEACHER || GetMasterAccountType() == TEACHER_ACCOUNT_TYPE;
            }
        }

        public bool IsMasterAccount()
        {
            return m_currentUser != null && !string.IsNullOrEmpty(m_currentUser.m_id) && m_currentUser.m_id == GetAccountMasterID();
        }

        public bool IsExpiredAccount()
        {
            return GetUserGoToLocation() == SUBSCRIPTION_EXPIRED_LOCATION;
        }

        public bool HasAsessementAccess()
        {
            return m_userDataModel != null && m_userDataModel.m_hasAssessmentAccess;
        }

        #endregion

        #region Active user

        public string GetUserName()
        {
            return m_currentUser != null ? m_currentUser.m_username : null;
        }

        public string GetUserGender()
        {
            return m_currentUser != null ? m_currentUser.gender : null;
        }

        public int GetUserPathLevel()
        {
            return m_currentUser != null && m_currentUser.m_pathInfo != null ? m_currentUser.m_pathInfo.m_level : 0;
        }

        public ChosenClothingStore GetChosenClothingStore()
        {
            string gender = GetUserGender();
            if (string.IsNullOrEmpty(gender))
            {
                return ChosenClothingStore.NONE;
            }

            switch (gender.ToUpperInvariant())
            {
                case "M":
                case "MALE":
                case "BOY":
                    return ChosenClothingStore.MALE;
                case "F":
                case "FEMALE":
                case "GIRL":
                    return ChosenClothingStore.FEMALE;
                default:
                    return ChosenClothingStore.NONE;
            }
        }

        public void AddPoints(int points)
        {
            if (m_currentUser != null)
            {
                m_currentUser.m_points = (m_currentUser.m_points ?? 0) + points;
            }
            Transmitter.instance.Send(new UserDataUpdatedSC());
        }

        public void SetPoints(int points)
        {
            if (m_currentUser != null)
            {
                m_currentUser.m_points = points;
            }
            Transmitter.instance.Send(new UserDataUpdatedSC());
        }

        /// <summary>
        /// The active user's language as a native code ("en", "zhs", "zht"); without one, the
        /// app's localized language.
        /// </summary>
        public string selectedUserLanguage
        {
            get
            {
                if (m_currentUser != null && m_currentUser.m_languageInfo != null && !string.IsNullOrEmpty(m_currentUser.m_languageInfo.m_userLang)
                    && NativeToString.nativeToString.ContainsKey(m_currentUser.m_languageInfo.m_userLang))
                {
                    return m_currentUser.m_languageInfo.m_userLang;
                }

                string native;
                return LanguageToNative.mapping.TryGetValue(AppData.LocalizedLanguage, out native) ? native : "en";
            }
        }

        #endregion

        #region Asset variant

        public string nativeUserLanguage
        {
            get { return selectedUserLanguage; }
        }

        public string country
        {
            get { return m_userDataModel != null && m_userDataModel.m_country != null ? m_userDataModel.m_country : string.Empty; }
        }

        public bool isUserCountrySouthernHemisphere
        {
            get { return SOUTHERN_HEMISPHERE_COUNTRIES.Contains(country.ToUpperInvariant()); }
        }

        public string imageResolution
        {
            get { return m_imageResolution; }
        }

        public string abTestingVariant
        {
            get { return m_abTestingVariant; }
        }

        public DateTime GetDate()
        {
            return DateTime.Now;
        }

        #endregion

        #region Parent dashboard

        /// <summary>
        /// The dashboard's selected child; null means the active user.
        /// </summary>
        public void SetTargetChild(string memberId)
        {
            m_targetChildId = memberId;
        }

        public bool TargetChildSet
        {
            get { return !string.IsNullOrEmpty(m_targetChildId); }
        }

        /// <summary>
        /// The settings, from the last user-settings reply, of the selected child or else of the
        /// active user.
        /// </summary>
        public UserSettings CurrentMasterUserSettings
        {
            get
            {
                if (MasterUserData == null || MasterUserData.GetUserSettingsData == null || MasterUserData.GetUserSettingsData.userSettings == null)
                {
                    return null;
                }

                string memberId = TargetChildSet ? m_targetChildId : MemberId;
                foreach (UserSettings settings in MasterUserData.GetUserSettingsData.userSettings)
                {
                    if (settings != null && settings.memberID == memberId)
                    {
                        return settings;
                    }
                }

                return null;
            }
        }

        public string SelectedIsParentAsString
        {
            get
            {
                UserSettings settings = CurrentMasterUserSettings;
                return settings != null && settings.isParent ? PARENT_STRING : CHILD_STRING;
            }
        }

        public void SetCurrentMasterUserFirstName(string firstName)
        {
            UserSettings settings = CurrentMasterUserSettings;
            if (settings != null)
            {
                settings.firstName = firstName;
            }
        }

        #endregion
    }
}
