/*
 * Extends MWSDataCache with this app's lookup tables and an animal data cache. Awake replaces the
 * location, goto-permission and video-name maps. Each UnityWebviewValidatedSC starts a round: two
 * enumerate requests go out, and their asset names are appended to m_animalsList as each reply
 * arrives. Once m_pendingEnumerateReplies reaches zero, one info request is sent for the combined
 * list, and its result replaces m_animalInfo. GetAnimalInfo and GetAnimalEnumerate read only that
 * map, so they find nothing until a round has finished successfully.
 */
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Video.V1;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.WebServices.V1
{
    public class ELAMWSDataCache : MWSDataCache, ISynapseListener<UnityWebviewValidatedSC>
    {
        #region Private variables

        /// <summary>
        /// Collects names from both enumerate replies in arrival order and is cleared at the start
        /// of each round.
        /// </summary>
        private List<string> m_animalsList = new List<string>();

        /// <summary>
        /// Set to the number of enumerate endpoints at the start of each round and decremented once
        /// per reply. The info request is sent only when it drops to zero.
        /// </summary>
        private int m_pendingEnumerateReplies = 0;

        /// <summary>
        /// Starts empty, so lookups fail until the first successful info reply replaces it.
        /// </summary>
        private Dictionary<string, AnimalInfo> m_animalInfo = new Dictionary<string, AnimalInfo>();

        private const string ANIMAL_INFO_ENDPOINT = "animal_get_info";

        private static readonly List<string> ANIMALS_ENUMERATE_ENDPOINTS = new List<string>()
        {
            "animal_enumerate_farm_animals",
            "animal_enumerate_zoo_animals"
        };

        #endregion

        /// <summary>
        /// Map webservices values to url
        /// </summary> 
		protected override void Awake()
		{ 
            // Calling the base first means the tables assigned below are the ones in effect,
            // whatever the base call set.
            base.Awake();

            // Maps location keys to page names or paths. LOCATION_UNHANDLED deliberately maps to
            // an empty string.
            m_locationMap = new Dictionary<string, string>
            {
                { "LOCATION_CLASS_LOGIN", "TeacherLanding" },
                { "LOCATION_TEACHER_REGPATH", "POPUP_ACCOUNT_UNAVAILABLE" },
                { "LOCATION_TEACHER_HOME", "TeacherHomepage" },
                { "LOCATION_PARENT_HOME", "StudentHomepageMain" },
                { "LOCATION_STUDENT_HOME", "StudentHomepageMain" },
                { "LOCATION_PARENT_REGPATH", "/html5/reg_path/survey" },
                { "LOCATION_LIBRARY_REGPATH", "POPUP_ACCOUNT_UNAVAILABLE" },
                { "LOCATION_LIMITED_PARENT", "ClassroomLinkedHomepage" },
                { "LOCATION_LIMITED_PARENT_REGPATH", "POPUP_ACCOUNT_UNAVAILABLE" },
                { "LOCATION_RENEW_SUBSCRIPTION", "SubscriptionPage" },
                { "LOCATION_DISABLED", "LocationDisabled" },
                { "LOCATION_LIBRARY_HOME", "/html5/librarian/patron_welcome?pop=0" },
                { "LOCATION_UNHANDLED" , string.Empty},
                { "LOCATION_ASSESSMENT_CENTER", "AssessmentsMain" },
                { "LOCATION_UNSUB_ASSESSMENT_CENTER", "AssessmentsMain" },
                { "LOCATION_UPDATER_AFTER_LOGIN", "InitAfterLogin" },
            };

            m_goto_permissions = new Dictionary<string, bool>
            {
                {  "StudentHomepageMain", true}
            }; 

            // Maps requested video file names to the names or locale paths to use instead.
            m_videoMap = new Dictionary<string, string>
            {
                { "wia_host_video.mp4", "what_is_abc_mouse.mp4"},
                { "wia_html5_shell_classroom_end_20160212.mp4", "locales/en-US/what_is_abc_mouse.mp4"},
                { "wia_cn.mp4", "locales/zh-CN/what_is_abc_mouse.mp4" },
            };
        }

        #region ISynapseListener implementation

        /// <summary>
        /// Event callback for Unity webview SC
        /// </summary>
        /// <param name="command">SC passed in</param>
        public void HandleSC(UnityWebviewValidatedSC command)
        {
            //Making animal enumerate requests 
            m_animalsList.Clear();
            // The counter is set before any request is issued, so every reply decrements a value
            // that is already correct.
            m_pendingEnumerateReplies = ANIMALS_ENUMERATE_ENDPOINTS.Count;
            foreach (string animal in ANIMALS_ENUMERATE_ENDPOINTS)
            {
                // Enumerate requests send an empty "arguments" value and share one completion
                // callback.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AnimalEnumeratePayload>>(animal, new Dictionary<string, string>() { { "arguments", "" } },
                onComplete: this.OnAnimalEnumeratePayloadReceived);
            } 
        }

        #endregion

        /// <summary>
        /// Action called when animal payload response is received, will add asset list animal name /n
        /// and make animal info request.
        /// </summary>
        /// <param name="payload"></param>
        private void OnAnimalEnumeratePayloadReceived(CYDAVIKWebServicesResponse<AnimalEnumeratePayload> payload)
        {
            // Names are appended before the counter check, so the first reply's list is kept for
            // the second. With two endpoints, the first reply decrements the counter to 1 and
            // returns, and the second reply decrements it to 0 and continues.
            m_animalsList.AddRange(payload.m_payload.m_assets);
            //Wait until both enumerate requests have returned
            if (--m_pendingEnumerateReplies > 0)
            {
                return;
            }

            //Parameters for WS api request
            Dictionary<string, string> apiParams = new Dictionary<string, string>()
            {
                { "arguments", Newtonsoft.Json.JsonConvert.SerializeObject(new object[]{ m_animalsList.ToArray() }) }
            };

            //Making Information api request 
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAnimalInfoPayload>>(ANIMAL_INFO_ENDPOINT, apiParams,
            onComplete: this.OnAnimalInfoPayloadReceived);
        }

        /// <summary>
        /// Called when animal information is received. Stores the animal info by animal name.
        /// </summary>
        /// <param name="payload"></param>
        private void OnAnimalInfoPayloadReceived(CYDAVIKWebServicesResponse<GetAnimalInfoPayload> payload)
        {
            // A failed reply only logs, so the map from the previous round stays in place.
            if (!payload.m_success)
            {
                Debug.LogError("Animal info request failed.");
                return;
            }

            m_animalInfo = payload.m_payload.m_assets;
        }

        /// <summary>
        /// Get animal info for currently stored animal /n
        /// </summary>
        public AnimalInfo GetAnimalInfo(string animal)
        {
            // An unknown name logs an error and returns null rather than throwing.
            if (m_animalInfo.ContainsKey(animal))
            {
                return m_animalInfo[animal];
            }
            Debug.LogError(animal + " not found in animals info list");
            return null;
        }

        public List<string> GetAnimalEnumerate(bool isFarm)
        {
            // Selects entries whose m_section is exactly "farm" or exactly "zoo", compared
            // case-sensitively. Entries in any other section are never returned.
            Dictionary<string, AnimalInfo> animalInfo = new Dictionary<string, AnimalInfo>();
            if (isFarm)
            {
                foreach (string key in m_animalInfo.Keys)
                {
                    if (m_animalInfo[key].m_section == "farm")
                    {
                        animalInfo.Add(key, m_animalInfo[key]);
                    }
                }
            }
            else
            {
                foreach (string key in m_animalInfo.Keys)
                {
                    if (m_animalInfo[key].m_section == "zoo")
                    {
                        animalInfo.Add(key, m_animalInfo[key]);
                    }
                }
            }
            // Returns null, not an empty list, when nothing matches, which includes the case where
            // no info reply has arrived yet.
            if (animalInfo.Count == 0)
            {
                Debug.LogError("No animals to enumerate. Check animal pages requests.");
                return null;
            }
            return System.Linq.Enumerable.ToList(animalInfo.Keys);
        }
    }
}
