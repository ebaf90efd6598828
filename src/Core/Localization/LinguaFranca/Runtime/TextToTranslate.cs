/*
 * Base of the components that hold one text whose inspector value is its translation key (the
 * field marked with [TranslationKeyIsValueInInspector] in each subclass). The first translation
 * records the keys in a TranslationKeyInInspectorDump on the same object, or takes the one there (a
 * parent dashboard text makes its own at its first translation out of English); while enabled the
 * component follows the language toggles of TranslationManager, showing the translation when the
 * app is localized and the key otherwise. RefreshDumpKeyAndTranslate takes a text set from code as the new key.
 */
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class TextToTranslate : MonoBehaviour, ITranslator
    {
        private TranslationKeyInInspectorDump m_dump;

        protected virtual void Awake()
        {
            // The dump is found or made at the first translation (Dump), not here.
        }

        protected virtual void OnEnable()
        {
            TranslationManager.instance.AddObserver(this);
            Translate();
        }

        protected virtual void OnDisable()
        {
            TranslationManager.instance.RemoveObserver(this);
        }

        public virtual void Translate()
        {
            Dump().ReplaceFieldValueToLocalizationKeys(!TranslationManager.instance.isLocalized);
        }

        public virtual void TranslateBack()
        {
            Dump().ReplaceFieldValueToLocalizationKeys(true);
        }

        public virtual void RefreshDumpKeyAndTranslate()
        {
            Dump().MakeLocalizationKeyInInspectorDump();
            Translate();
        }

        /// <summary>The dump of this object; made, with the keys its fields hold now, at its first translation.</summary>
        private TranslationKeyInInspectorDump Dump()
        {
            if (m_dump == null)
            {
                m_dump = GetComponent<TranslationKeyInInspectorDump>();
            }
            if (m_dump == null)
            {
                m_dump = gameObject.AddComponent<TranslationKeyInInspectorDump>();
                m_dump.MakeLocalizationKeyInInspectorDump();
            }
            return m_dump;
        }
    }
}
