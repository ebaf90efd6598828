/*
 * Looks up translations in gettext catalogs: the compiled .mo file of a domain for a language is a
 * TextAsset at Resources "Localization/<locale>/<domain>" (locale as in LanguageToString, e.g.
 * "zh-CN"; the domain "messages" when none is given). A string without a translation, or a
 * language without a catalog, comes back unchanged, as gettext does.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NGettext;
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class TranslationInterpreter
    {
        private const string CATALOGS_PATH = "Localization/";
        private const string DEFAULT_DOMAIN = "messages";

        private static TranslationInterpreter m_instance;

        private Dictionary<string, Catalog> m_catalogs = new Dictionary<string, Catalog>();

        public static TranslationInterpreter instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new TranslationInterpreter();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Translates into the current language of TranslationManager.
        /// </summary>
        public string LocalizeString(string key)
        {
            return LocalizeString(key, null, TranslationManager.instance.currentLanguage);
        }

        public string LocalizeString(string key, string domain, Language language)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return GetCatalog(domain, language).GetString(key);
        }

        public string LocalizeAttribute(TranslationAttribute attribute)
        {
            Catalog catalog = GetCatalog(null, TranslationManager.instance.currentLanguage);

            if (!string.IsNullOrEmpty(attribute.context))
            {
                return catalog.GetParticularString(attribute.context, attribute.key);
            }

            return catalog.GetString(attribute.key);
        }

        private Catalog GetCatalog(string domain, Language language)
        {
            string locale;
            if (!LanguageToString.languageToString.TryGetValue(language, out locale))
            {
                locale = language.ToString();
            }

            string path = CATALOGS_PATH + locale + "/" + (string.IsNullOrEmpty(domain) ? DEFAULT_DOMAIN : domain);

            Catalog catalog;
            if (!m_catalogs.TryGetValue(path, out catalog))
            {
                TextAsset mo = Resources.Load<TextAsset>(path);
                CultureInfo culture = CultureInfo.InvariantCulture;

                if (mo != null && mo.bytes != null && mo.bytes.Length > 0)
                {
                    catalog = new Catalog(new MemoryStream(mo.bytes), culture);
                }
                else
                {
                    catalog = new Catalog(culture);
                }

                m_catalogs[path] = catalog;
            }

            return catalog;
        }
    }
}
