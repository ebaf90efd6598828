/*
 * Plays the voiceover whose id is set in the inspector through the scene's ArtToolBox.
 */
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
    public class ColorSoundInfo : MonoBehaviour
    {
        public string m_soundId;

        public void PlayVoiceover()
        {
            ArtToolBox.Find().PlayVO(m_soundId);
        }
    }
}
