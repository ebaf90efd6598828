/*
 * A TextMeshPro text component in the "Shell" translation domain, which the inspector shows
 * read-only.
 */
using UnityEngine;

using Core.Localization.LinguaFranca.Runtime;
using TMPro;

public class TextToTranslate_Shell : TextToTranslate
{
    [TranslationKeyIsValueInInspector(_domainName: "Shell", _inDomainKey: null, _guiReadOnly: true)]
    [SerializeField] private TextMeshProUGUI text;

}
