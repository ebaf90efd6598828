/*
 * Subclass of TextToTranslate that only adds a serialized TextMeshPro field marked for the Basics
 * Subpages group.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;

public class TextToTranslate_BasicsSubpages : TextToTranslate {

	[SerializeField]
	[TranslationKeyIsValueInInspector("Basics Subpages")]
	private TextMeshProUGUI text;
}
