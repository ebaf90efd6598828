using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Payload of user_get_classroom_info: the student's learning path, the teacher to show
    /// (TEACHER_WHITE/BLACK/ASIAN/LATIN/RANDOM/INTERNATIONAL) and the greeting voice-over id.
    /// </summary>
    public class ClassroomInfoPayload : Payload
    {
        [JsonProperty("path_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<PathInfo>))]
        public PathInfo m_pathInfo;

        [JsonProperty("teacher")]
        public string m_teacher;

        [JsonProperty("greeting")]
        public string m_greeting;
    }

    /// <summary>
    /// The student's place on the learning path.
    /// </summary>
    public class PathInfo
    {
        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("level")]
        public int m_level;

        [JsonProperty("path_id")]
        public int m_pathId;
    }

    /// <summary>
    /// Reply of the classroom endpoints (activity groups).
    /// </summary>
    public class ClassroomCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T>
    {
    }
}
