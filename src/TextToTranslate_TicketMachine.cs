/*
 * Adds a serialized TextMeshProUGUI field, tagged "Ticket Machine", to TextToTranslate.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_TicketMachine : TextToTranslate
{
	[SerializeField, TranslationKeyIsValueInInspector("Ticket Machine")]
	private TextMeshProUGUI text;
}
