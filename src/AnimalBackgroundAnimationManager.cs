/*
 * Hosts one GAF background animation at a time under this object's transform.
 * InstantiateBGAnimation destroys any earlier instance before creating the new one and marks it
 * playing. Pause, Stop and Play act on the GAFMovieClip only when this class's own flag allows, so
 * repeated calls are ignored. The flag is never read back from the clip.
 */
using UnityEngine;

public class AnimalBackgroundAnimationManager : MonoBehaviour
{
    #region PRIVATE PARAMS

    private GameObject m_currentAnimObject;
    private bool m_isPlaying;

    #endregion

    #region PUBLIC PARAMS

    public GameObject animPrefab;
    #endregion

    void Start()
    {

    }

    public void InstantiateBGAnimation(GameObject animPrefab)
    {
        if (m_currentAnimObject != null)
        {
            Destroy(m_currentAnimObject);
        }

        // With worldPositionStays false in the next line, (-512, 384) becomes the local position
        // under this transform.
        m_currentAnimObject = Object.Instantiate(animPrefab, new Vector3(-512, 384), Quaternion.Euler(0, 0, 0));
        m_currentAnimObject.transform.SetParent(this.transform, false);
        m_isPlaying = true;
    }

    public void Pause()
    {
        if (m_isPlaying)
        {
            m_currentAnimObject.GetComponent<GAF.Core.GAFMovieClip>().pause();
            m_isPlaying = false;
        }
    }

    public void Stop()
    {
        if (m_isPlaying)
        {
            m_currentAnimObject.GetComponent<GAF.Core.GAFMovieClip>().stop();
            m_isPlaying = false;
        }
    }

    public void Play()
    {
        if (!m_isPlaying)
        {
            m_currentAnimObject.GetComponent<GAF.Core.GAFMovieClip>().play();
            m_isPlaying = true;
        }
    }

    public bool IsPlaying()
    {
        return m_isPlaying;
    }

}
