/*
 * Maps a UI key name to an event label. One landing page key gets a season name, the shell key
 * gets a holiday name, and any other key gets "NoEvent". The date and country come from the
 * UserDataManager singleton when it exists; otherwise the device clock is used and no country is
 * set. The class is a lazily created singleton with no state besides the default label.
 */
using CYDAVIK.Bundles.V2;
using CYDAVIK.Error.V1;
using System;
using UnityEngine;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Bundles;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assets.V2
{
    using UserData = CYDAVIK.DalneTia.UserData;

    public class AssetEventSelector
    {
        private static AssetEventSelector m_instance;
        private string defaultEvent = "NoEvent";

        private AssetEventSelector()
        {
        }

        public static AssetEventSelector instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new AssetEventSelector();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Only these two exact keys are matched, and comparison is case-sensitive.
        /// </summary>
        public string DetectEvent(string keyName)
        {
            if (keyName == "Pages/ShoppingPlazaLandingUI")
            {
                return DetectCurrentSeasonForEvent();
            }
            else if (keyName == "ShellUI")
            {
                return DetectCurrentNationalHoliday();
            }

            return defaultEvent;
        }

        public string DetectCurrentSeasonForEvent()
        {
            // With no user data manager, the local device time is used, so the result then follows
            // the device clock.
            var date = UserDataManager.instance != null ? UserDataManager.instance.GetDate() : System.DateTime.Now;
            // With no manager, the hemisphere is treated as northern.
            var southern = UserDataManager.instance != null && UserDataManager.instance.isUserCountrySouthernHemisphere;

            // DateTime.Month runs from 1 to 12, so the four ranges cover every month and the final
            // else is never reached. Example: July returns "Winter" in the south but the default
            // in the north, and January returns the default in the south.
            if (date.Month == 12 || date.Month <= 2)
            {
                return southern ? defaultEvent : "Winter";
            }
            else if (date.Month >= 3 && date.Month <= 5)
            {
                return southern ? "Autumn" : "Spring";
            }
            else if (date.Month >= 6 && date.Month <= 8)
            {
                return southern ? "Winter" : defaultEvent;
            }
            else if (date.Month >= 9 && date.Month <= 11)
            {
                return southern ? "Spring" : "Autumn";
            }
            else
            {
                Debug.LogError("If you see this erorr your season detetction is incorrect  so return NoEvent");
                return defaultEvent;
            }
        }

        public string DetectCurrentNationalHoliday()
        {
            var date = UserDataManager.instance != null ? UserDataManager.instance.GetDate() : System.DateTime.Now;
            // Country is null with no manager, so only the New Year rule can then match.
            var country = UserDataManager.instance != null ? UserDataManager.instance.country : null;

            // Any country except CN, including a null one, gets NewYear on January 1 and 2; other
            // January days fall through and reach "NoEvent".
            if (country != "CN" && date.Month == 1)
            {
                if (date.Day == 1 || date.Day == 2)
                {
                    return "NewYear";
                }
            }

            // For CN, Chinese New Year is tied to the fixed date of February 8.
            if (country == "CN" && date.Month == 2 && date.Day == 8)
            {
                return "ChineseNewYear";
            }
            if (country == "US")
            {
                if (date.Month == 5 && date.Day == 5)
                {
                    return "CincoDeMayo";
                }
                else if (date.Month == 7 && date.Day == 4)
                {
                    return "4thOfJuly";
                }
            }

            // This is the same text as defaultEvent's initial value, but written as a literal
            // here.
            return "NoEvent";
        }
    }
}
