/*
 * Typed container that accepts only children of type T or a subtype and returns them as T. Lookups
 * use the inherited dictionary of children keyed by id. A child of the wrong type is logged as an
 * error and gives null instead of an exception.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    [Serializable]
    public class SerializableContainer<T> : SerializableContainerBase where T : SerializableObject
    {
        public SerializableContainer()
        {
        }

        public override Type GetChildType()
        {
            return typeof(T);
        }

        /// <summary>
        /// Returns null for a missing id, and GetChildById has already logged an error in that
        /// case.
        /// </summary>
        public virtual T GetById(int id)
        {
            var findChild = GetChildById(id);
            if (findChild == null)
                return null;

            if (findChild is T)
                return findChild as T;

            Debug.LogError("Type Error in keeper " + GetType().Name + " child type must be derived from "
                           + typeof(T) + " but child type is" + findChild.GetType().Name);
            return null;
        }

        /// <summary>
        /// Scans all children. When several share the name, the first one met in dictionary order
        /// is kept and a warning is logged for each further match.
        /// </summary>
        public virtual T GetByName(string name)
        {
            SerializableObject findChild = null;
            foreach (var child in children.Values)
            {
                if (child.name == name)
                {
                    if (findChild == null)
                        findChild = child;
                    else
                        Debug.LogWarning("Several child finded with name = " + name
                                         + "ids = " + findChild.id + " , " + child.id);
                }
            }

            if (findChild == null)
                return null;

            if (findChild is T)
                return findChild as T;

            Debug.LogError("Type Error in keeper " + GetType().Name + " child type must be derived from "
                           + typeof(T) + " but child type is" + findChild.GetType().Name);
            return null;
        }

        /// <summary>
        /// Overrides the base Add, so a container child always goes into the dictionary here and is
        /// never routed to a field. A null argument fails the type test and is logged as a wrong
        /// type, and duplicate ids are rejected by AddToChildren.
        /// </summary>
        public override void Add(SerializableObject serializableObject)
        {
            if (!(serializableObject is T))
            {
                Debug.LogError("Can't Add to keeper " + GetType().Name + " wrong child type + " + typeof(T)
                               + " only derived types allowed");
                return;
            }
            AddToChildren(serializableObject);
        }
    }
}
