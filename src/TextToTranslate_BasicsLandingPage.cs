/*
 * Translation text component that holds a serialized TextMeshPro reference tagged with the "Basics
 * Main Landing" key.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;
public class TextToTranslate_BasicsLandingPage : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Basics Main Landing")]    
    private TextMeshProUGUI text;
}
