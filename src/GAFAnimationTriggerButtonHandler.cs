/*
 * On click, sends click analytics, stops and replays every GAF movie clip found under the button
 * and plays a sound whose id is the button's name.
 */
using GAF;
using GAF.Core;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;

[ButtonHandlerClass("GAFAnimationTrigger")]
public class GAFAnimationTriggerButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
    private GAFMovieClip[] m_movieclips;

    protected override void Awake()
    {
        base.Awake();

        if (m_movieclips == null)
        {
            // Collected once at Awake; the search includes clips on this object as well as on its
            // children.
            m_movieclips = GetComponentsInChildren<GAFMovieClip>();
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();

        if (m_movieclips != null)
        {
            foreach (var movieclip in m_movieclips)
            {
                movieclip.stop();
                movieclip.play();
            }
        }
        else
        {
            Debug.Log("No movieclips on " + name + " button");
        }

        UnityAudioPlayerController.instance.PlaySoundById(name);
    }
}
