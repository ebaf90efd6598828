/*
 * Builds the book player's main UI and holds the shared prefab set in the static m_uiPrefabs,
 * which must be loaded before this Create or any child manager's Create is called. Create
 * instantiates the main prefab under the root container, gives it the audio player and calls
 * Initialize, which creates the footer, back button and read-again button beneath it.
 */
using UnityEngine;
using CYDAVIK.BookPlayer.V1.Audio;
using UnityEngine.UI;
using CYDAVIK.Glossary.V1.Core;
using DG.Tweening;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
	/// <summary>
	/// UI main manager for Book Player. Handles the prefabs of the ui and the initialization.
	/// </summary>
	public class UIMainManager : MonoBehaviour
	{
		public const string PREFAB_NAME = "mainui_prefab_bookplayerUI";
		public const string CONTAINER_NAME = "RootContainer_Bookplayer";
		public const string INSTANCE_NAME = "UIMainManager";

		/// <summary>
		/// Ui prefabs.
		/// </summary>
		public static UIPrefabs m_uiPrefabs;
		
		/// <summary>
		/// UI loading spinner.
		/// </summary>
		public static Object m_uiLoadingSpinner;
		
		/// <summary>
		/// The audio player.
		/// </summary>
		public BookplayerAudioPlayer m_audioPlayer;
		
		/// <summary>
		/// Footer UI manager.
		/// </summary>
		public UIFooterManager m_footer;

		/// <summary>
		/// Back button manager.
		/// </summary>
		public UIBackButtonManager m_backButton;
		
		/// <summary>
		/// Repeat button manager.
		/// </summary>
		public UIReadAgainButtonManager m_repeatButton;
        
		/// <summary>
		/// Create a UI manager with an audio player as a child to the root container.
		/// </summary>
		/// <param name="p_audioPlayer">The audio player.</param>
		/// <returns>The UI Main Manager instance</returns>
		public static UIMainManager Create( BookplayerAudioPlayer p_audioPlayer)
		{
			GameObject l_newInstance = (Instantiate(m_uiPrefabs.m_uiMainManager) as GameObject);
			// GameObject.Find returns only an active object with exactly this name; without one,
			// this line throws.
			l_newInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform,false);
			l_newInstance.name = INSTANCE_NAME;

			// The audio player is assigned before Initialize because the footer and slider are
			// built from it.
			l_newInstance.GetComponent<UIMainManager>().m_audioPlayer = p_audioPlayer;
			l_newInstance.GetComponent<UIMainManager>().Initialize();

			return l_newInstance.GetComponent<UIMainManager>();
		}
        
		/// <summary>
		/// Clears the reference of the UI prefabs.
		/// </summary>
		public static void ClearUiPrefabs()
		{
			// Called on the static field itself, so the shared set is cleared in place rather than
			// on a copy of the struct.
			m_uiPrefabs.ClearPrefabs();
		}
    
		/// <summary>
		/// Initialize the UI. Creates the footer, back button and repeat button.
		/// </summary>
        public void Initialize()
        {
            m_footer = UIFooterManager.Create(transform, m_audioPlayer);
            m_footer.m_audioSlider.SetAudioPlayer(m_audioPlayer);
            // Layout runs after the slider has the audio player and reads the static slower flag
            // at this moment.
            m_footer.UpdateButtonsLayout();

            m_backButton = UIBackButtonManager.Create(transform);
            m_repeatButton = UIReadAgainButtonManager.Create(transform);
        }
        
        private void OnDestroy()
        {
            // Only the static spinner reference is released here; m_uiPrefabs is kept until
            // ClearUiPrefabs is called.
            m_uiLoadingSpinner = null;
        }
    }
}
