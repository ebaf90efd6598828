/*
 * JSON model of the full roster reply, deserialized by Newtonsoft.Json. The id lists are plain
 * string arrays. The teacher, classroom, classroom-student and student dictionaries are keyed by
 * string and read through ObjectOrEmptyArrayConverter. The loader treats a null info dictionary as
 * absent data and logs it instead of building entries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.TeacherLanding
{

	public class TeacherLandingPayload
	{
		[JsonProperty("teacher_ids")]
		public string[] m_teacherIds;

		[JsonProperty("teacher_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, TeacherInfo>>))]
		public Dictionary<string, TeacherInfo> m_teacherInfo;

		[JsonProperty("classroom_ids")]
		public string[] m_classroomIds;

		[JsonProperty("classroom_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, ClassroomInfo>>))]
		public Dictionary<string, ClassroomInfo> m_classroomInfo;

		[JsonProperty("classroom_students"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, string[]>>))]
		public Dictionary<string, string[]> m_classroomStudents;

		[JsonProperty("student_ids")]
		public string[] m_studentIds;

		[JsonProperty("student_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, StudentInfo>>))]
		public Dictionary<string, StudentInfo> m_studentInfo;
	}

}
