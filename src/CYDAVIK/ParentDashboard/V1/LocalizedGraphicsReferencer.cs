using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class LocalizedGraphicsReferencer : MonoBehaviour
    {
        /// <summary>
        /// The paths to set, like ProfileContent, ProfileHeader/Title, etc.. It must match up in 1:1 ratio with the assets array.
        /// </summary>
        public string[] pathsToSetAssetReference;

        /// <summary>
        /// The assets to load in, like header_nativemy_childs_profile, header_native_settings.png, etc.. It must match up 
        /// in a 1:1 ratio with the paths array.
        /// </summary>
        public Sprite[] assets;

        /// <summary>
        /// Makes sure that the instance of this class is setup correctly so we can set the loads on a designer side. We just want
        /// this to return a bool so if the instance is null we can do some different logic about that!
        /// </summary>
        /// <param name="instance">A valid instance to this class.</param>
        /// <returns>True on valid instance, false on null instance.</returns>
        public static bool IsValid(LocalizedGraphicsReferencer instance)
        {
            if (instance == null)
            {
                Debug.LogError(string.Format("This is not a valid instance because the instance is null!"));
                return false;
            }

            if (instance.pathsToSetAssetReference.Length != instance.assets.Length)
            {
                Debug.LogError(string.Format("This is not a valid instance! The array lengths must map 1:1 in size! Current size of pathsToSetAssetReference: {0}, current size of assets: {1}",
                    instance.pathsToSetAssetReference.Length, instance.assets.Length));
                return false;
            }

            return true;
        }
    }
}
