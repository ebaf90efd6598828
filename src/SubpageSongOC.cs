/*
 * Output command that does all its audio work in the constructor rather than in Execute. It shares
 * one static AudioSource across all instances and reloads the clip only when the sound id changes,
 * then pauses or plays it. Execute returns zero, so the view waits on nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.IO;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.WebServices.V1;

public class SubpageSongOC : CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand
{
    Coroutine m_coroutine;
    
    static AudioSource m_editorMusic;
    static string m_editorMusicSoundID;

    public SubpageSongOC(string p_soundID, bool p_paused)
    {
        if (m_editorMusic == null || m_editorMusicSoundID != p_soundID)
        {
            // Only the file name of this CDN path is kept. For example, a path ending in
            // songs/intro.mp3 becomes audio/intro, which is loaded from local Resources.
            string l_audioClipPath = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + MainController.instance.GetAudioAsset(p_soundID);
            var fileName = Path.GetFileNameWithoutExtension(l_audioClipPath);

            if (m_editorMusic == null)
            {
                GameObject l_editorMusicGameObject = new GameObject("songAudioSource");
                m_editorMusic = l_editorMusicGameObject.AddComponent<AudioSource>();
                m_editorMusic.playOnAwake = false;
            }

            
            m_editorMusicSoundID = p_soundID;
            l_audioClipPath = "audio/" + fileName;
            m_editorMusic.clip = Resources.Load<AudioClip>(l_audioClipPath);
        }

        if (p_paused)
        {
            m_editorMusic.Pause();
        }
        else
        {
            // Resources.Load returns null when no asset matches the path, so a missing clip is
            // logged instead of played.
            if (m_editorMusic.clip == null)
            {
                Debug.LogError("Could not find sound " + p_soundID);
            }
            else
            {
                m_editorMusic.Play();
            }
        }
    }

    protected override float Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.View view)
    {
        return 0.0f;
    }
}
