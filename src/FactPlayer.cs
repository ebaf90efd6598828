/*
 * Plays an animal's facts one at a time as audio with matching text. InitFactPlayer starts at the
 * first fact; LoadFact takes the clip from Resources by the current animal's name and the fact
 * index, and its callback plays that clip from the start. GoToFact pauses, steps the index with
 * wraparound and loads the new fact. The play/pause toggle resumes or pauses the AudioSource and
 * has UIFactPlayer refresh its button sprite. Awake stores a static instance so button handlers
 * can reach it.
 */
using UnityEngine;

public class FactPlayer : MonoBehaviour
{

    #region PRIVATE PARAMS
    private delegate void onAudioLoadedDelegate();

    private AudioClip m_currentAudioClip;
    private int m_currentFactIndex;
    protected string m_currentText;
    private Fact[] m_animalFacts
    {
        get; set;
    }

    private bool m_isFactAudioLoaded;
    [SerializeField]
    private AudioSource m_factPlayerAudioSource;
    [SerializeField]
    private UIFactPlayer m_factPlayerUIManager;

    #endregion

    #region PUBLIC PARAMS

    public static FactPlayer instance;
    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// facts needs at least one entry, because index 0 is read right away.
    /// </summary>
    public void InitFactPlayer(Fact[] facts)
    {
        m_currentFactIndex = 0;
        m_animalFacts = facts;
        LoadFact(m_animalFacts[m_currentFactIndex], new onAudioLoadedDelegate(OnFactAudioLoaded));
        SetFactText(m_animalFacts[m_currentFactIndex].m_text);
    }

    public void OnPlayPauseButtonClick()
    {
        Debug.Log("onPlayPAUSE;");
        if (IsPlaying())
        {
            Pause();
        }
        else
        {
            Play();
        }
    }

    /// <summary>
    /// A first play starts the loaded clip with PlayOneShot; any other call resumes a paused source
    /// with UnPause.
    /// </summary>
    public void Play(bool isFirstTime = false)
    {
        if (isFirstTime)
        {
            m_factPlayerAudioSource.PlayOneShot(m_currentAudioClip);
        }
        else
        {
            m_factPlayerAudioSource.UnPause();
        }
        m_factPlayerUIManager.SetPlayPauseButtonSprite(IsPlaying());
    }

    public void Pause()
    {
        if (IsPlaying())
        {
            m_factPlayerAudioSource.Pause();
            m_factPlayerUIManager.SetPlayPauseButtonSprite(IsPlaying());
        }
    }
   
    private void LoadFact(Fact fact, onAudioLoadedDelegate onAudioLoadedCallback)
    {
        // The path is "facts/" plus name plus index, so name Lion and index 2 give facts/Lion2;
        // the fact argument supplies only the text.
        m_currentAudioClip = LoadLocalAsset(AnimalPageManager.instance.m_currentAnimal.m_name, m_currentFactIndex);
        m_factPlayerAudioSource.clip = m_currentAudioClip;
        m_currentText = fact.m_text;

        onAudioLoadedCallback();
    }

    public void OnFactPlayerCloseButtonClicked()
    {
    }

    private void OnFactAudioLoaded()
    {
        Play(true);
    }

    public void GoToFact(bool isNext)
    {
        Debug.Log("GoToFact");
        if (IsPlaying())
        {
            Pause();
        }
        if (isNext)
        {
            // Stepping past either end wraps: with 3 facts, next from index 2 goes to 0, and
            // previous from 0 goes to 2.
            m_currentFactIndex++;
            if (m_currentFactIndex > m_animalFacts.Length - 1)
            {
                m_currentFactIndex = 0;
            }
        }
        else
        {
            m_currentFactIndex--;
            if (m_currentFactIndex < 0)
            {
                m_currentFactIndex = m_animalFacts.Length - 1;
            }
        }
        LoadFact(m_animalFacts[m_currentFactIndex], new onAudioLoadedDelegate(OnFactAudioLoaded));
        SetFactText(m_animalFacts[m_currentFactIndex].m_text);
    }

    private void SetFactText(string text)
    {
        m_factPlayerUIManager.SetFactText(text);
    }

    private AudioClip LoadFactAudio(string audioPath = "")
    {
        return LoadLocalAsset(AnimalPageManager.instance.m_currentAnimal.m_name, m_currentFactIndex);
    }


    public bool IsPlaying()
    {
        return m_factPlayerAudioSource.isPlaying;
    }

    private AudioClip LoadLocalAsset(string animal, int id)
    {

        AudioClip ac = Resources.Load<AudioClip>("facts/" + animal + id);
        Debug.Log(animal + id);
        return ac;
    }

}
