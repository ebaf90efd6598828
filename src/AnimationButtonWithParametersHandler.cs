/*
 * Plays a button's child animations, both Unity Animators and GAF movie clips, either when the
 * button is tapped or when its tap sound starts, as set by dynamic parameters. Animators are
 * disabled in Awake so nothing runs before the first play. Each animator's starting state is
 * captured on its first play and reused later, so every play restarts that state from the
 * beginning.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using GAF.Core;

[ButtonHandlerClass("AnimationButtonWithParameters")]
public class AnimationButtonWithParametersHandler : ButtonWithParametersHandler
{
  const string ANIMATION_WAIT_KEY = "animation_wait";
  const string ANIMATION_WITH_AUDIO_KEY = "animation_play_with_audio";
  const string INTRO_SEQUENCE_KEY = "intro_sequence";

  private bool m_waitForAnimation;
  private bool m_playWithAudio;

  private Animator[] m_animators;
  private GAFMovieClip[] m_movieclips;

  private string m_introSequence;

  private AnimatorStateInfo[] m_stateInfo;

  protected override void Awake()
  {
    base.Awake();
    InitializeReferences();
  }

  private void InitializeReferences()
  {
    if (m_animators == null)
    {
      // Disabled here so the default state does not start playing by itself.
      m_animators = GetComponentsInChildren<Animator>();
      if (m_animators.Length > 0)
      {
        // The state array is created only when animators exist; with none, the play loop never
        // runs.
        m_stateInfo = new AnimatorStateInfo[m_animators.Length];
        foreach (var animator in m_animators)
        {
          animator.enabled = false;
        }
      }
    }

    if(m_movieclips == null)
    {
      m_movieclips = GetComponentsInChildren<GAFMovieClip>();
    }
  }

  public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
  {
    base.HandleParameters(dynamic_parameters);

    if (dynamic_parameters != null)
    {
      if (dynamic_parameters.ContainsKey(ANIMATION_WITH_AUDIO_KEY))
      {
        // Values are parsed as JSON booleans, for example "true"; other text throws.
        m_playWithAudio = JsonConvert.DeserializeObject<bool>(dynamic_parameters[ANIMATION_WITH_AUDIO_KEY]);
      }

      if (dynamic_parameters.ContainsKey(ANIMATION_WAIT_KEY))
      {
        m_waitForAnimation = JsonConvert.DeserializeObject<bool>(dynamic_parameters[ANIMATION_WAIT_KEY]);
      }

      if(dynamic_parameters.ContainsKey(INTRO_SEQUENCE_KEY))
      {
        m_introSequence = dynamic_parameters[INTRO_SEQUENCE_KEY];
      }
    }
  }

  public override void OnButtonClicked(GameObject sender)
  {
    base.OnButtonClicked(sender);

    // With play-with-audio set, the animation waits for OnTappedSoundStarted instead.
    if (!m_playWithAudio)
    {
      PlayAnimation();
    }
  }

  protected override void OnTappedSoundStarted(string soundID)
  {
    if (m_playWithAudio)
    {
      PlayAnimation();
    }
  } 

  private void PlayAnimation()
  {
    if (m_animators != null)
    {
      for (int i = 0; i < m_animators.Length; i++)
      {
        var animator = m_animators[i];

        // A zero hash means no state has been captured yet: the next state is read now and the
        // current one a frame later, once the enabled animator has entered it.
        if (m_stateInfo[i].fullPathHash == 0)
        {
          m_stateInfo[i] = animator.GetNextAnimatorStateInfo(0);
          StartCoroutine(UpdateDefaultStates(i));
        }

        animator.enabled = true;
        // Restarts the stored state on layer 0 at normalized time 0.
        animator.Play(m_stateInfo[i].fullPathHash, 0, 0);
      }      
    }

    if(m_movieclips != null)
    {
      foreach (var clip in m_movieclips)
      {
        // With the wait flag set, a clip that is still playing is left alone; otherwise it is
        // stopped and restarted.
        if (!m_waitForAnimation || !clip.isPlaying())
        {
          clip.stop();

          if(m_introSequence != null)
          {
            clip.setSequence(m_introSequence, true);
          }

          clip.play();
        }
      }
    }
  }

  IEnumerator UpdateDefaultStates(int animatorIndex)
  {
    // Waits one frame so the animator has entered its state before it is read.
    yield return null;
    m_stateInfo[animatorIndex] = m_animators[animatorIndex].GetCurrentAnimatorStateInfo(0);
  }
}
