/*
 * Builds a subpage's button list at runtime from a prefab and swaps the header image for the
 * current language. Initialize must store the payload before SetContent runs. SetContent clears
 * the container, adds one prefab copy per content entry, fills its UIItemCell, binds its click and
 * sets the title audio. The header image reloads through ReplaceSprite whenever SetContent,
 * Translate or TranslateBack runs. A click pauses the title audio and runs a LandingPageIC for the
 * selected cell.
 */
using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Sprites;
using CYDAVIK.BasicsSubpages.Utils;

namespace CYDAVIK.BasicsSubpages.V1
{
	public class DynamicSubpageView : BindedObject, IListener, IMonoListener<LandingPageOC>, ITranslator, ISubpage
	{
		private static SubpageView m_instance;

		public GameObject m_container;
		public GameObject m_itemPrefab;
		public Image m_header;
		public List<GameObject> m_items = new List<GameObject>();

		private BasicsSubpageInfoPayload m_payload;

		[SerializeField]
		private SpritesManager m_spriteManager;

		public static SubpageView Instance
		{
			get { return m_instance; }
			set { m_instance = value; }
		}

		public void Initialize (BasicsSubpageInfoPayload p_payload)
		{
			m_payload = p_payload;
		}

		void Awake()
		{
			// Registers for language changes so the translation manager can call Translate and
			// TranslateBack. OnDestroy removes the registration so a destroyed view is not called.
			TranslationManager.instance.AddObserver (this);
		}

		void OnDestroy()
		{
			TranslationManager.instance.RemoveObserver (this);
		}

		private void ToggleTranslation(Language language)
		{
			if (m_payload.headerTitle != null)
			{
				StartCoroutine(ReplaceSprite( "BasicsSubpage/" + m_payload.headerTitle, language ));
			}
		}

		private System.Collections.IEnumerator ReplaceSprite( string p_filePath, Language language )
		{
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";

			string filePath = System.IO.Path.Combine (device_path, "locales");
			filePath = System.IO.Path.Combine (filePath, LanguageToString.languageToString [language]);
			filePath = System.IO.Path.Combine (filePath, p_filePath);

			Texture2D result = null;
			if (filePath.Contains("://"))
			{
				WWW www = new WWW(filePath);
				yield return www;
				if (www.texture == null)
				{
					Debug.LogError(www.error);
				}
				result = www.texture;
				www.Dispose();
			}

			if (result != null)
			{
				// The new sprite covers the whole texture, with its pivot at the centre.
				Sprite newSprite = Sprite.Create(result, new Rect(0, 0, result.width, result.height), new Vector2(0.5f, 0.5f));
				// The previous sprite is destroyed before the swap so that each language change
				// leaves no unused sprite behind. When the load gives no texture, the old sprite
				// stays.
				Destroy (m_header.sprite);
				m_header.sprite = newSprite;
			}
		}

		public void SetTitleString (string p_title)
		{
		}
			
		public float HandleOC (LandingPageOC command)
		{
			return 0f;
		}

		public void SetContent (IList<BasicsSubpageContent> p_list)
		{
			int l_index = 0;
			SubpageTitleSound l_titleSound = null;

			// Unity destroys objects at the end of the frame, so the old items are still children
			// while the new ones are added.
			DestroyAllChildren (m_container.transform);

			if ((l_titleSound = gameObject.GetComponent<SubpageTitleSound> ()) == null)
			{
				l_titleSound = gameObject.AddComponent<SubpageTitleSound> ();
			}
			// The audio key is the subpage name plus _title, and the subpage name is the tag.
			l_titleSound.SetAudio (m_payload.subpageName + "_title", m_payload.subpageName);

			foreach (BasicsSubpageContent l_item in p_list)
			{
				GameObject l_newInstance = GameObject.Instantiate (m_itemPrefab);
				// Passing false keeps the prefab's local layout instead of its world position.
				l_newInstance.transform.SetParent (m_container.transform, false);

				SetParams (l_newInstance, l_item);
				// Named Item to match the BindedHandlerForButton key on OnButtonClicked.
				l_newInstance.name = "Item";
				SubcribeButons (l_newInstance.transform, null, true);

				// The prefab needs a child named Image. The sprite is looked up by file name
				// alone, so a buttonImage of icons/cat.png asks the sprite manager for cat.
				l_newInstance.transform.FindChild("Image").GetComponent<Image>().sprite = m_spriteManager.GetSprite(System.IO.Path.GetFileNameWithoutExtension(l_item.buttonImage));
				if (l_newInstance.GetComponentInChildren<Text> () != null)
				{
					// Only the first letter is upper-cased, so colors becomes Colors; an empty
					// headerTitle leaves the text empty.
					string l_str = l_item.headerTitle;
					l_newInstance.GetComponentInChildren<Text> ().text = l_str.Length > 0 ? l_str[0].ToString().ToUpper() + l_str.Substring (1, l_str.Length - 1) : l_str;
				}

				l_index++;
			}

			Language l_language = TranslationManager.instance.currentLanguage;
			if (m_payload.headerTitle != null)
			{
				Debug.Log( "Language set content " + l_language );
				ToggleTranslation(l_language);
			}
		}

		public void Translate() 
		{
			ToggleTranslation(TranslationManager.instance.localizedLanguage);
		}

		public void TranslateBack()
		{
			ToggleTranslation(TranslationManager.instance.defaultLanguage);
		}

		private void DestroyAllChildren (Transform p_parent)
		{
			foreach (Transform l_child in p_parent)
			{
				GameObject.Destroy (l_child.gameObject);
			}
		}

		/// <summary>
		/// Copies the content entry onto the item's UIItemCell so the click handler can read it
		/// back. The prefab must carry a UIItemCell.
		/// </summary>
		private void SetParams (GameObject p_instance, BasicsSubpageContent p_subpage)
		{
			UIItemCell l_item = p_instance.GetComponent<UIItemCell> ();

			l_item.subId = p_subpage.id;
			l_item.subTitle = p_subpage.title;
			l_item.subButtonImage = p_subpage.buttonImage;
			l_item.subNavigationId = p_subpage.navigationId;
			l_item.subActivityID = p_subpage.activityID;
			l_item.subURL = p_subpage.URL;
			l_item.subLinkType = p_subpage.linkType;
			l_item.subGroupActivityName = p_subpage.groupActivityName;
			l_item.subEventType = p_subpage.eventType;
			l_item.subAnalyticsId = p_subpage.analyticsId;
			l_item.subSoundHover = p_subpage.GetSoundHover();
		}

		[BindedHandlerForButton ("Item")]
		public void OnButtonClicked ()
		{
			// Needs the SubpageTitleSound that SetContent adds.
			gameObject.GetComponent<SubpageTitleSound> ().Pause ();

			// The clicked item is found as the EventSystem's selected object rather than passed
			// in, so one handler serves every item.
			UIItemCell l_item = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell> ();

			string l_strTitle = l_item.subTitle;
			// The title is upper-cased before LandingPageIC receives it.
			Facade.instance.Run( new LandingPageIC ( l_strTitle.ToUpper(), l_item ) );
		}
	}
}
