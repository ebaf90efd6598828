/*
 * Localisable "My Tickets" label: a TextToTranslate subclass whose serialized TextMeshPro field
 * carries that translation key.
 */
using TMPro;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_MyTickets : TextToTranslate
{
    [SerializeField, global::Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector("My Tickets", null, true)]
    private TextMeshProUGUI text;
}
