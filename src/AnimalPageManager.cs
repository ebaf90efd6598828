/*
 * Loads an animal's page data from a JSON text resource, builds an Animal with its facts, hands
 * the facts to FactPlayer, then loads a matching background animation prefab and passes it to the
 * background manager. The whole chain runs synchronously, starting from InitPage. InitPage clears
 * the current animal and prefab, then each step calls the next. The next and previous buttons pick
 * an id from the current animal's m_animals array and restart the chain with it. Start opens the
 * page for the "flamingo" resource.
 */
using Newtonsoft.Json;
using UnityEngine;

public class AnimalPageManager : MonoBehaviour
{

    #region PRIVATE PARAMS
    private int m_currentAnimalIndex;
    #endregion

    #region PUBLIC PARAMS
    /// <summary>
    /// Set in Awake so other scripts can reach this manager; if several exist, the last one to wake
    /// is kept.
    /// </summary>
    public static AnimalPageManager instance;
    public AnimalBackgroundAnimationManager m_animalBGManager;
    public GameObject m_animalBGAnimPrefab;
    public Animal m_currentAnimal;
    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        InitPage("flamingo");
    }

    private void InitPage(string animalId)
    {
        m_currentAnimal = null;
        m_animalBGAnimPrefab = null;
        DownloadPageData(animalId, new System.Action<string>(OnPageDataDownloaded));
    }

    private void DownloadPageData(string p_animalID, System.Action<string> onDownloadedCallback)
    {
        // The id is used directly as the resource name, so "flamingo" loads the TextAsset named
        // flamingo from a Resources folder.
        var webData = Resources.Load<TextAsset>(p_animalID);
        string response = webData.text;

        OnPageDataDownloaded(response);
    }

    private void OnPageDataDownloaded(string p_response)
    {
        JsonAnimal animal = JsonConvert.DeserializeObject<JsonAnimal>(p_response);
        Fact[] facts = new Fact[animal.facts.Length];
        int index = 0;
        foreach (JsonFact jsonFact in animal.facts)
        {
            // Each fact's id is its zero-based position in the JSON array as text, so the first
            // fact gets "0" and the second gets "1".
            facts[index] = new Fact(index.ToString(), jsonFact.text) { m_soundPath = jsonFact.voiceOver };
            index++;
        }
        m_currentAnimal = new Animal(animal.id, animal.name, animal.setting, animal.videoCameraButtonRO, animal.soundsButtonRO
            , animal.bookButtonRO, animal.artActivitiesButtonRO, animal.puzzlesButtonRO, animal.animals, facts);
        // FactPlayer is reached through its static instance, so that object must have woken before
        // this runs.
        FactPlayer.instance.InitFactPlayer(m_currentAnimal.m_facts);

        DownloadAnimalBGAnimation(new System.Action(OnAnimalBGDownloaded));
    }

    private void DownloadAnimalBGAnimation(System.Action onDownloadedCallback)
    {
        // The prefab name is the animal id plus "-bg-anim", for example "flamingo-bg-anim".
        m_animalBGAnimPrefab = Resources.Load<GameObject>(m_currentAnimal.m_id + "-bg-anim");
        onDownloadedCallback.Invoke();

    }

    private void OnAnimalBGDownloaded()
    {
        Debug.Log(m_animalBGAnimPrefab);
        m_animalBGManager.InstantiateBGAnimation(m_animalBGAnimPrefab);
    }

    public void OnAnimationButtonClick()
    {
        Debug.Log("onAnimationButtonClick");
        if (m_animalBGManager.IsPlaying())
        {
            m_animalBGManager.Pause();
        }
        else
        {
            m_animalBGManager.Play();
        }
    }

    private void ChangeAnimal(bool isNext)
    {
        Debug.Log("ChangeAnimal");

        // With no neighbouring animals listed, the page stays as it is.
        if (m_currentAnimal.m_animals.Length < 1) {
            return;
        }

        // The index wraps around: with 3 ids, next from 2 goes to 0 and previous from 0 goes to 2.
        if (isNext)
        {
            m_currentAnimalIndex++;
            if (m_currentAnimalIndex > m_currentAnimal.m_animals.Length - 1)
            {
                m_currentAnimalIndex = 0;
            }
        }
        else
        {
            m_currentAnimalIndex--;
            if (m_currentAnimalIndex < 0)
            {
                m_currentAnimalIndex = m_currentAnimal.m_animals.Length - 1;
            }
        }

        // The index is kept across page changes, so the next press indexes the newly loaded
        // animal's m_animals list.
        InitPage(m_currentAnimal.m_animals[m_currentAnimalIndex]);
    }

    public void OnArtActivitiesButtonClick()
    {

    }

    public void OnBookButtonClick()
    {

    }

    public void OnFactsButtonClick()
    {

    }

    public void OnFarmBarnButtonClick()
    {

    }

    public void OnGamesButtonClick()
    {

    }

    public void OnMusicButtonClick()
    {
    }

    public void OnPuzzlesButtonClick()
    {
    }

    public void OnSoundsButtonClick()
    {
    }

    public void OnZooMapButtonClick()
    {
    }

    public void OnNextAnimalButtonClick()
    {
        ChangeAnimal(true);
    }

    public void OnPreviousAnimalButtonClick()
    {
        ChangeAnimal(false);
    }
}
