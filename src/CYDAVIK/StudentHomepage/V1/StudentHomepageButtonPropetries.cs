/*
 * Declares a ScriptableObject asset that holds a tile's configured sprites, carousel page count,
 * ticket text, audio, analytics, navigation and link settings. Its field names match the ones the
 * homepage buttons read through m_propetries.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.StudentHomepage.V1
{
	public class StudentHomepageButtonPropetries : ScriptableObject
	{
		public List<Sprite> 					m_backgroundSprites;
		public List<Sprite> 					m_characterSprites;
		public List<Sprite> 					m_additionalBackdrounds;
		public List<CharacterSpriteWithOffset>	m_additionalCharacters;
		public bool 							m_animateTap;
		public string 							m_ticketText;
		public int                              m_carouselDotNumber;
		public string 							m_audioID;
		public string 							m_analyticsId;
		public string 							m_navigationId;
		public string 							m_groupActivityName;
		public string 							m_navPendingId;
		public string 							m_jsonParams;
		public string							m_gateNavigationURL;
		public AnalyticsEventTypeEnum			m_eventType;
		public LinkType							m_linkType;
	}
}
