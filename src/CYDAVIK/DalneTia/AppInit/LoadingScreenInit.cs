/*
 * Shows a loading screen prefab chosen by market location at start: the US market loads the US
 * prefab, and every other market loads the international one. If the chosen prefab fails to load,
 * it falls back to the US prefab. For a non-US screen it then starts two coroutines that read
 * localized images for the current language from the packaged application assets. Each coroutine
 * puts its image into the first matching Image child of the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using CYDAVIK.Core.V1.UI;
using System.Collections;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.DalneTia.AppInit
{
	public class LoadingScreenInit : MonoBehaviour
	{
		private const string US_LOADING_SCREEN_PREFAB_NAME = "load_screen_US";

		// Use this for initialization
		void Start ()
		{	
			// Any market other than US maps to "INTL", so the name is either "load_screen_US" or
			// "load_screen_INTL".
			string marketLocation = ((MarketLocation)MarketAndLanguage.GetMarketLocation () != MarketLocation.US) ? "INTL" : "US";
			string LoadScreenToLoad = "load_screen_" + marketLocation;

			Object loadScreenPrefab = Resources.Load (LoadScreenToLoad);
			if (loadScreenPrefab == null)
			{
				Debug.LogError ("Can not load loading screen " + LoadScreenToLoad + " correctly");

				Debug.Log ("Load default loading screen");
				loadScreenPrefab = Resources.Load (US_LOADING_SCREEN_PREFAB_NAME);
				LoadScreenToLoad = US_LOADING_SCREEN_PREFAB_NAME;
			}

			GameObject go = Instantiate (loadScreenPrefab) as GameObject;

			// This compares the prefab name rather than the market. A failed international load
			// has already reset the name to the US prefab, so localization is skipped in that case
			// too.
			if (LoadScreenToLoad != US_LOADING_SCREEN_PREFAB_NAME)
			{
				StartCoroutine (LocalizeELATextImage (go));
				StartCoroutine (LocalizeDotImage (go));
			}
		}

		private IEnumerator LocalizeDotImage(GameObject go)
		{
			// The jar:file URL with the ! separator addresses the assets folder inside the Android
			// package. The final path is locales/<language name>/LoadingScreen/dot.png under it.
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			string filePath = Path.Combine (device_path, "locales");
			filePath = Path.Combine (filePath, LanguageToString.languageToString[TranslationManager.instance.localizedLanguage]);
			filePath = Path.Combine (filePath, "LoadingScreen/dot.png");

			Texture2D texture = null;

			if (filePath.Contains ("://"))
			{
				WWW www = new WWW (filePath);
				yield return www;
				texture = www.texture;
				www.Dispose ();
			}

			if (texture != null)
			{
				// Only the first child named dot that has an Image gets the sprite, using the
				// whole texture with a centred pivot, and that child is then activated.
				Transform[] tList = go.transform.FindChildrenWithName ("dot", true);
				foreach (Transform t in tList)
				{
					if (t.GetComponent<Image> () != null)
					{
						t.GetComponent<Image> ().sprite = Sprite.Create (texture,
							new Rect (0, 0, texture.width, texture.height),
							new Vector2 (0.5f, 0.5f));
						t.gameObject.SetActive (true);
						break;
					}
				}
			}
		}

		private IEnumerator LocalizeELATextImage(GameObject go)
		{
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			string filePath = Path.Combine (device_path, "locales");
			filePath = Path.Combine (filePath, LanguageToString.languageToString[TranslationManager.instance.localizedLanguage]);
			filePath = Path.Combine (filePath, "LoadingScreen/ela_text.png");

			Texture2D texture = null;

			if (filePath.Contains ("://"))
			{
				WWW www = new WWW (filePath);
				yield return www;
				texture = www.texture;
				www.Dispose ();
			}

			if (texture != null)
			{
				Transform[] tList = go.transform.FindChildrenWithName ("ela_text", true);
				foreach (Transform t in tList)
				{
					if (t.GetComponent<Image> () != null)
					{
						t.GetComponent<Image> ().sprite = Sprite.Create (texture,
							new Rect (0, 0, texture.width, texture.height),
							new Vector2 (0.5f, 0.5f));
						t.gameObject.SetActive (true);
						break;
					}
				}
			}
		}
	}
}
