/*
 * Translates a parent dashboard TextMeshPro label through a translation key dump. Awake and
 * SetTextObject record the label's original font style, and each translation restores it, dropping
 * italic when the parent language is zh_CN. For any parent language other than en_US, a
 * TranslationKeyInInspectorDump component is found or added. Its field values are then replaced
 * with localization keys, and the argument depends on whether the parent dashboard is localized.
 */
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_ParentDashboard : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Parent Dashboard", null, true)]
    private TextMeshProUGUI text;
    private FontStyles m_originalStyle;

    protected override void Awake()
    {
        if (text != null)
        {
            // RemoveFlipItalic always builds from this saved style, so repeated calls do not pile
            // up changes.
            m_originalStyle = text.fontStyle;
        }

        base.Awake();
    }

    public void SetTextObject(TextMeshProUGUI p_text)
    {
        this.text = p_text;
        if (text != null)
        {
            m_originalStyle = text.fontStyle;
        }
    }

    private void RemoveFlipItalic()
    {
        if (MarketAndLanguage.GetParentLanguage() == Language.zh_CN)
        {
            // Clears only the italic bit, so Bold|Italic becomes Bold.
            text.fontStyle = m_originalStyle & ~FontStyles.Italic;
        }
        else
        {
            text.fontStyle = m_originalStyle;
        }
    }

    public override void Translate()
    {
        RemoveFlipItalic();
        if (MarketAndLanguage.GetParentLanguage() != Language.en_US)
        {
            var localisedFieldHolder = gameObject.GetComponent<TranslationKeyInInspectorDump>();

            if (localisedFieldHolder == null)
            {
                localisedFieldHolder = gameObject.AddComponent<TranslationKeyInInspectorDump>();
                // Dump keys are built only when the component is newly added here, while
                // RefreshDumpKeyAndTranslate rebuilds them on every call.
                localisedFieldHolder.MakeLocalizationKeyInInspectorDump();
            }

            if (!TranslationManager.instance.isLocalized_parent_dashboard)
            {
                localisedFieldHolder.ReplaceFieldValueToLocalizationKeys(true);
            }
            else
            {
                localisedFieldHolder.ReplaceFieldValueToLocalizationKeys(false);
            }
        }
    }

    public override void RefreshDumpKeyAndTranslate()
    {
        RemoveFlipItalic();
        if (MarketAndLanguage.GetParentLanguage() != Language.en_US)
        {
            var localisedFieldHolder = gameObject.GetComponent<TranslationKeyInInspectorDump>();

            if (localisedFieldHolder == null)
            {
                localisedFieldHolder = gameObject.AddComponent<TranslationKeyInInspectorDump>();
            }
            localisedFieldHolder.MakeLocalizationKeyInInspectorDump();

            if (!TranslationManager.instance.isLocalized_parent_dashboard)
            {
                localisedFieldHolder.ReplaceFieldValueToLocalizationKeys(true);
            }
            else
            {
                localisedFieldHolder.ReplaceFieldValueToLocalizationKeys(false);
            }
        }
    }
}
