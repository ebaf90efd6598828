/*
 * Builds one glossary entry and plays its audio. Create instantiates the cell prefab under the
 * given parent, stores the element and calls Initialize. Initialize fills the texts, loads the
 * picture from the manager's asset bundle by file name and places the end line at the cell's
 * bottom. GetVisualHeight measures the same layout that GlossaryManager uses to stack cells.
 * PlayWordSound and OnDescriptionClicked stop the clip this cell last started, then stream a new
 * one from the CDN root.
 */
using System;
using System.IO;
using CYDAVIK.Glossary.V1.Core;
using CYDAVIK.Glossary.V1.JSON;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;

public class UIGlossaryCell : MonoBehaviour
{
    public const string PREFAB_NAME = "glossarycell_prefab_bookplayer";
    const string INSTANCE_NAME = "GlossaryCell";
    string m_cellTitle;

    AudioClip m_cellAudio;
    string m_cellDefinition;
    string m_cellExample;
    JsonGlossaryElement m_jsonGlossaryElement;
    /// <summary>
    /// Id the audio player returned for this cell's latest clip. It is null until the first play
    /// callback, and it only ever refers to this cell's own clips.
    /// </summary>
    string m_currentPlaying;

    //Cell Component
    public Text m_wordTitle;
    public Text m_description;
    public Text m_example;
    public RawImage m_Image;
    public Image m_EndLine;
    public Button m_audioButton;

    public static UIGlossaryCell Create(JsonGlossaryElement jsonGlossaryElement, Transform parent)
    {
        GameObject glossaryObject = Instantiate(GlossaryManager.m_uiPrefabs.m_uiGlossaryCell) as GameObject;
        // Passing false keeps the prefab's local position and scale under the new parent.
        glossaryObject.transform.SetParent(parent.transform, false);
        glossaryObject.name = INSTANCE_NAME;
        UIGlossaryCell cell = glossaryObject.GetComponent<UIGlossaryCell>();

        //set glossary
        cell.m_jsonGlossaryElement = jsonGlossaryElement;

        // Initialize reads m_jsonGlossaryElement, so the element must be assigned first.
        cell.Initialize();

        return glossaryObject.GetComponent<UIGlossaryCell>();
    }

    void Initialize()
    {
        
        //Set Glossary Data
        m_wordTitle.text = m_jsonGlossaryElement.Word;
        m_description.text = m_jsonGlossaryElement.Definition;
        // The example is appended below the definition in the same Text, so its lines count toward
        // preferredHeight and the cell height.
        if (m_jsonGlossaryElement.Example != null && m_jsonGlossaryElement.Example != String.Empty)
        {
            m_description.text += "\n\n" + m_jsonGlossaryElement.Example;
        }

        //Load Image
        if (m_jsonGlossaryElement.image != null && m_jsonGlossaryElement.image != String.Empty)
        {
            // The asset name is the file name minus its last four characters, so "img/cat.png"
            // becomes "cat". A file name shorter than four characters makes Substring throw.
            var ImageUrl = Path.GetFileName(m_jsonGlossaryElement.image);
            ImageUrl = ImageUrl.Substring(0, ImageUrl.Length - 4); //Remove extension
            Debug.Log("ImageUrl = " + ImageUrl);
            Texture tempTexture = GlossaryManager.m_instance.m_bundlePackage.LoadAsset<Texture>(ImageUrl);
            m_Image.GetComponent<RawImage>().texture = tempTexture;
            // Places the image 14 units below the description's bottom. With description y 60 and
            // preferred height 40: y = -(60 + 40 + 14) = -114.
            m_Image.rectTransform.anchoredPosition = new Vector2(0, -((m_description.rectTransform.anchoredPosition.y + m_description.preferredHeight) + 14));
        }
        else
        {
            m_Image.gameObject.SetActive(false);
        }

        //Set Passive Lines
        m_EndLine.rectTransform.anchoredPosition = new Vector2(0, -GetVisualHeight());
    }

    //Called on Button
    public void PlayWordSound()
    {

        // Stops only this cell's previous clip, and only if it is still playing, so a second tap
        // restarts the sound instead of overlapping it.
        if (m_currentPlaying != null)
            if (UnityAudioPlayerController.instance.IsPlaying(m_currentPlaying))
                UnityAudioPlayerController.instance.StopSound(m_currentPlaying);
        
        string cdnContentRootUrl = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);
        
        // The URL is a plain string concatenation, so wordsnd must be a path relative to the CDN
        // content root.
        string fullSoundUrl = cdnContentRootUrl + m_jsonGlossaryElement.wordsnd;
       
        Debug.Log("Glossary sound url: " + fullSoundUrl);
        // The callback stores the new clip id, which the next tap uses to stop it.
        UnityAudioPlayerController.instance.PlaySound(
            new SoundConfigParamObject { m_pathToClip = fullSoundUrl }, null, (success, id) => { m_currentPlaying = id; });

    }

    /// <summary>
    /// Adds fixed margins and measured parts: 65 + 8 + description height + 8, plus image height +
    /// 8 when there is an image. A 40-high description gives 121, and adding a 100-high image gives
    /// 229.
    /// </summary>
    public float GetVisualHeight()
    {

        float visualHeight = 0;

        float yMargin = 65;
        float advanceMargin = 8;
        visualHeight += yMargin;
        visualHeight += advanceMargin;
        visualHeight += m_description.preferredHeight;
        visualHeight += advanceMargin;
        Debug.Log("m_description.preferredHeight = " + m_description.preferredHeight);
         
        // Checks the same image field as Initialize, so a cell with a hidden image adds no image
        // height.
        if (m_jsonGlossaryElement.image != string.Empty && m_jsonGlossaryElement.image != null)
        {
            visualHeight += m_Image.rectTransform.rect.height;
            visualHeight += advanceMargin;
        }


        return visualHeight;

    }

    //Called on Button
    public void OnDescriptionClicked()
    {

        // Works like PlayWordSound but plays the definition sound. Both methods share
        // m_currentPlaying, so a tap on either one stops the other's clip.
        if (m_currentPlaying != null)
            if (UnityAudioPlayerController.instance.IsPlaying(m_currentPlaying))
                UnityAudioPlayerController.instance.StopSound(m_currentPlaying);
        
        string cdnContentRootUrl = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);
        
        string fullSoundUrl = cdnContentRootUrl + m_jsonGlossaryElement.Defsound;
       
        Debug.Log("Glossary sound url - description: " + fullSoundUrl);
        UnityAudioPlayerController.instance.PlaySound(
            new SoundConfigParamObject { m_pathToClip = fullSoundUrl }, null, (success, id) => { m_currentPlaying = id; });

    }
}
