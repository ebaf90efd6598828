/*
 * Json.NET model of a payload listing audio files keyed by string. Each file has an external
 * numeric ID, a URL and an integer update timestamp.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public class GetAudioRecordingPayload : Payload
    {
        [JsonProperty("audio_files")]
        public Dictionary< string, AudioData > m_bundlePaths;
    }

    public class AudioData
    {
        [JsonProperty("external_id")]
        public int m_id;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("timestamp_updated")]
        public int m_timestamp;
    }
}
