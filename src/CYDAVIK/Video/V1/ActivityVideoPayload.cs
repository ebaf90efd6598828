/*
 * Extends Payload with a long game result id read from the JSON key game_result_id.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.Video.V1
{
    public class ActivityVideoPayload : Payload
    {
        [JsonProperty("game_result_id")]
        public long m_game;
    }
}
