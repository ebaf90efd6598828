/*
 * Holds the language the app shows and tells its observers when it changes. The app switches
 * between the default language and the localized language of the market (both from AppData);
 * the parent dashboard has its own language and observer list. Observers (ITranslator) get
 * Translate when the new language is localized and TranslateBack when it is the default one;
 * m_observerDelegates is called with the new language after them.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class TranslationManager
    {
        private static TranslationManager m_instance;

        private List<ITranslator> m_observers = new List<ITranslator>();
        private List<ITranslator> m_observers_parent_dashboard = new List<ITranslator>();

        private Language? m_currentLanguage;
        private Language? m_currentLanguage_parent_dashboard;

        public Action<Language> m_observerDelegates;

        public static TranslationManager instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new TranslationManager();
                }

                return m_instance;
            }
        }

        public Language defaultLanguage { get { return AppData.DefaultLanguage; } }

        public Language localizedLanguage { get { return AppData.LocalizedLanguage; } }

        public Language currentLanguage { get { return m_currentLanguage ?? defaultLanguage; } }

        public Language currentLanguage_parent_dashboard
        {
            get { return m_currentLanguage_parent_dashboard ?? defaultLanguage; }
            set { m_currentLanguage_parent_dashboard = value; }
        }

        public bool isLocalized { get { return currentLanguage != defaultLanguage; } }

        public bool isLocalized_parent_dashboard { get { return currentLanguage_parent_dashboard != defaultLanguage; } }

        public void AddObserver(ITranslator observer)
        {
            if (!m_observers.Contains(observer))
            {
                m_observers.Add(observer);
            }
        }

        public void RemoveObserver(ITranslator observer)
        {
            m_observers.Remove(observer);
        }

        public void AddObserver_parent_dashboard(ITranslator observer)
        {
            if (!m_observers_parent_dashboard.Contains(observer))
            {
                m_observers_parent_dashboard.Add(observer);
            }
        }

        public void RemoveObserver_parent_dashboard(ITranslator observer)
        {
            m_observers_parent_dashboard.Remove(observer);
        }

        /// <summary>
        /// Shows the given language; with sendMessage the observers are told at once.
        /// </summary>
        public void SelectLanguage(Language language, bool sendMessage)
        {
            m_currentLanguage = language;

            if (sendMessage)
            {
                SendTranslationMessage();
            }
        }

        public void ToggleLanguage()
        {
            SelectLanguage(isLocalized ? defaultLanguage : localizedLanguage, true);
        }

        public void SendTranslationMessage()
        {
            Notify(m_observers, isLocalized);

            if (m_observerDelegates != null)
            {
                m_observerDelegates(currentLanguage);
            }
        }

        public void ToggleLanguage_parent_dashboard()
        {
            m_currentLanguage_parent_dashboard = isLocalized_parent_dashboard ? defaultLanguage : localizedLanguage;
            SetTranslationToCurrentLanguage_parent_dashboard();
        }

        public void SetTranslationToCurrentLanguage_parent_dashboard()
        {
            Notify(m_observers_parent_dashboard, isLocalized_parent_dashboard);
        }

        private static void Notify(List<ITranslator> observers, bool localized)
        {
            foreach (ITranslator observer in observers.ToArray())
            {
                // A destroyed component compares equal to null and is dropped.
                UnityEngine.Object unityObject = observer as UnityEngine.Object;
                if (observer == null || (unityObject is UnityEngine.Object && unityObject == null))
                {
                    observers.Remove(observer);
                    continue;
                }

                if (localized)
                {
                    observer.Translate();
                }
                else
                {
                    observer.TranslateBack();
                }
            }
        }
    }
}
