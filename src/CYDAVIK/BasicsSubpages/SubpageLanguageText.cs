/*
 * Subclass of TextToTranslate that adds a serialized title Text reference tagged with a Basics
 * Subpages translation attribute.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BasicsSubpages
{
    public class SubpageLanguageText : TextToTranslate
    {
        [TranslationKeyIsValueInInspector("Basics Subpages")]
        [SerializeField] private Text m_title;
    }
}
