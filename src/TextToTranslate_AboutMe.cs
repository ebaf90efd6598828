/*
 * Holds one TextMeshPro label set in the Inspector, tagged "About Me" for translation.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_AboutMe : TextToTranslate
{
    [TranslationKeyIsValueInInspector("About Me")]
    [SerializeField]
    TextMeshProUGUI text;
}
