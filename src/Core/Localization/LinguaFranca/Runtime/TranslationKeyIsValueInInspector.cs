/*
 * Marks a serialized text field (a Text, a TextMeshPro text or a string) whose value as set in the
 * inspector is itself the translation key, looked up in the named domain. TranslationKeyInInspectorDump
 * records those values and swaps them for their translations and back.
 */
using System;

namespace Core.Localization.LinguaFranca.Runtime
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class TranslationKeyIsValueInInspector : Attribute
    {
        public string domainName;
        public string inDomainKey;
        public bool guiReadOnly;

        public TranslationKeyIsValueInInspector(string _domainName = null, string _inDomainKey = null, bool _guiReadOnly = false)
        {
            domainName = _domainName;
            inDomainKey = _inDomainKey;
            guiReadOnly = _guiReadOnly;
        }
    }
}
