/*
 * Fills a fixed set of pre-placed subpage buttons from a content list, setting each button's text,
 * translation and hover audio handler, plus the page's title audio. A selected button's click
 * becomes an analytics event and a LandingPageIC. Initialize must give the view its payload first,
 * because SetContent, and OnDestroy through Clean2DSound, read the subpage name. SetContent also
 * hooks the container's ScrollRect so that scrolling shows the scrollbar, which then fades out
 * after scrolling stops. Subclasses change the click event by overriding GetAnalytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.BasicsSubpages;
using CYDAVIK.BasicsSubpages.Utils;
using Core.Localization.LinguaFranca.Runtime;
using DG.Tweening;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

public class SubpageView : BindedObject, IListener, IMonoListener<LandingPageOC>, ISubpage
{
	private static SubpageView m_instance;
	
	public GameObject m_container;
	[SerializeField]
	[TranslationKeyIsValueInInspector("Basics Subpages")]
	private Text m_title;

	protected BasicsSubpageInfoPayload m_payload;
	public List<GameObject> m_items = new List<GameObject>();

	private CanvasGroup m_canvasGroupScrollbar;

	public static SubpageView Instance
	{
		get { return m_instance; }
		set { m_instance = value; }
	}

	public void Initialize (BasicsSubpageInfoPayload p_payload)
	{
		m_payload = p_payload;
	}

	public float HandleOC (LandingPageOC command)
	{
		return 0f;
	}

	public void SetContent (IList<BasicsSubpageContent> p_list)
	{
		int l_index = 0;
		Language l_language = TranslationManager.instance.currentLanguage;
		foreach (BasicsSubpageContent l_item in p_list)
		{
			// Items are reused by position from m_items, so the list must not be longer than
			// m_items. Slots past the list's end keep whatever they held.
			GameObject l_newInstance = m_items [l_index].gameObject;
			SetParams (l_newInstance, l_item);
			l_newInstance.name = "Item";
			ReplaceComponent(l_item, l_newInstance);
			SubcribeButons (l_newInstance.transform);

			if (l_newInstance.GetComponentInChildren<Text> () != null)
			{
				// In the MARKET_H_US market the header title is not written into the text, so the
				// text the item already shows stays.
				if (AppData.Market != MarketInfo.US)
				{
					string l_str = l_item.headerTitle;
					l_newInstance.GetComponentInChildren<Text> ().text = l_str.Length > 0 ? l_str[0].ToString().ToUpper() + l_str.Substring(1, l_str.Length-1) : l_str;
				}
				// Only languages other than en_US translate the text, and the text's object must
				// then carry a SubpageLanguageText.
				if (l_language != Language.en_US)
				{
					l_newInstance.GetComponentInChildren<SubpageLanguageText> ().Translate ();
				}
			}

			l_index++;
		}

		SubpageTitleSound l_titleSound = null;

		if ((l_titleSound = gameObject.GetComponent<SubpageTitleSound> ()) == null)
		{
			l_titleSound = gameObject.AddComponent<SubpageTitleSound> ();
		}

		// Old com versions in zh_CN use the audio key ending _title_cn; every other case uses
		// _title. Both are tagged with the subpage name that Clean2DSound later releases.
		if (AppData.isOldComVersion() && l_language == Language.zh_CN)
		{
			l_titleSound.SetAudio (m_payload.subpageName + "_title_cn", m_payload.subpageName);
		}
		else
		{
			l_titleSound.SetAudio (m_payload.subpageName + "_title", m_payload.subpageName);				
		}

		// Each scroll position change calls ShowScrollbar.
		if (m_container.GetComponent<ScrollRect> () != null)
		{
			m_container.GetComponent<ScrollRect> ().onValueChanged.AddListener (ShowScrollbar);
		}
	}

	/// <summary>
	/// Adds a BasicsButtonWithParametersHandler only to an item that already has a BasicsButtonBase
	/// and whose entry has a non-empty audio config. The config goes in as JSON under
	/// audio_config_hold, and the click analytics id is the entry's analyticsId.
	/// </summary>
	private void ReplaceComponent(BasicsSubpageContent itemOnSubpageList, GameObject m_newInstance)
	{
		BasicsButtonBase l_oldButton = m_newInstance.GetComponent<BasicsButtonBase>();
		if (l_oldButton != null)
		{
			Dictionary<string, string> l_audioConf = itemOnSubpageList.GetAudioConfig();
			// replace current ButtonHandler with this one, only if it has sound
			if (l_audioConf.Count > 0)
			{
				BasicsButtonWithParametersHandler l_button = m_newInstance.AddComponent<BasicsButtonWithParametersHandler>();
				l_button.m_clickAnalytics = itemOnSubpageList.analyticsId;

				Dictionary<string, string> l_params = new Dictionary<string, string>();
				l_params.Add( "audio_config_hold", BestHTTP.JSON.Json.Encode( l_audioConf ) );
				l_button.HandleParameters(l_params);
			}
		}
	}

	private void ShowScrollbar (Vector2 arg0)
	{
		// The coroutine is started and stopped by name, which lets this string StopCoroutine
		// cancel the wait begun on an earlier scroll.
		StopCoroutine ("ScrollbarFade");

		// The container needs a child named Scrollbar that carries a CanvasGroup.
		m_canvasGroupScrollbar = m_container.transform.FindChild ("Scrollbar").GetComponent<CanvasGroup>();
		m_canvasGroupScrollbar.DOKill ();
		m_canvasGroupScrollbar.alpha = 1f;
		StartCoroutine ("ScrollbarFade");
	}

	private System.Collections.IEnumerator ScrollbarFade ()
	{
		// The scrollbar stays fully visible for one second after the last scroll event, then fades
		// to zero over half a second.
		yield return new WaitForSeconds (1f);
		m_canvasGroupScrollbar.DOFade (0f, 0.5f);
	}

	public void SetTitleString (string p_title)
	{
		if (m_title != null)
		{
			m_title.text = p_title;
			// The title object must carry a SubpageLanguageText.
			m_title.GetComponent<SubpageLanguageText> ().Translate ();
		}
	}

	private void SetParams (GameObject p_instance, BasicsSubpageContent p_subpage)
	{
		UIItemCell l_item = p_instance.GetComponent<UIItemCell> ();

		l_item.subId = p_subpage.id;
		l_item.subTitle = p_subpage.title;
		l_item.subHeaderTitle = p_subpage.headerTitle;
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
		// Nothing happens when the selected object has no UIItemCell.
		UIItemCell l_item = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell> ();
		if (l_item != null)
		{
			BasicsButtonBase l_basicButton = l_item.gameObject.GetComponent<BasicsButtonBase>();
			BasicsButtonWithParametersHandler l_pButton = l_item.gameObject.GetComponent<BasicsButtonWithParametersHandler>();
			// A click counts only when the item has a BasicsButtonBase and is not ending a hold.
			// Items without the parameters handler always pass; items with it pass only while
			// RollOverState is false.
			if (l_basicButton != null && (l_pButton == null || ! l_pButton.RollOverState))
			{
				gameObject.GetComponent<SubpageTitleSound> ().Pause ();

				string l_strTitle = l_item.subTitle;

				// An id that is exactly {0} skips logging. Any other id is formatted with the
				// title and logged.
				if (l_item.subAnalyticsId != "{0}")
				{
					BuiltInAnalyticsEvent l_analyticEvent = GetAnalytics( l_item );
					AnalyticsReceiver.instance.LogEvent( l_analyticEvent );
				}

				Facade.instance.Run (new LandingPageIC (l_strTitle.ToUpper (), l_item));
			}

		}
	}

	protected virtual BuiltInAnalyticsEvent GetAnalytics( UIItemCell itemCell )
	{
		// The analytics id is a format string filled with the lower-cased title, so basics_{0}
		// with the title Colors gives basics_colors under linkName.
		string l_str = string.Format( itemCell.subAnalyticsId, itemCell.subTitle.ToLower() );
		BuiltInAnalyticsEvent l_analytics = new BuiltInAnalyticsEvent( AnalyticsEventTypeEnum.CLICK );
		l_analytics.kvp.Add( "linkName", l_str );

		return l_analytics;
	}

	public void Track()
	{
	}

	private void OnDestroy()
	{
		Clean2DSound();
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// Releases every sound tagged with the subpage name, including the title audio set by
	/// SetContent. The instance check skips the release when the audio controller no longer exists.
	/// </summary>
	private void Clean2DSound()
	{
		if (UnityAudioPlayerController.instance) {
			// clean sounds from current page
			UnityAudioPlayerController.instance.ReleaseByTag(m_payload.subpageName);
		}
	}
}
