using UnityEngine;

namespace CYDAVIK.DalneTia.Shell
{
    public static class ShellTransformExtensions
    {
        /// <summary>
        /// The child or grandchild named childName (children are searched first), or null.
        /// </summary>
        public static Transform FindInTwoLevelChild(this Transform parent, string childName)
        {
            Transform found = parent.Find(childName);
            if (found != null)
            {
                return found;
            }

            foreach (Transform child in parent)
            {
                found = child.Find(childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
