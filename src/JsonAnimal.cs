/// <summary>
/// Field-for-field JSON shape of Animal, with facts held as JsonFact entries rather than Fact.
/// </summary>
public class JsonAnimal
{
    public string id;
    public string name;
    public string setting;
    public string videoCameraButtonRO;
    public string soundsButtonRO;
    public string bookButtonRO;
    public string artActivitiesButtonRO;
    public string puzzlesButtonRO;
    public string[] animals;
    public JsonFact[] facts;
}
