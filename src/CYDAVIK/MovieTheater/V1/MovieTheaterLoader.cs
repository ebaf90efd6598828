/*
 * Loader of the MovieTheater scene: instantiates the theater page prefab and puts its MovieTheaterPage controller
 * on it, with the page's additional content (its category buttons).
 */
using UnityEngine;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterLoader : BasePageLoader
    {
        public static readonly string PREFAB_NAME = "Pages/MovieTheaterUI";
        public static readonly string ADDITIONAL_CONTENT_NAME = "MovieTheater/MovieTheaterAdditionalContent";

        private void Start()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, sender: this);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<MovieTheaterPage>(obj);
        }
    }
}
