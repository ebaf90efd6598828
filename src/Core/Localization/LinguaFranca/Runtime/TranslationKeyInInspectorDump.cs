/*
 * Keeps, for the components of its GameObject, the inspector values of the fields marked with
 * [TranslationKeyIsValueInInspector]: those values are the translation keys. MakeLocalizationKeyInInspectorDump
 * records them (again, after a text was changed from code); ReplaceFieldValueToLocalizationKeys
 * writes the translations into the fields, or the recorded keys back when backTranslation is set.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class TranslationKeyInInspectorDump : MonoBehaviour
    {
        private class FieldKey
        {
            public Component component;
            public FieldInfo field;
            public string domain;
            public string key;
        }

        private List<FieldKey> m_keys = new List<FieldKey>();

        public void MakeLocalizationKeyInInspectorDump()
        {
            m_keys.Clear();

            foreach (Component component in GetComponents<Component>())
            {
                if (component == null || component == this)
                {
                    continue;
                }

                FieldInfo[] fields = component.GetType().GetFieldInfosIncludingBaseClasses(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                foreach (FieldInfo field in fields)
                {
                    object[] attributes = field.GetCustomAttributes(typeof(TranslationKeyIsValueInInspector), false);

                    if (attributes.Length == 0)
                    {
                        continue;
                    }

                    TranslationKeyIsValueInInspector marker = (TranslationKeyIsValueInInspector)attributes[0];
                    string key = marker.inDomainKey ?? GetText(field.GetValue(component));

                    if (!string.IsNullOrEmpty(key))
                    {
                        m_keys.Add(new FieldKey { component = component, field = field, domain = marker.domainName, key = key });
                    }
                }
            }
        }

        public void ReplaceFieldValueToLocalizationKeys(bool backTranslation)
        {
            foreach (FieldKey fieldKey in m_keys)
            {
                if (fieldKey.component == null)
                {
                    continue;
                }

                string value = backTranslation
                    ? fieldKey.key
                    : TranslationInterpreter.instance.LocalizeString(fieldKey.key, fieldKey.domain, TranslationManager.instance.localizedLanguage);

                SetText(fieldKey.component, fieldKey.field, value);
            }
        }

        private static string GetText(object fieldValue)
        {
            if (fieldValue is string)
            {
                return (string)fieldValue;
            }

            Text text = fieldValue as Text;
            if (text != null)
            {
                return text.text;
            }

            TextMeshProUGUI textPro = fieldValue as TextMeshProUGUI;
            if (textPro != null)
            {
                return textPro.text;
            }

            return null;
        }

        private static void SetText(Component component, FieldInfo field, string value)
        {
            if (field.FieldType == typeof(string))
            {
                field.SetValue(component, value);
                return;
            }

            object fieldValue = field.GetValue(component);

            Text text = fieldValue as Text;
            if (text != null)
            {
                text.text = value;
                return;
            }

            TextMeshProUGUI textPro = fieldValue as TextMeshProUGUI;
            if (textPro != null)
            {
                textPro.text = value;
            }
        }
    }
}
