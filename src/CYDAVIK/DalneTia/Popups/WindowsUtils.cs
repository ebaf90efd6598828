using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Helpers for finding parts of a popup.
    /// </summary>
    public static class WindowsUtils
    {
        /// <summary>
        /// The component of type T on the first descendant (active or not) of root named childName, or null.
        /// </summary>
        public static T FindELAChild<T>(GameObject root, string childName) where T : Component
        {
            if (root == null)
            {
                return null;
            }

            foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
            {
                if (child.name == childName)
                {
                    T component = child.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }

            return null;
        }
    }
}
