/*
 * Static factory for teacher objects. It maps a type string to TeacherType, picking a random one
 * of the first four when the string is not recognised, and saves the resolved string. It then
 * builds a prefab name from the type plus a grade suffix and loads an instance from that grade's
 * bundle. The loaded instance is placed, initialised through Teacher.Init and handed to the
 * caller's callback. For example, TEACHER_ASIAN with PRE_K loads "TeacherAsianK".
 */
using System;
using System.Text;
using UnityEngine;
using GAF.Core;
using GAF.Assets;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Classroom.V1
{
	public sealed class TeacherManager
	{

		//////////////////////////////////////////
		#region CONSTANTS

		private const int US_TYPES = 4;
		
		#endregion

		/// <summary>
		/// The first four members' numeric values line up with the indices of m_teachers and
		/// m_teacherTypeStrings; the random paths cast an index of 0 to 3 straight into this enum.
		/// </summary>
		public enum TeacherType
		{
			TEACHER_WHITE,
			TEACHER_BLACK,
			TEACHER_ASIAN,
			TEACHER_LATIN,
			TEACHER_RANDOM,
			TEACHER_INTERNATIONAL
		}

		private bool m_isAnimationPlaying;

		// the full list of US teachers available
		private static readonly string[] m_teachers = new string[]
		{
			"TeacherCaucasian",
			"TeacherAfrican",
			"TeacherAsian",
			"TeacherHispanic"
		};

		// the type names matching each US teacher
		private static readonly string[] m_teacherTypeStrings = new string[]
		{
			"TEACHER_WHITE",
			"TEACHER_BLACK",
			"TEACHER_ASIAN",
			"TEACHER_LATIN",
		};

		/// <summary>
		/// Any string not listed, including "TEACHER_RANDOM" and null, falls through to a random
		/// pick.
		/// </summary>
		public static void Create(string teacherType, Classroom.Type classroomType, 
			RectTransform parent, string teacherAudio, Action<Teacher> teacherReturn)
		{
			TeacherType type;
			if (teacherType == "TEACHER_WHITE")
			{
				type = TeacherType.TEACHER_WHITE;
			}
			else if (teacherType == "TEACHER_BLACK")
			{
				type = TeacherType.TEACHER_BLACK;
			}
			else if (teacherType == "TEACHER_ASIAN")
			{
				type = TeacherType.TEACHER_ASIAN;
			}
			else if (teacherType == "TEACHER_LATIN")
			{
				type = TeacherType.TEACHER_LATIN;
			}
			else if (teacherType == "TEACHER_INTERNATIONAL")
			{
				type = TeacherType.TEACHER_INTERNATIONAL;
			}
			else
			{
				// Range with ints excludes the upper bound, so typeIndex is 0 to 3.
				int typeIndex = UnityEngine.Random.Range(0, US_TYPES);
				type = (TeacherType)typeIndex;
				// Overwrites the string so the saved value names the concrete teacher rather than
				// the request.
				teacherType = m_teacherTypeStrings[typeIndex];
			}

			ClassroomSaveState.SaveTeacher(teacherType);
			Create(type, classroomType, parent, teacherAudio, teacherReturn);
		}

		private static void Create(TeacherManager.TeacherType teacherType, Classroom.Type classroomType,
			RectTransform parent, string teacherAudio, Action<Teacher> teacherReturn)
		{
			StringBuilder prefabNamebuilder = new StringBuilder();

			switch (teacherType)
			{
				case TeacherManager.TeacherType.TEACHER_WHITE:
					prefabNamebuilder.Append(m_teachers[0]);
					break;
				case TeacherManager.TeacherType.TEACHER_BLACK:
					prefabNamebuilder.Append(m_teachers[1]);
					break;
				case TeacherManager.TeacherType.TEACHER_ASIAN:
					prefabNamebuilder.Append(m_teachers[2]);
					break;
				case TeacherManager.TeacherType.TEACHER_LATIN:
					prefabNamebuilder.Append(m_teachers[3]);
					break;
				case TeacherManager.TeacherType.TEACHER_INTERNATIONAL:
					prefabNamebuilder.Append("TeacherInternational");
					break;
				case TeacherManager.TeacherType.TEACHER_RANDOM:
					int typeIndex = UnityEngine.Random.Range(0, US_TYPES);
					prefabNamebuilder.Append(m_teachers[typeIndex]);
					break;
			}

			// Grades other than these two add no suffix, leaving only the teacher name.
			switch (classroomType)
			{
				case Classroom.Type.PRE_K:
					prefabNamebuilder.Append("K");
					break;
				case Classroom.Type.FIRST_AND_SECOND_GRADE:
					prefabNamebuilder.Append("1st");
					break;
				default:
					break;
			}

			Action<GameObject> onTeacherLoaded = (teacher) =>
			{
				ClassroomControl control = ClassroomControl.Find();
				Classroom classroom = (control != null) ? control.GetClassroom() : null;
				Transform placeholder = (classroom != null) ? classroom.m_teacherPlaceholder : null;

				// A classroom placeholder takes priority; otherwise a fixed offset under parent is
				// used, depending on which prefab was named.
				if (placeholder != null)
				{
					teacher.transform.SetParent(placeholder);
					teacher.transform.localPosition = Vector3.zero;
				}
				else
				{
					teacher.transform.SetParent(parent);
					string nameString = prefabNamebuilder.ToString();
					if (nameString.Contains("TeacherAfrican") || nameString.Contains("TeacherCaucasian"))
					{
						teacher.transform.localPosition = new Vector3(-443, 295, -30);
					}
					else
					{
						teacher.transform.localPosition = new Vector3(-459, 295, -30);
					}
				}

				teacher.transform.localScale = Vector3.one;

				//reference to TeacherScript
				Teacher teacherScript = teacher.GetComponent<Teacher>();
				// Init runs before the caller gets the Teacher, so its audio preload has already
				// started.
				teacherScript.Init(teacherAudio, teacherType);
				teacherReturn(teacherScript);
			};

			LoadTeacher(classroomType, prefabNamebuilder.ToString(), onTeacherLoaded);
		}

		/// <summary>
		/// Unlisted grades log and return null, which LoadTeacher passes on as the package name.
		/// </summary>
		public static string ClassRoomTypeToPackageName(Classroom.Type type)
		{
			if (type == Classroom.Type.FIRST_AND_SECOND_GRADE)
			{
				return Classroom.BUNDLE_1ST_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.PRE_K)
			{
				return Classroom.BUNDLE_K_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.INT_A)
			{
				return Classroom.BUNDLE_INTA_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.INT_B)
			{
				return Classroom.BUNDLE_INTB_PACKAGE_NAME;
			}
			else
			{
				Debug.Log("Grade does not support.");
				return null;
			}
		}

		private static void LoadTeacher(Classroom.Type type, string prefabName, Action<GameObject> onTeacherLoaded)
		{
			BundleStorage.GetGameObjectCallback a = delegate (bool success, GameObject go, CYDAVIK.Assets.V2.AssetBundleRequest request)
			{
				// On failure only an error is logged, so onTeacherLoaded and the caller's callback
				// never run.
				if (!success || go == null)
				{
					Debug.LogError("Teacher prefab could not be loaded: " + prefabName);
					return;
				}
				onTeacherLoaded(go);
			};

			BundleStorage.instance.GetInstantiatedGameObject(ClassRoomTypeToPackageName(type), a, prefabName);
		}
		
	}
}
