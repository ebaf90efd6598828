/*
 * Adds one TextMeshPro label for translation, tagged with the "Keyboard" attribute argument.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Keyboard : TextToTranslate
{
	[SerializeField]
	[TranslationKeyIsValueInInspector("Keyboard")]
	private TextMeshProUGUI text = null;
}
