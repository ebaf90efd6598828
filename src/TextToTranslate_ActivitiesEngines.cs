using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_ActivitiesEngines : TextToTranslate
{
	[SerializeField, TranslationKeyIsValueInInspector("Activities Engines")]
	private TextMeshProUGUI text;
}
