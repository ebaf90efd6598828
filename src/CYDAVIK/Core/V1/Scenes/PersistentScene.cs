/*
 * Marks the root of a page kept by PersistentScenesContainer; such pages log their page view when
 * they are shown (OnEnable) rather than when their content arrives.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public class PersistentScene : MonoBehaviour
    {
    }
}
