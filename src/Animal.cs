/// <summary>
/// Plain data for one animal: the constructor stores each argument in the matching field and keeps
/// the passed arrays by reference rather than copying them.
/// </summary>
public class Animal
{
    public string m_id;
    public string m_name;
    public string m_setting;
    public string m_videoCameraButtonRO;
    public string m_soundsButtonRO;
    public string m_bookButtonRO;
    public string m_artActivitiesButtonRO;
    public string m_puzzlesButtonRO;
    public string[] m_animals;
    public Fact[] m_facts;

    /// <summary>
    /// Arguments map one to one, in order, onto the fields; nothing is checked, so null strings or
    /// arrays are kept as they are.
    /// </summary>
    public Animal(string id, string name, string setting, string videoCameraButtonRO, string soundsButtonRO, string bookButtonRO, string artActivitiesButtonRO, string puzzlesButtonRO, string[] animals, Fact[] facts)
    {
        m_id = id;
        m_name = name;
        m_setting = setting;
        m_videoCameraButtonRO = videoCameraButtonRO;
        m_soundsButtonRO = soundsButtonRO;
        m_bookButtonRO = bookButtonRO;
        m_artActivitiesButtonRO = artActivitiesButtonRO;
        m_puzzlesButtonRO = puzzlesButtonRO;
        m_animals = animals;
        m_facts = facts;
    }
}
