/*
 * Base of views whose buttons are wired by name: every Button found under a given root (the root
 * included) whose object name matches a [BindedHandlerForButton("Name")] method, or a parameterless
 * method of the same name, of the handler owner (this object unless given) gets that method on its
 * onClick.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Forms
{
    public class BindedObject : MonoBehaviour
    {
        protected void SubcribeButons()
        {
            SubcribeButons(transform);
        }

        protected void SubcribeButons(Transform root)
        {
            SubcribeButons(root, null, false);
        }

        protected void SubcribeButons(Transform root, object handlerOwner, bool includeInactive)
        {
            if (root == null)
            {
                return;
            }

            object owner = handlerOwner ?? this;
            foreach (Button button in root.GetComponentsInChildren<Button>(includeInactive))
            {
                MethodInfo handler = FindHandler(owner.GetType(), button.gameObject.name);
                if (handler != null)
                {
                    button.onClick.AddListener(() => handler.Invoke(owner, null));
                }
            }
        }

        private static MethodInfo FindHandler(Type ownerType, string buttonName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo sameName = null;

            for (Type type = ownerType; type != null && type != typeof(BindedObject); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (method.GetParameters().Length != 0)
                    {
                        continue;
                    }

                    foreach (BindedHandlerForButton attribute in method.GetCustomAttributes(typeof(BindedHandlerForButton), true))
                    {
                        if (attribute.name == buttonName)
                        {
                            return method;
                        }
                    }

                    if (sameName == null && method.Name == buttonName)
                    {
                        sameName = method;
                    }
                }
            }

            return sameName;
        }
    }
}
