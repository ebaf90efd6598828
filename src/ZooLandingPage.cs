/*
 * Drives the page's animated zoo keeper. When the keeper voice-over finishes loading, the intro
 * sequence and that sound start together, and when the sound stops, an intro that is still playing
 * is stopped. Each time the clip stops, OnAnimationStopped moves it to idle or restarts idle, so
 * the keeper keeps idling. Enabling asks for landscape-only orientation and subscribes to the stop
 * event; disabling unsubscribes and rewinds to frame 0. On destroy, texture references are dropped
 * and the shared materials unloaded.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

public class ZooLandingPage : BasePageWithParameters
{
    private const string AUDIO_PREFIX = "zoo_landing_";
    private const string KEEPER_VO = "zookeeper_vo";

    private const string m_idleSequenceName = "_zoogirl_idle";

    private GAFMovieClip m_keeperGafClip;
    private string m_introSequenceName = "_zoogirl_intro";

    protected override void Awake()
    {
        base.Awake();
        // A missing clip is only logged; later methods check for null before using it, and the
        // stop event is subscribed only when the clip exists.
        m_keeperGafClip = transform.FindChild("Buttons/AnimationButtonWithParameters/ZooKeeper/ZooKeeper").gameObject.GetComponentInChildren<GAFMovieClip>();
        if (m_keeperGafClip == null)
        {
            Debug.LogError("Could not find gaf clip for zoo keeper");
        }
    }
    protected override void OnEnable()
    {
        if (OrientationManager.Instance != null)
        {
            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
        }

        base.OnEnable();
        if (m_keeperGafClip != null)
        {
            m_keeperGafClip.on_stop_play += OnAnimationStopped;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (m_keeperGafClip != null)
        {
            m_keeperGafClip.on_stop_play -= OnAnimationStopped;
            m_keeperGafClip.gotoAndStop(0);
        }
    }

    protected override void OnSoundLoaded(bool succes, string id)
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        if (succes)
        {
            // Only the keeper voice-over, id "zoo_landing_zookeeper_vo", starts the animation;
            // other loaded sounds do nothing here.
            if (id == AUDIO_PREFIX + KEEPER_VO)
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
        // The stop callback is attached only to the keeper voice-over entry, so the intro ends
        // when that sound ends.
        if (kvp.Key == KEEPER_VO)
        {
            paramObject.m_stoppedPlayingCallback = OnKeeperVoStopped;
        }
    }

    private void OnKeeperVoStopped(string uniqueId)
    {
        if (IsIntroPlaying())
        {
            m_keeperGafClip.stop();
        }
    }

    private void ReplayKeeperAnimation()
    {
        // Nothing plays while the parent is inactive in the hierarchy or the page is unavailable.
        if (!gameObject.transform.parent.gameObject.activeInHierarchy||!available)
        {
            return;
        }
        if (m_keeperGafClip != null)
        {
            m_keeperGafClip.setSequence(m_introSequenceName, true);
        }
        UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + KEEPER_VO);
    }

    private void OnAnimationStopped(IGAFMovieClip clip)
    {
        // A stopped idle restarts from frame 0; any other stopped sequence, such as the intro, is
        // replaced by idle, so the keeper settles into idle.
        if (m_keeperGafClip.currentSequence.name.Equals(m_idleSequenceName))
        {
            m_keeperGafClip.gotoAndPlay(0);
        }
        else
        {
            m_keeperGafClip.setSequence(m_idleSequenceName, true);
        }
    }

    private bool IsIntroPlaying()
    {
        return m_keeperGafClip != null
                && m_keeperGafClip.currentSequence.name.Equals(m_introSequenceName)
                && m_keeperGafClip.isPlaying();
    }

    private void OnDestroy()
    {
        if (m_keeperGafClip == null)
        {
            return;
        }
        m_keeperGafClip.asset.dropLoadedTexturesReferences();

         Dictionary<string, Material> allMaterials = m_keeperGafClip.getSharedMaterials();
        foreach (KeyValuePair<string, Material> mat in allMaterials)
        {
            Resources.UnloadAsset(mat.Value);
        }
        allMaterials.Clear();
        allMaterials = null;
        m_keeperGafClip = null;
    }
}
