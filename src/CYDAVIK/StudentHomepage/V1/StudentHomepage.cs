using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// Marks the root of the student homepage UI; popups of the homepage tiles open under it.
    /// </summary>
    public class StudentHomepage : MonoBehaviour
    {
    }
}
