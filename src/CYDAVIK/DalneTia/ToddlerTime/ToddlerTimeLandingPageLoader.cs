/*
 * On Start, sets the additional content source and loads the ToddlerTimeCompoundUI prefab, then
 * initializes a ToddlerTimeLandingPage controller on the instance. A failed load or missing object
 * only logs an error.
 */
using UnityEngine;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.DalneTia.ToddlerTime
{
	public class ToddlerTimeLandingPageLoader : BasePageLoader
	{
		public static readonly string PREFAB_NAME = "Pages/ToddlerTimeCompoundUI";
		public static readonly string ADDITIONAL_CONTENT_NAME = "ToddlerTime/ToddlerTimeAdditionalContent";

		private void Start()
		{
			// Set before the prefab request, so it is already assigned when the load callback
			// initializes the controller.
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
			
			InitControllerOfType<ToddlerTimeLandingPage>(obj);
		}
	}
}
