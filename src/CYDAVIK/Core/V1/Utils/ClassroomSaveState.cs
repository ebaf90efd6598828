using System;
using UnityEngine;
using ClassroomType = CYDAVIK.Classroom.V1.Classroom.Type;

namespace CYDAVIK.Core.V1.Utils
{
	/// <summary>
	/// Remembers across sessions (PlayerPrefs) which classroom and which teacher the student saw
	/// last, so the classroom and the homepage classroom tile stay the same until they change.
	/// </summary>
	public static class ClassroomSaveState
	{
		private const string CLASSROOM_TYPE_KEY = "CLASSROOM_LAST_TYPE";
		private const string CLASSROOM_TEACHER_KEY = "CLASSROOM_LAST_TEACHER";

		public static void SaveType(ClassroomType type)
		{
			PlayerPrefs.SetString(CLASSROOM_TYPE_KEY, type.ToString());
			PlayerPrefs.Save();
		}

		public static bool GetLastType(out ClassroomType type)
		{
			type = ClassroomType.PRE_K;
			string saved = PlayerPrefs.GetString(CLASSROOM_TYPE_KEY, string.Empty);
			return !string.IsNullOrEmpty(saved) && Enum.TryParse(saved, out type);
		}

		public static void SaveTeacher(string teacher)
		{
			PlayerPrefs.SetString(CLASSROOM_TEACHER_KEY, teacher);
			PlayerPrefs.Save();
		}

		public static bool GetLastTeacher(out string teacher)
		{
			teacher = PlayerPrefs.GetString(CLASSROOM_TEACHER_KEY, string.Empty);
			return !string.IsNullOrEmpty(teacher);
		}
	}
}
