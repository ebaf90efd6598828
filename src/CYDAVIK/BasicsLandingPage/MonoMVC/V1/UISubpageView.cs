/*
 * Sets up one landing-page entry from a Payload.Subpage. It shows and translates the entry's name,
 * makes sure the hover button component exists and copies the entry's fields onto a new
 * UIItemCell. Start binds the Activity button and subscribes to language changes, which re-run the
 * hover setup, and OnDestroy unsubscribes. A click that does not end a hold logs a click event
 * with the subpage's analytics id and runs a LandingPageIC with its page type and item cell.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using CYDAVIK.BasicsSubpages;
using CYDAVIK.Analytics.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.BasicsLandingPage.V1;
using Payload = CYDAVIK.BasicsLandingPage.V1.Payload;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
	public class UISubpageView : BindedObject, IListener, IMonoListener<LandingPageOC> {

		[SerializeField]
		[TranslationKeyIsValueInInspector("Basics Main Landing")]
		private TextMeshProUGUI m_text;

		private Payload.Subpage m_subpage;

		public void Initialize(Payload.Subpage p_subpage)
		{
			m_subpage = p_subpage;
			
			// The name is set before RefreshDumpKeyAndTranslate runs, so the refresh works on the
			// new text.
			m_text.text = p_subpage.name;
			
			if (m_text.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
			{
				m_text.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
			}

			UpdateRolloverAudio( p_subpage );

			// Only the fields the landing page reads are copied, and subURL takes the navigation
			// id.
			UIItemCell l_itemCell = gameObject.AddComponent<UIItemCell>();
			l_itemCell.subId = p_subpage.id;
			l_itemCell.subAnalyticsId = p_subpage.analyticsId;
			l_itemCell.subSoundHover = p_subpage.soundHover;
			l_itemCell.subButtonImage = p_subpage.buttonImg;
			l_itemCell.subNavigationId = p_subpage.navigationId;
			l_itemCell.subURL = p_subpage.navigationId;
			l_itemCell.subLinkType = p_subpage.linkType;
		}

		private void UpdateRolloverAudio( Payload.Subpage subpage )
		{
			if( subpage == null )
			{
				Debug.LogError("Cannot update rollover audio without a subpage.");
				return;
			}

			// The component is added only when absent, so repeated calls from language changes
			// leave a single copy.
			if (gameObject.GetComponent<UISubpageViewButton>() == null)
			{
				gameObject.AddComponent<UISubpageViewButton>();
			}
		}

		private void Start ()
		{
			SubcribeButons();
			// Must be paired with the removal in OnDestroy so that the translation manager does
			// not call a destroyed view.
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;
		}

		void OnDestroy()
		{
			TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
		}

		public float HandleOC (LandingPageOC command)
		{
			return 0f;
		}

		private void ToggleTranslation(Language language)
		{
			UpdateRolloverAudio(m_subpage);
		}

		public void TrackAnalyticsEvent()
		{
		}

		[BindedHandlerForButton("Activity")]
		public void OnButtonClicked ()
		{
			BasicsButtonBase l_basicButton = GetComponent<BasicsButtonBase>();
			// A release that ends a hold, seen as RollOverState still true, neither logs nor
			// navigates.
			if (l_basicButton != null && ! l_basicButton.RollOverState)
			{
				AnalyticsReceiver.instance.LogClickEvent( m_subpage.analyticsId, null, null, false, null);

				// The page type, not the subpage name, goes to LandingPageIC, together with the
				// first UIItemCell on this object.
				LandingPageIC l_eventLandingPage = new LandingPageIC (m_subpage.pageType, GetComponent<UIItemCell>());
				Facade.instance.Run (l_eventLandingPage);
			}
		}

		public void Track()
		{
		}
	}
}
