/*
 * Entry point for the book reader scene. On Awake it takes the cid from the scene loader's
 * navigation parameters, or falls back to a fixed default. It then creates the content manager and
 * asks BookPlayer.Create to load that book. Success is only logged, while an error is logged and
 * the spinner is hidden.
 */
using System;

using UnityEngine;

using CYDAVIK.Core.V1.Scenes;

using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.BookPlayerUI.V1.UI;


public class BookPlayerMainController : MonoBehaviour
{
	public GameObject m_BooksContainer;

	public string m_CID;

	private void Awake()
	{
		if(SceneLoader.instance != null && SceneLoader.instance.navigateParametersObject != null)
		{
			OnActivityStart(SceneLoader.instance.navigateParametersObject);
		}
		else
		{
			OnActivityStart(null);
		}
	}

	private void OnActivityStart(CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject p_navigateParameters)
	{
		if (SceneLoader.instance != null && SceneLoader.instance.navigateParameters.ContainsKey("cid"))
		{
			m_CID = SceneLoader.instance.navigateParameters["cid"];
		}
		else
		{
			// Used when there is no scene loader or no cid in its navigation parameters.
			m_CID = "21645";
		}

		Debug.Log("OnActivityStart, CID = " + m_CID);
		// Must run before LoadBook, since BookPlayer.Create calls BookContentManager.instance.
		BookContentManager.Create();
		LoadBook();
	}

	public void LoadBook()
    {
		CYDAVIK.BookPlayer.V1.Book.BookPlayer.Create(m_CID, OnLoadSuccess, OnLoadError, OnBookUnload);
	}


	private void OnLoadSuccess()
    {
		Debug.Log("BookLoaded with success");
    }

	private void OnLoadError(System.Exception e)
    {
		Debug.LogException(e);
		LoadingSpinner.Hide();
	}

	private void OnBookUnload()
    {
    }
}
