using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

namespace CYDAVIK.Core.V1.Localization
{
	public class TextToTranslate_Popups : TextToTranslate
	{
		[SerializeField]
		[TranslationKeyIsValueInInspector("Popups")]
		private TextMeshProUGUI text = null;
	}
}
