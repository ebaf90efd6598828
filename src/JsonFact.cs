/// <summary>
/// JSON shape of one fact: its display text and a voice-over string.
/// </summary>
public class JsonFact
{
    public string text;
    public string voiceOver;
}
