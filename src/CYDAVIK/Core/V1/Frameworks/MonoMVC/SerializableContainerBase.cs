/*
 * Untyped base for containers. SerializableObject.Add places instances into matching fields or
 * properties, and SerializableContainer<T> narrows GetChildType to T.
 */
using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    [Serializable]
    public class SerializableContainerBase : SerializableObject
    {
        public SerializableContainerBase()
        {
        }

        public virtual Type GetChildType()
        {
            return typeof(SerializableObject);
        }
    }
}
