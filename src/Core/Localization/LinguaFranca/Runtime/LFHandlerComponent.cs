/*
 * A translator registered with TranslationManager that localizes the objects under it. Translate
 * first writes localized strings into MonoBehaviour fields and properties marked with
 * TranslationAttribute. It then handles components whose fields carry
 * TranslationKeyIsValueInInspector: each such component gets a TranslationKeyInInspectorDump made
 * once, and the dumps replace the field values. Last, it raises TextTranslated. TranslateBack
 * calls every dump under the object with backTranslation true.
 */
using Core.Localization.LinguaFranca;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Core.Localization.LinguaFranca.Runtime
{
    public class LFHandlerComponent : MonoBehaviour, ITranslator
    {
        public event EventHandler<EventArgs> TextTranslated;

        [SerializeField] protected bool m_translateChild = true;
        /// <summary>
        /// m_translateChild selects between this object alone and its children; m_translateInactive
        /// only matters in the children case. The inspector-marker pass ignores both flags and
        /// always covers children, inactive ones included.
        /// </summary>
        [SerializeField] protected bool m_translateInactive = true;

        #region Unity Callbacks

        protected virtual void Awake()
        {
            // Registered as an observer for this component's lifetime; OnDestroy removes it.
            TranslationManager.instance.AddObserver(this);
        }

        protected virtual void OnDestroy()
        {
            TranslationManager.instance.RemoveObserver(this);
        }

        #endregion

        #region ITranslator
        public void Translate()
        {
            // The order is attribute-marked members first, then inspector-marked components, then
            // the event.
            TranslateAllFieldAndPropertyWithAttribureInAllComponet();
            TranstaleAllTextSetInInspectorWithAttribute();
            OnTextTranslated(EventArgs.Empty);
        }

        private void TranstaleAllTextSetInInspectorWithAttribute()
        {
            List<Component> components = GetAllComponentInChildrenWichHasMarkerInInspector();

            foreach(var component in components)
            {
                // A component that already has a dump keeps it. So the dump is taken only on its
                // first pass, before any of its values have been replaced.
                var dump = component.GetComponent<TranslationKeyInInspectorDump>();

                if(dump != null)
                {
                    continue;
                }

                //to handle LFString in string members that were not flaged with [TranslationKeyIsValueInInspector], this function must be called before next step
                dump = component.gameObject.AddComponent<TranslationKeyInInspectorDump>();
                dump.MakeLocalizationKeyInInspectorDump();
            }

            // This second loop runs only after every marked component has a dump.
            foreach (var component in components)
            {
                var dump = component.GetComponent<TranslationKeyInInspectorDump>();

                if(dump != null)
                {
                    dump.ReplaceFieldValueToLocalizationKeys(backTranslation: false);
                }
            }
        }

        public void TranslateBack()
        {
            TranslateBackAllTranslationKeyInInspectorDumps();
        }

        private void TranslateBackAllTranslationKeyInInspectorDumps()
        {
            // Covers every dump under this object, inactive ones included, whichever handler
            // created it.
            TranslationKeyInInspectorDump[] dumps = gameObject.GetComponentsInChildren<TranslationKeyInInspectorDump>(true);
            foreach(var dump in dumps)
            {
                dump.ReplaceFieldValueToLocalizationKeys(true);
            }
        }


        protected virtual void OnTextTranslated(EventArgs e)
        {
            TextTranslated?.Invoke(this, e);
        }

        #endregion
 
        private List<Component> GetAllComponentInChildrenWichHasMarkerInInspector()
        {
            //Always remember only get all component in children not gameObject, cause we do not want Translation affect another model

            Component[] components = gameObject.GetComponentsInChildren<Component>(true);

            List<Component> componentsHasMarker = new List<Component>();

            Component lastComponent = null;

            foreach (var component in components)
            {
                // A null entry stands for a missing script on the object; it is logged and
                // skipped.
                if(component == null)
                {
                    Debug.LogWarning("MISSING COMPONENT detected on object name=" + gameObject.name );
                    continue;
                }

                Type type = component.GetType();

                // The extension walks up the base classes, so private fields declared in a base
                // type are searched as well.
                FieldInfo[] fields = type.GetFieldInfosIncludingBaseClasses( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );

                foreach (var field in fields)
                {
                    object[] attributes = field.GetCustomAttributes(inherit: false);                    
                    foreach (var attr in attributes)
                    {                      
                        if (attr is TranslationKeyIsValueInInspector)
                        {
                            // lastComponent stops a component with several marked fields from
                            // being added once per field.
                            if (component != lastComponent)
                            {                 
                                componentsHasMarker.Add( component );
                                lastComponent = component;
                            }

                            //once at least does attribute appear once, we just add component once but end the atribute iteration
                            break;
                        }
                    }
                }
            }

            componentsHasMarker = RemoveDuplicated( componentsHasMarker );

            return componentsHasMarker;
        }

        /// <summary>
        /// Keeps the first occurrence of each component, in the original order.
        /// </summary>
        private List<Component> RemoveDuplicated(List<Component> comps)
        {
            List<Component> cmps = new List<Component>();

            foreach(var cmp in comps)
            {
                if( !cmps.Contains(cmp) )
                {
                    cmps.Add( cmp );
                }
            }

            return cmps;    
        }

        private void TranstaleAllTextMeshProComponents()
        {
            TextMeshProUGUI[] tmpTexts = m_translateChild ? gameObject.GetComponentsInChildren<TextMeshProUGUI>(m_translateInactive) : gameObject.GetComponents<TextMeshProUGUI>();
            if (tmpTexts == null || tmpTexts.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but TextMeshProUGUI not found" + this.gameObject.name);
                return;
            }

            foreach (TextMeshProUGUI tmp in tmpTexts)
            {
                // The text's current content is the lookup input. A null result leaves the text
                // unchanged and logs a warning.
                string localizedString = TranslationInterpreter.instance.LocalizeString(tmp.text);
                if (localizedString != null)
                {
                    tmp.text = localizedString;
                }
                else
                {
                    Debug.LogWarning("LFHandlerComponent on object but translated TextMeshProUGUI not foundtext.text " + this.gameObject.name);
                }
            }
        }

        private void TranstaleAllTextComponents()
        {
            Text[] texts = m_translateChild ? gameObject.GetComponentsInChildren<Text>(m_translateInactive) : gameObject.GetComponents<Text>();
            if (texts == null || texts.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but Text not found" + this.gameObject.name);
                return;
            }

            foreach (Text txt in texts)
            {
                string localizedString = TranslationInterpreter.instance.LocalizeString(txt.text);
                if (localizedString != null)
                {
                    txt.text = localizedString;
                }
                else
                {
                    Debug.LogWarning("LFHandlerComponent on object but translated text not foundtext.text " + this.gameObject.name);
                }
            }
        }

       
        private void TranslateAllFieldAndPropertyWithAttribureInAllComponet()
        {

            MonoBehaviour[] monoBehaviours = m_translateChild ? gameObject.GetComponentsInChildren<MonoBehaviour>(m_translateInactive) : gameObject.GetComponents<MonoBehaviour>();

            foreach (var component in monoBehaviours)
            {
                if (component != null)
                {
                    Type type = component.GetType();

                    // With these flags the result includes inherited public properties but not
                    // private ones declared in base classes, and no static properties.
                    PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                    foreach (var property in properties)
                    {
                        foreach (var attr in property.GetCustomAttributes(inherit: false))
                        {
                            if (attr is TranslationAttribute)
                            {
                                var translationAttr = attr as TranslationAttribute;
                                // A null result keeps the member's current value and logs a
                                // warning.
                                string localizedString = TranslationInterpreter.instance.LocalizeAttribute(translationAttr);

                                if (localizedString != null)
                                {
                                    property.SetValue(component, localizedString, null);
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found type  =" + type + " property = "+ property.Name + "gameObject = " + this.gameObject.name);
                                }
                            }
                        }
                    }

                    // Private fields inherited from base types come through the base-class walk.
                    // Static fields are left out by the Instance flag.
                    var fields = type.GetFieldInfosIncludingBaseClasses(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                    foreach (var field in fields)
                    {
                        foreach (var attr in field.GetCustomAttributes(inherit: false))
                        {
                            if (attr is TranslationAttribute)
                            {
                                var translationAttr = attr as TranslationAttribute;
                                string localizedString = TranslationInterpreter.instance.LocalizeAttribute(translationAttr);

                                if (localizedString != null)
                                {
                                    // SetValue throws when the field cannot hold a string. The
                                    // exception is logged along with the key, and the loop moves
                                    // on to the next field.
                                    try
                                    {
                                        field.SetValue(component, localizedString);
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogException(e);
                                        Debug.Log(" localizedString = " + localizedString + " component = " + component + " attr.key = " + translationAttr.key);
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found type  =" + type + " property = " + field.Name + "gameObject = " + this.gameObject.name);
                                }
                            }
                        }
                    }
                }
            }

         }
    }
}
