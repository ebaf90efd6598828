using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Utils
{
	public static class Constants
	{
		public static class Homepage
		{
			/// <summary>Teacher keys of the classroom payload; index-aligned with the sprite lists below.</summary>
			public static readonly List<string> ClassroomTeacherCharacterKeys = new List<string>
			{
				"TEACHER_WHITE",
				"TEACHER_BLACK",
				"TEACHER_ASIAN",
				"TEACHER_LATIN"
			};

			/// <summary>Classroom tile characters of the pre-k classroom (named like the teacher prefabs).</summary>
			public static readonly List<string> PreKClassroomCharactersSpriteNames = new List<string>
			{
				"TeacherCaucasianK",
				"TeacherAfricanK",
				"TeacherAsianK",
				"TeacherHispanicK"
			};

			/// <summary>Classroom tile characters of the first-grade classroom.</summary>
			public static readonly List<string> FirstGradeClassroomCharactersSpriteNames = new List<string>
			{
				"TeacherCaucasian1st",
				"TeacherAfrican1st",
				"TeacherAsian1st",
				"TeacherHispanic1st"
			};
		}
	}
}
