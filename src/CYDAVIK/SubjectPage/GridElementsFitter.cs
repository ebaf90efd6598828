using UnityEngine;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// Sits on the activity grid; the subject page keeps a reference to it in the prefab.
    /// </summary>
    public class GridElementsFitter : MonoBehaviour
    {
    }
}
