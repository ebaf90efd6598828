/*
 * Translatable My Stats label, keyed by its inspector text value.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using TMPro;

public class TextToTranslate_MyStats : TextToTranslate
{
    [TranslationKeyIsValueInInspector("My Stats", null)]
    [SerializeField]
    private TextMeshProUGUI text;
}
