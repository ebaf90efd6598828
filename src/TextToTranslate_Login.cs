/*
 * Extends TextToTranslate with a serialized TextMeshPro field whose inspector value is tagged as a
 * Login translation key.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Login : TextToTranslate
{
    [TranslationKeyIsValueInInspector("Login", null, true)]
    [SerializeField]
    TextMeshProUGUI text;
}
