/*
 * Loads the keyboard prefab, creates an instance of it and slides it in and out of view.
 * LoadBundle must run first: it loads the prefab from Resources into the static KeyboardObject,
 * and only does so when that field is empty. Create copies that prefab, records the gate key in
 * the static CURRENT_GATE_KEY, which other views read, and calls Show. Show and Hide tween the
 * container's local Y between two marker transforms. Destroying any Keyboard instance clears
 * KeyboardObject, so LoadBundle must run again before the next Create.
 */
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using DG.Tweening;
using CYDAVIK.WebServices.V1;

public class Keyboard : MonoBehaviour 
{
	/// <summary>
	/// Shared prefab that Create copies. It stays null until LoadBundle runs.
	/// </summary>
	public static GameObject KeyboardObject;
	public static string CURRENT_GATE_KEY;

	/// <summary>
	/// Container that slides; its local Y is the animated value.
	/// </summary>
	[SerializeField]
	private Transform m_container;

	/// <summary>
	/// Marker for the hidden, off-screen position.
	/// </summary>
	[SerializeField]
	private Transform m_containerMoveFrom;

	/// <summary>
	/// Marker for the visible position.
	/// </summary>
	[SerializeField]
	private Transform m_containerMoveTo;

	/// <summary>
	/// Duration in seconds for both the Show and Hide tweens.
	/// </summary>
	[SerializeField]
	private float m_keyboardTweenTime = 1.2f;


	private const string PREFAB_NAME = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/sp_keyboard/Keyboard";
	private const string INSTANCE_NAME = "Keyboard";
	private const string BUNDLE_NAME = "sp_keyboard";

	public static Keyboard Create (string gateKey)
	{		
        // Stored statically so that views in the new instance, such as KeyLabelsView, can read the
        // gate key.
        CURRENT_GATE_KEY = gateKey;
        GameObject obj = GameObject.Instantiate (KeyboardObject);
		obj.name = INSTANCE_NAME;
		Keyboard kb = obj.GetComponent<Keyboard>();
		kb.Show();
		return kb;
	}

	public void Hide()
	{
		// Stops every playing sound before the keyboard slides away.
		UnityAudioPlayerController.instance.StopAllSounds(false);

		var currentRect = m_container.GetComponent<RectTransform>();
		var moveFromRect = m_containerMoveFrom.GetComponent<RectTransform>();
		var moveToRect = m_containerMoveTo.GetComponent<RectTransform>();

		if(currentRect != null && moveFromRect != null && moveToRect != null)
		{
			// Snaps to the visible position first, so the slide out always starts from there, even
			// if a Show tween was still running.
			currentRect.localPosition = moveToRect.localPosition;
			// The object is deactivated only when the tween finishes, so it stays visible while it
			// moves.
			m_container.DOLocalMoveY(moveFromRect.localPosition.y, m_keyboardTweenTime).OnComplete(() => gameObject.SetActive(false));
		}
		else
		{
			Debug.LogError("Could not tween keyboard position.");
			// Without the markers there is no animation and the keyboard hides at once.
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		// Activated before the tween so the slide in can be seen.
		gameObject.SetActive(true);

		var currentRect = m_container.GetComponent<RectTransform>();
		var moveFromRect = m_containerMoveFrom.GetComponent<RectTransform>();
		var moveToRect = m_containerMoveTo.GetComponent<RectTransform>();

		if(currentRect != null && moveFromRect != null && moveToRect != null)
		{
			// Kills any running Hide tween without completing it, so its OnComplete cannot
			// deactivate the keyboard after it has been shown.
			m_container.DOKill();
			currentRect.localPosition = moveFromRect.localPosition;
			m_container.DOLocalMoveY(moveToRect.localPosition.y, m_keyboardTweenTime);
		}
		else
		{
			Debug.LogError("Could not tween keyboard position.");
		}
	}

	/// <summary>
	/// The keyboard needs only one bundle.
	/// </summary>
	public static string[] GetBundleKeys() 
	{
		return new string [] { BUNDLE_NAME };
	}

	/// <summary>
	/// The response argument is not read; the prefab is loaded from Resources only when it is not
	/// already cached.
	/// </summary>
	public static void LoadBundle (CYDAVIKWebServicesResponse<MultiBundlePathPayload> response = null) 
	{				
        if (KeyboardObject == null)
        {
            KeyboardObject = Resources.Load<GameObject>(PREFAB_NAME);
            Debug.LogError(KeyboardObject);
        } 
	}
    
	/// <summary>
	/// Clears the shared prefab reference, forcing a reload through LoadBundle.
	/// </summary>
	private void OnDestroy()
	{
		KeyboardObject = null;
	}
}
