/*
 * Translatable label variant whose text field uses the SubjectPages key attribute.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

	public class TextToTranslate_SubjectPages : TextToTranslate
	{
		[SerializeField]
		[TranslationKeyIsValueInInspector("SubjectPages")]
		private TextMeshProUGUI text;
	}
