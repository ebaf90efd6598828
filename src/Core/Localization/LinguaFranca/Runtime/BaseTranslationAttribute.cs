/*
 * An attribute carrying a translation key, an optional context and plural form, and a
 * duplicate-key flag that defaults to true, all kept in public fields.
 */
using System;
namespace Core.Localization.LinguaFranca.Runtime
{
    public class BaseTranslationAttribute : Attribute
    {
        public string key;
        public string context;
        public string pluralForm;
        public bool allowDuplicatedkey;
        public BaseTranslationAttribute(string key, string context = null, string pluralForm = null, bool allowDuplicatedkey = true)
        {
            this.key = key;
            this.context = context;
            this.pluralForm = pluralForm;
            this.allowDuplicatedkey = allowDuplicatedkey;
        }

    }
}
