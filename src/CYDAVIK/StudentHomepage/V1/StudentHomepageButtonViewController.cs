/*
 * Binds one button view to its behaviour and picks the button's alternative sprites by button type
 * and school. Init gives the behaviour its view and market location, sends it a sprite key/value
 * pair, and then initialises the view one frame later. Only the CLASSROOM type gets sprite names.
 * These come from the home page payload's teacher, a saved or random teacher, or a random
 * character when there is no payload.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Core.V1.Utils;
    using UnityEngine;

    public class StudentHomepageButtonViewController : MonoBehaviour
    {
        //******************************************************************************//
        // SERIALIZE FIELDS
        //******************************************************************************//
        #region Serialize Fields

        [SerializeField]
        private StudentHomepageButtonView m_view;

        [SerializeField]
        private StudentHomepageButtonBehaviour m_behaviour;

        [SerializeField]
        private StudentHomepageButtonType m_buttonType = StudentHomepageButtonType.BASICS;

        #endregion Serialize Fields

        /// <summary>
        /// Returns the first controller of the given type among those returned by
        /// FindObjectsOfType, or null if none match.
        /// </summary>
        public static StudentHomepageButtonViewController Find(StudentHomepageButtonType buttonType)
        {
            var controllers = FindObjectsOfType<StudentHomepageButtonViewController>();

            for (int i = 0; i < controllers.Length; i++)
            {
                if (controllers[i].m_buttonType == buttonType)
                {
                    return controllers[i];
                }
            }

            return null;
        }

        public void Init(School schoolType, MarketLocation marketLocation)
        {
            // Does nothing unless both view and behaviour are assigned.
            if (m_view != null && m_behaviour != null)
            {
                m_behaviour.view = m_view;
                m_behaviour.Init(marketLocation);
                m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(m_buttonType, schoolType));

                StartCoroutine(InitView(m_behaviour));
            }
        }

        private IEnumerator InitView(StudentHomepageButtonBehaviour behaviour)
        {
            // Waits one frame, so the view's Init runs after the behaviour's Init and its sprite
            // change.
            yield return null;

            m_view.Init(behaviour);
        }

        public void UpdateSprites(School schoolType)
        {
            m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(m_buttonType, schoolType));
        }

        /// <summary>
        /// Returns a pair whose key and value are both null for every type except CLASSROOM, and
        /// for any school that the classroom lookup does not handle.
        /// </summary>
        private KeyValuePair<string, string> GetSpriteNamesByButtonType(StudentHomepageButtonType buttonType, School schoolType)
        {
            string newKey = null;
            string newValue = null;

            switch (buttonType)
            {
                case StudentHomepageButtonType.CLASSROOM:
                    GetClassroomTeacherSpriteNames(schoolType, out newKey, out newValue);

                    break;

                default:
                    // there are no alternative sprites
                    break;
            }

            return new KeyValuePair<string, string>(newKey, newValue);
        }

        private void GetClassroomTeacherSpriteNames(School schoolType, out string key, out string value)
        {
            var homepagePayload = StudentHomepageControl.homepagePayload;

            key = null;
            value = null;

            // Without a payload, the character is picked at random for PRE_K or FIRST_GRADE,
            // independently on each call, and no teacher is saved.
            if (homepagePayload == null)
            {
                if (schoolType == School.PRE_K)
                {
                    key = "classroom_k_images_student_homepage";
                    value = GetRandomFromList(Constants.Homepage.PreKClassroomCharactersSpriteNames);
                }

                if (schoolType == School.FIRST_GRADE)
                {
                    key = "classroom_1_images_student_homepage";
                    value = GetRandomFromList(Constants.Homepage.FirstGradeClassroomCharactersSpriteNames);
                }
            }
            else
            {
                if (homepagePayload.m_teacher == "TEACHER_INTERNATIONAL")
                {
                    return;
                }

                var teacher = homepagePayload.m_teacher;

                // For TEACHER_RANDOM, the last saved teacher is reused, so repeated calls keep the
                // same teacher once one has been saved.
                if (homepagePayload.m_teacher == "TEACHER_RANDOM")
                {
                    var isTeacherSaved = ClassroomSaveState.GetLastTeacher(out teacher);

                    if (!isTeacherSaved)
                    {
                        teacher = GetRandomFromList(Constants.Homepage.ClassroomTeacherCharacterKeys);
                    }
                }

                // The chosen teacher is saved even when it is not in the key list. In that case no
                // sprite name is set.
                ClassroomSaveState.SaveTeacher(teacher);

                // The index into the teacher keys is used directly on the sprite name lists, so
                // those lists must line up with the keys and be at least as long. For example, a
                // teacher at index 2 selects the third sprite name.
                var teacherIndex = Constants.Homepage.ClassroomTeacherCharacterKeys.FindIndex(instance => instance == teacher);

                if (teacherIndex >= 0)
                {
                    if (schoolType == School.PRE_K)
                    {
                        key = "classroom_k_images_student_homepage";
                        value = Constants.Homepage.PreKClassroomCharactersSpriteNames[teacherIndex];
                    }

                    if (schoolType == School.FIRST_GRADE)
                    {
                        key = "classroom_1_images_student_homepage";
                        value = Constants.Homepage.FirstGradeClassroomCharactersSpriteNames[teacherIndex];
                    }
                }
            }
        }

        private T GetRandomFromList<T>(List<T> list)
        {
            // A new System.Random is created on every call. An empty list makes the indexing
            // throw.
            var randomizer = new System.Random();

            var index = randomizer.Next(list.Count);

            return list[index];
        }
    }
}
