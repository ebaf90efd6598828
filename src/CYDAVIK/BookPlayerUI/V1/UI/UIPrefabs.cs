/*
 * Holds the loaded UI prefab objects as one value type, used through the static
 * UIMainManager.m_uiPrefabs. Because it is a struct, a copy taken from that field is separate, and
 * filling or clearing the copy leaves the shared one untouched. IsEverythingLoaded reports whether
 * all thirteen references are present, and ClearPrefabs drops them all.
 */
using UnityEngine;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	/// <summary>
	/// All of the prefabs for the UI stored in one struct.
	/// </summary>
	public struct UIPrefabs
	{
		/// <summary>
		/// The ui main manager prefab.
		/// </summary>
		public Object m_uiMainManager;

		/// <summary>
		/// The UI footer manager prefab.
		/// </summary>
		public Object m_uiFooterManager;

		/// <summary>
		/// The UI audio slider prefab.
		/// </summary>
		public Object m_uiAudioSlider;

		/// <summary>
		/// The UI settings panel manager prefab.
		/// </summary>
		public Object m_uiSettingsPanelManager;

		/// <summary>
		/// The UI back button manager prefab.
		/// </summary>
		public Object m_uiBackButtonManager;

		/// <summary>
		/// The UI repeat button prefab.
		/// </summary>
		public Object m_uiRepeatButtonManager;

		/// <summary>
		/// The UI version number prefab.
		/// </summary>
		public Object m_uiVersionNumber;

		/// <summary>
		/// The UI animation manager prefab.
		/// </summary>
		public Object m_uiAnimationManager;

		/// <summary>
		/// The UI book player prefab.
		/// </summary>
		public Object m_uiBookPlayer;

		/// <summary>
		/// The UI book player background prefab.
		/// </summary>
		public Object m_uiBookPlayerBackground;

		/// <summary>
		/// The UI page flip animator prefab.
		/// </summary>
		public Object m_uiPageFlipAnimator;

		/// <summary>
		/// The UI highlight player prefab.
		/// </summary>
		public Object m_uiHighlightPlayer;

		/// <summary>
		/// The UI highlight prefab.
		/// </summary>
		public Object m_uiHighlight;

		/// <summary>
		/// Determine whether everything is loaded.
		/// </summary>
		/// <returns><c>true</c>, if everything is loaded, <c>false</c> otherwise.</returns>
		public bool IsEverythingLoaded()
		{
			bool l_isEverythingLoaded = false;
			// Each Object converts to bool through Unity's implicit operator, which gives false
			// for null and for destroyed objects, so a single missing prefab makes the result
			// false.
			if (m_uiMainManager && m_uiFooterManager && m_uiAudioSlider && m_uiSettingsPanelManager && m_uiBackButtonManager &&
			    m_uiVersionNumber && m_uiAnimationManager && m_uiBookPlayer && m_uiBookPlayerBackground && m_uiPageFlipAnimator &&
			    m_uiHighlightPlayer && m_uiHighlight && m_uiRepeatButtonManager)
			{
				l_isEverythingLoaded = true;
			}
			return l_isEverythingLoaded;
		}

		/// <summary>
		/// Clears the reference of all the prefabs.
		/// </summary>
		public void ClearPrefabs()
		{
			// Only the references are set to null; nothing is unloaded here.
			m_uiMainManager = null;
			m_uiFooterManager = null;
			m_uiAudioSlider = null;
			m_uiSettingsPanelManager = null;
			m_uiBackButtonManager = null;
			m_uiVersionNumber = null;
			m_uiAnimationManager = null;
			m_uiBookPlayer = null;
			m_uiBookPlayerBackground = null;
			m_uiPageFlipAnimator = null;
			m_uiHighlightPlayer = null;
			m_uiHighlight = null;
			m_uiRepeatButtonManager = null;
		}
	}
}
