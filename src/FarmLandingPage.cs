/*
 * Runs the farm landing page, where the farmer GAF animation is tied to the farmer voice-over.
 * When the voice-over finishes loading, the page stops other content audio and plays it. The
 * animation restarts from frame 0 once the audio actually starts. The sound config attaches a
 * stopped callback that halts the animation with the audio, and disabling the page rewinds the
 * clip.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;

using GAF.Core;

using GAFInternal.Core;

using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Farm Page that inherits from BasePageWithParameters which uses soundconfg.asset to load audio.
/// </summary>
public class FarmLandingPage : BasePageWithParameters
{
    #region Constants

    const string AUDIO_PREFIX   = "farm_landing_";
    const string FARMER_VO      = "farmer_vo";
    #endregion

    GAFMovieClip m_keeperGafClip;

    protected override void Awake()
    {
        base.Awake();
        // The farmer clip is looked up once under this child path, and every later step drives
        // that same clip.
        m_keeperGafClip = transform.FindChild("Buttons/AnimationButtonWithParameters/Farmer/Farmer").gameObject.GetComponentInChildren<GAFMovieClip>();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Fix for D30-39164 we need to stop the gaf clip in order to not interfere with
        // all of our prefabs that have multiple animation buttons in them
        if (m_keeperGafClip != null)
        {
            m_keeperGafClip.gotoAndStop(0);
        }
    }

    protected override void OnEnable()
    {
        if (OrientationManager.Instance != null)
            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
        base.OnEnable();
    }

    protected override void OnSoundLoaded(bool succes, string id)
    {
        // The progress indicator is hidden for every load result; only the farmer voice-over
        // starts the animation.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

        if (succes)
        {            
            if(id == AUDIO_PREFIX + FARMER_VO)
            {
                ReplayKeeperAnimation();
            }
        }
        else
        {
            Debug.LogWarning("Failed loading: " + id);
        }
    }

    protected override void ModifyParamsOnSoundConfig(ref SoundConfigParamObject paramObject, KeyValuePair<string, string> kvp)
    {
        // Config keys are compared without the farm_landing_ prefix, while loaded ids in
        // OnSoundLoaded include it.
        if (kvp.Key == FARMER_VO)
        {
            paramObject.m_stoppedPlayingCallback = OnKeeperVoStopped;
        }
    }

    void OnKeeperVoStopped(string uniqueId)
    {
        if (m_keeperGafClip.isPlaying())
        {
            m_keeperGafClip.stop();
        }
    }

    void ReplayKeeperAnimation()
    {
        // Nothing plays when the parent is inactive in the hierarchy or the page is not available.
        if (!gameObject.transform.parent.gameObject.activeInHierarchy || !available)
            return;

        UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
         UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + FARMER_VO, OnKeeperAudioStartPlay);
    }

    void OnAnimationStopped(IGAFMovieClip clip)
    {
        m_keeperGafClip.on_stop_play -= OnAnimationStopped;
    }

    void OnKeeperAudioStartPlay(string uniqueId)
    {
        if (!gameObject.transform.parent.gameObject.activeInHierarchy || !available)
            return;

        // Stopping, then jumping to frame 0 and playing, restarts the animation from the beginning
        // each time the voice-over starts.
        m_keeperGafClip.stop();
        // OnAnimationStopped removes itself on the next stop, so each start adds one handler that
        // runs once.
        m_keeperGafClip.on_stop_play += OnAnimationStopped;
        m_keeperGafClip.gotoAndPlay(0);
    }

    void OnDestroy()
    {
        if (m_keeperGafClip == null)
        {
            return;
        }
        // Drops the clip's loaded texture references and unloads each shared material before
        // releasing the clip reference.
        m_keeperGafClip.asset.dropLoadedTexturesReferences();

        Dictionary<string, Material> m_allClipMaterials = m_keeperGafClip.getSharedMaterials();

        foreach (KeyValuePair<string, Material> data in m_allClipMaterials)
        {
            Resources.UnloadAsset(data.Value);
        }

        m_allClipMaterials.Clear();
        m_allClipMaterials = null;

        m_keeperGafClip = null;
    }
}
