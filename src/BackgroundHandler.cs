/*
 * Persists one component across scene loads. On its own Start and on every later scene load, it
 * switches each active camera to clear depth only, except when the active scene's name starts with
 * "InitBefore".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundHandler : MonoBehaviour {
	public static BackgroundHandler instance { get; private set; }

	void Awake () 
	{
		if (instance != null) 
		{
			// A newer instance wins. The older one's object is destroyed, and its OnDestroy
			// removes its own scene-load handler.
			Destroy(instance.gameObject);
		}

		instance = this;

		DontDestroyOnLoad(gameObject);

		SceneManager.sceneLoaded += OnLevelLoaded;
	}

	void Start()
	{
		SetAllCameraClearFlags ();
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLevelLoaded;
	}

	private void OnLevelLoaded (Scene scene, LoadSceneMode mode)
	{
		SetAllCameraClearFlags ();
	}

	private void SetAllCameraClearFlags()
	{
		if (SceneManager.GetActiveScene ().name.StartsWith ("InitBefore"))
		{
			return;
		}

		Camera[] cameraList = FindObjectsOfType<Camera> ();

		foreach (Camera camera in cameraList)
		{
			camera.clearFlags = CameraClearFlags.Depth;
		}
	}
}
