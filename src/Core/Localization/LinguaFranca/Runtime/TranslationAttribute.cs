/*
 * Marks a class, field or property whose string value is the translation of the given key
 * (optionally with a gettext context and plural form); LFHandlerComponent writes the localized
 * string into the marked members.
 */
using System;

namespace Core.Localization.LinguaFranca.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class TranslationAttribute : BaseTranslationAttribute
    {
        public TranslationAttribute(string key, string context = null, string pluralForm = null, bool allowDuplicatedkey = true)
            : base(key, context, pluralForm, allowDuplicatedkey)
        {
        }
    }
}
