/*
 * Localizes a parent dashboard label that uses legacy UI Text rather than TextMeshPro, with no
 * font style changes. For a parent language other than en_US, it finds or adds a
 * TranslationKeyInInspectorDump and replaces field values with localization keys. It passes true
 * while the parent dashboard is not yet localized and false once it is.
 */
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;


public class TextToTranslate_ParentDashboard_NotTMP : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Parent Dashboard", null, true)]
    private Text text;

    public override void Translate()
    {
        if (MarketAndLanguage.GetParentLanguage() != Language.en_US)
        {
            var localisedFieldHolder = gameObject.GetComponent<TranslationKeyInInspectorDump>();

            if (localisedFieldHolder == null)
            {
                localisedFieldHolder = gameObject.AddComponent<TranslationKeyInInspectorDump>();
                // Keys are dumped only when this call adds the component for the first time.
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
        if (MarketAndLanguage.GetParentLanguage() != Language.en_US)
        {
            var localisedFieldHolder = gameObject.GetComponent<TranslationKeyInInspectorDump>();

            if (localisedFieldHolder == null)
            {
                localisedFieldHolder = gameObject.AddComponent<TranslationKeyInInspectorDump>();
            }
            // Regenerates the key dump on every call, even for an existing component, before
            // replacing values.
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
