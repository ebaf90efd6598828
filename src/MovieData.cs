/*
 * Holds the data behind movie activity buttons. ButtonsInfo and ButtonStructure are
 * Newtonsoft.Json shapes whose snake-case keys are mapped through JsonProperty. MovieButtonInfo
 * pairs a UI Image and Text with one ButtonStructure. MovieImages is a lazily created, shared
 * sprite dictionary keyed by string.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System.Collections.Generic;

public class ButtonsInfo : SerializableObject
{
    /// <summary>
    /// activityIds is read from the activity_ids key and activityInfo from activity_info, which
    /// maps string keys to button data.
    /// </summary>
    [JsonProperty("activity_ids")] public List<string> activityIds { get; set; }
    [JsonProperty("activity_info")]
    public Dictionary<string, ButtonStructure> activityInfo { get; set; }
}

public class ButtonStructure : SerializableObject
{
    public string icon { get; set; }
    [JsonProperty("icontext")]
    public string iconText { get; set; }
    public string url { get; set; }
    public string type { get; set; }
    public string sound { get; set; }
}

public class MovieButtonInfo
{
    private Image m_image;
    private ButtonStructure m_buttonStruct;
    private Text m_text;
    public MovieButtonInfo(Image img, Text txt, ButtonStructure btnStruct)
    {
        areaImage = img;
        areaText = txt;
        buttonStruct = btnStruct;
    }

    public Image areaImage
    {
        get { return m_image; }
        set { m_image = value; }
    }

    public ButtonStructure buttonStruct
    {
        get { return m_buttonStruct; }
        set { m_buttonStruct = value; }
    }

    public Text areaText
    {
        get { return m_text; }
        set { m_text = value; }
    }
}

public class MovieImages
{
    /// <summary>
    /// Created on the first Get and kept in a static field, so every caller shares one images
    /// dictionary.
    /// </summary>
    private static MovieImages m_instance;

    private MovieImages() {
        images = new Dictionary<string, Sprite>();
    }

    public Dictionary<string, Sprite> images { get; set; }

    public static MovieImages Get()
    {
        if(m_instance == null)
        {
            m_instance = new MovieImages();
        }
        return m_instance;
    }
}
