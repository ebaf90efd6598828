/*
 * TextToTranslate subclass holding one TextMeshPro label, marked with the student_homepage
 * translation-key attribute.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_StudentHomepage : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("student_homepage")] 
    private TextMeshProUGUI text;
}
