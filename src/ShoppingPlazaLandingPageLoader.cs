/*
 * Requests the shopping plaza landing UI prefab when the scene starts. On success it sets the
 * additional-content path and attaches a ShoppingPlazaLandingPage controller to the instantiated
 * object. On failure it logs the bundle name and stops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assets.V2;

public class ShoppingPlazaLandingPageLoader : BasePageLoader
{
	#region Static Variables
	public static readonly string PREFAB_NAME = "Pages/ShoppingPlazaLandingUI";
	public static readonly string ADDITIONAL_CONTENT = "ShoppingPlaza/ShoppingPlazaAdditionalContent";
	#endregion

	#region Object Generating Method
	private void Start()
	{
		BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
	}

	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
	{
		if (!isSuccess || obj == null)
		{
			Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
			return;
		}

		// Assigned before InitControllerOfType, so the path is in place when the page controller
		// is created.
		m_additionalContentJson = ADDITIONAL_CONTENT;
		InitControllerOfType<ShoppingPlazaLandingPage>(obj);
	}
	#endregion
}
