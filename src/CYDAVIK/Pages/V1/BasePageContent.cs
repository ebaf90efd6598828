using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Pages.V1
{
    public class BasePageContent
    {
        [JsonProperty("base_parameters")]
        public BasePageParameters m_baseParameters;                     //Base parameter is a parameter that all UI scene have

        [JsonProperty("additional_content")]
        public List<BaseAdditionalContent> m_additionalContent;         //Additional content in the form of BaseAdditionalContent, Either an aggerated and fixed data for that scene or an assets data like audio, image, text content..
    }

    public class BasePageParameters
    {
        [JsonProperty("analytics")]
        public ViewAnalyticsEvent m_analytics;                          //Analytic information for when the panel is open and closed

        [JsonProperty("audio_assets_key")]
        public string m_audioAssetsKey = string.Empty;                  //Audio assets content

        [JsonProperty("is_persistent")]
        public bool m_isPersistent = false;                             //A flag to check if the panel is persistent between scene

        [JsonProperty("button_parents")]
        public List<string> m_buttonParents = new List<string>();       //All teh button groups that should be added with a script to enable touch event

        [JsonProperty("audio")]
        public Dictionary<string, BasePageAudio> m_audio;               //Used for defining common audio data that is not found in any assets

        [JsonProperty("has_shell")]
        public bool m_hasShell = true;                                  //Destroy the current shell of it exist at the load and start of the scene

        [JsonProperty("stop_loading_indicator")]
        public bool m_stopLoadingIndicator = true;                      //After the panel loads, stop the loading indicator

        [JsonProperty("highlight_in_order")]
        public bool m_highlightInOrder = false;                         //If panel is an aplha control such that we will not wait for it to fully load
    }



    public class BasePageAudio
    {
        [JsonProperty("is_play_on_awake")]
        public bool m_isPlayOnAwake = true;                             //If audio is played when instantiated

        [JsonProperty("is_streamed")]
        public bool m_isStreamed = false;                               //If the audio should be streamed

        [JsonProperty("is_looped")]
        public bool m_isLooped = false;                                 //If audio is looped

        [JsonProperty("destroy_after_playing")]
        public bool m_destroyAfterPlaying = false;                      //Destroy audio after played

        [JsonProperty("is_keep_alive")]
        public bool m_isKeepAlive = false;                              //Should audio say alive after scene is destroy

        [JsonProperty("is_played_through_scene_load")]
        public bool m_isPlayedThroughSceneLoad = false;                 //If true, and same audio is played then audio will continue through without stopping. Works hand in hand wiht m_isKeepAlive

        [JsonProperty("is_play_on_load")]
        public bool m_isPlayOnLoad = false;                             //If we should play the audio on load of the scene

        [JsonProperty("group_type")]
        public string m_groupType = "OTHER";                            //What type of group is the object (BGM, EFFECT, VOICEOVER, OTHER)

        [JsonProperty("volume")]
        public float m_volume = 1f;                                     //Local volume percentage (0.1 = 10%, 1f = 100%)

        [JsonProperty("pitch")]
        public float m_pitch = 1f;                                      //Local pitch 

        [JsonProperty("delay")]
        public float m_delay = 0f;                                      //Delay in seconds before playing

        [JsonProperty("unique_id")]
        public string m_uniqueID;                                       //Id for control over the audio
    }


    public class BaseAdditionalContent
    {
        [JsonProperty("hierarchy_path")]
        public string m_hierarchyPath;                                  //The full path to the game object ( included the prefab name)

        [JsonProperty("components")]
        public IList<ComponentRequest> m_components;                    //The components and the related parameters (see ComponentLoader and ComponentParameterLoader and ParameterLoadingAction)

        [JsonProperty("dynamic_parameters")]
        public Dictionary<string, string> m_dynamicParameters;          //The values that we should replace with the json resource (see BasePageParser for more information on how to construct parameters);
    }
}
