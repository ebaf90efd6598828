/*
 * Extends TextToTranslate with an inspector-set TextMeshProUGUI field carrying a translation-key
 * attribute given "classroom".
 */
using TMPro;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_Classroom : TextToTranslate
{
    #region EDITOR INSPECTOR VARIABLES

    [TranslationKeyIsValueInInspector("classroom", null, true)]
    [SerializeField]
    private TextMeshProUGUI text;

    #endregion EDITOR INSPECTOR VARIABLES
}
