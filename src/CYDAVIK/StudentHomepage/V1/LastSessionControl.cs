/*
 * Records when each user last left the app and answers whether that was under an hour ago. The
 * time is stored in PlayerPrefs under "LastLogout_" plus the user id. HasLogoutInTheLastHour reads
 * it and sets m_CheckedOnce; after that, pause, focus, quit and user-change events overwrite it
 * with the current time. A LogoutSC clears the id so later saves are skipped. A UserDataUpdatedSC
 * for a different user saves the time under the old id and sets a flag on StudentHomepageControl.
 */
using System;
using UnityEngine;

using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;


namespace CYDAVIK.StudentHomepage.V1
{
    public class LastSessionControl : MonoBehaviour, ISynapseListener<LogoutSC>, ISynapseListener<UserDataUpdatedSC>
    {
        private const string kLastLogout = "LastLogout_";
        private string m_UserID = string.Empty;
        /// <summary>
        /// Stays false until HasLogoutInTheLastHour runs, so focus or pause events that come before
        /// the check cannot overwrite the stored time before it has been read.
        /// </summary>
        private bool m_CheckedOnce = false;
        private static LastSessionControl m_instance;

        public LastSessionControl()
        {
        }

        public void setUserId(string szUserID)
        {
            m_UserID = szUserID;
        }

        public static LastSessionControl instance
        {
            get { return m_instance; }
        }

        void Awake()
        {
            if (m_instance != null)
            {
                // Only the first instance is kept; a later duplicate removes its own component,
                // not its GameObject.
                Destroy(this);
                return;
            }

            m_instance = this;
        }

        public void SaveTimeToPlayerPref()
        {
            Debug.Log("SaveTimeToPlayerPref start");

            if (!m_CheckedOnce)
            {
                return;
            }

            Debug.Log("SaveTimeToPlayerPref pass checkonce");

            if (!string.IsNullOrEmpty(m_UserID))
            {
                DateTime currentTime = DateTime.Now;

                Debug.Log("Playerpref save = " + kLastLogout + m_UserID + " | " + currentTime.ToString("yyyy-M-d HH:mm:ss"));
                PlayerPrefs.SetString(kLastLogout + m_UserID, currentTime.ToString("yyyy-M-d HH:mm:ss"));
            }
        }

        //change user
        public void HandleSC(UserDataUpdatedSC command)
        {
            AccountData currentUser = UserDataManager.instance.GetCurrentUser();
            if (currentUser != null
                    && m_UserID != currentUser.m_id
                    && !string.IsNullOrEmpty(m_UserID))
            {
                // m_UserID still holds the previous user at this point, so ChangeUser saves the
                // time under that user's key.
                ChangeUser();
            }
        }

        public void ChangeUser()
        {
            if (StudentHomepageControl.instance != null)
            {
                SaveTimeToPlayerPref();
                Debug.LogWarning("Change VO: Change User");
                StudentHomepageControl.instance.b_ChangeUserLastSession = true;
            }
        }

        //logout command
        public void HandleSC(LogoutSC command)
        {
            m_UserID = string.Empty;
        }

        void OnApplicationQuit()
        {
            SaveTimeToPlayerPref();
        }

        /// <summary>
        /// Unity calls this both on gaining and on losing focus, so the time is saved in both
        /// cases.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            SaveTimeToPlayerPref();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            SaveTimeToPlayerPref();
        }


        public bool HasLogoutInTheLastHour()
        {
            m_CheckedOnce = true;

            if (string.IsNullOrEmpty(m_UserID))
            {
                Debug.LogError("UserID is empty!");
                return true;
            }

            string lastTimeAndDate = PlayerPrefs.GetString(kLastLogout + m_UserID, string.Empty);

            // A stored value that is missing or fails to parse lands in the catch. The catch
            // clears lastTimeAndDate so the no-record branch below handles it.
            DateTime lastDateTime = new DateTime(1900, 1, 1);
            try
            {
                lastDateTime = Convert.ToDateTime(lastTimeAndDate);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "\nlastTimeAndDate: " + lastTimeAndDate);
                lastTimeAndDate = string.Empty;
            }

            DateTime currentDateTime = DateTime.Now;

            Debug.Log("lastDateTime: " + lastDateTime.ToString("u"));
            Debug.Log("currentDateTime: " + currentDateTime.ToString("u"));

            if (string.IsNullOrEmpty(lastTimeAndDate))
            {
                Debug.Log("LastSessionControl HaasLogoutInTheLastHour = true. empty lastTimeAndDate");
                // The current time is written right away, since m_CheckedOnce was set above, so
                // the next check finds a record.
                SaveTimeToPlayerPref();
                return true;
            }

            TimeSpan diffTime = currentDateTime - lastDateTime;
            // A record 30 minutes old gives 0.5 hours and returns true. One 90 minutes old gives
            // 1.5 and returns false, as does a stored time later than now, whose difference is
            // negative.
            if (diffTime.TotalHours < 1)
            {
                if ((currentDateTime - lastDateTime).TotalHours > 0)
                {
                    Debug.Log("LastSessionControl HaasLogoutInTheLastHour = true. current time - last dateTime less than one hour");
                    return true;
                }
            }
            return false;
        }
    }
}
