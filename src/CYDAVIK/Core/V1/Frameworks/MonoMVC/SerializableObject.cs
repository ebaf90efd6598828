/*
 * Base for all model data: each instance has an id, a name, a prototype id, import strings, and a
 * dictionary of children keyed by id. Ids come from one static counter. Every constructor and
 * every id assignment keeps that counter above the highest id set so far, so each generated id is
 * larger than any id set before it. Add either puts a container child into a matching public field
 * or property, or stores it in the dictionary. The other methods find, walk and count children by
 * id or by position, and Clone is the prototype hook for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    [Serializable]
    public class SerializableObject
    {
        /// <summary>
        /// The counter is static, so one sequence is shared by every subclass and ids are unique
        /// across types.
        /// </summary>
        private static int globalInstanceId = 1;
        private int m_id;

        protected Dictionary<int, SerializableObject> m_children = new Dictionary<int, SerializableObject>();

        /// <summary>
        /// Copies the fields but gives the copy a new id. Each child is cloned through its own
        /// Clone and stored under the clone's new id, so the child ids in the copy differ from the
        /// original's.
        /// </summary>
        protected SerializableObject(SerializableObject other)
        {
            name = other.name;
            id = GetNextInstanceId();
            protoId = other.protoId;
            import = other.import;
            importChild = other.importChild;

            foreach (var child in other.children.Values)
            {
                var prototypeClone = child.Clone();
                m_children.Add(prototypeClone.id, prototypeClone);
            }
        }

        public SerializableObject()
        {
            id = GetNextInstanceId();
        }

        /// <summary>
        /// Takes an explicit id. The id setter moves the counter, so after new
        /// SerializableObject(50) the next generated id is at least 51.
        /// </summary>
        public SerializableObject(int id)
        {
            this.id = id;
        }



        public int id
        {
            get { return m_id; }
            // Example: with the counter at 5, setting id 12 moves it to 13, while setting id 3
            // leaves it at 5.
            set
            {
                m_id = value;
				if (value >= globalInstanceId)
					globalInstanceId = value + 1;
			}
        }

        public string name { get; set; }

        public int protoId { get; set; }

        public string import { get; set; }

        public string importChild { get; set; }

        public Dictionary<int, SerializableObject> children
        {
            get { return m_children; }
            set { m_children = value; }
        }

        /// <summary>
        /// Post-increment: returns the current counter value and then advances it.
        /// </summary>
        private static int GetNextInstanceId()
        {
            return globalInstanceId++;
        }

        /// <summary>
        /// The base version logs an error and falls back to a plain SerializableObject copy, which
        /// drops the subclass type and any data the subclass adds.
        /// </summary>
        public virtual SerializableObject Clone()
        {
            Debug.LogError("[URGENT ERROR] Pattern prototype requires to implement function Clone for type" +
                           base.GetType());
            return new SerializableObject(this);
        }

        public override string ToString()
        {
                return string.Format("{0}: id = {1} name = {2} import = {3} count = {4}", GetType().Name, id, name,
                import, count);
        }

        /// <summary>
        /// Children are keyed by their id. A second child with the same id is logged and ignored,
        /// and the first one stays.
        /// </summary>
        public void AddToChildren(SerializableObject child)
        {
            if (m_children.ContainsKey(child.id))
			{
				Debug.LogError("Cannot add child to parent type = " + GetType().Name + " parent.id = " + id + " parent.name = " + name
							   + " because child with id = " + child.id + " already exist");
				return;
			}
			m_children.Add(child.id, child);
        }

        /// <summary>
        /// A container child goes first to a public instance field, then to a public property,
        /// whose declared type equals its exact runtime type. Only if neither exists does it fall
        /// through to the dictionary. Null is logged and not added.
        /// </summary>
        public virtual void Add(SerializableObject child)
        {
			if (child == null)
			{
				Debug.LogError("Cannot add child to parent type = "+ GetType().Name + " parent.id=" + id + " parent.name = "+ name
							   + "because child is nul");
				return;
			}

            if (child is SerializableContainerBase)
            {
                var addedToField = AddChildAsKeeperToField(child as SerializableContainerBase);
                if (addedToField)
                    return;
                var addedToProperty = AddChildAsKeeperToProperty(child as SerializableContainerBase);
                if (addedToProperty)
                    return;
            }
            AddToChildren(child);
        }

        /// <summary>
        /// The type comparison is exact, so a field declared as a base container type is not
        /// matched. Only the first matching field is set.
        /// </summary>
        public bool AddChildAsKeeperToField(SerializableObject data)
        {
            var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var field1 in fields)
			{
                if (field1.FieldType == data.GetType())
				{
					field1.SetValue(this, data);
					return true;
				}
            }
            return false;
        }

        /// <summary>
        /// When no property matches, a warning is logged even though Add then stores the child in
        /// the dictionary.
        /// </summary>
        private bool AddChildAsKeeperToProperty(SerializableContainerBase data)
        {
            var fields = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			foreach (var field1 in fields)
			{
				if (field1.PropertyType == data.GetType())
				{
					field1.SetValue(this, data, null);
					return true;
				}
			}
			Debug.LogWarning("Object doesn't have support this keeper type " + data.name + " bytes.gettype= " + data.GetType());
            return false;
        }

        /// <summary>
        /// For a missing id, logs the error along with the ids that are present and returns null,
        /// so callers must check the result.
        /// </summary>
        public SerializableObject GetChildById(int childId)
        {
            if (!m_children.ContainsKey(childId))
            {
                Debug.LogError("Cannot find child from parent type = " + GetType().Name + " parent.id=" + id + " parent.name = "
                               + name + "because child with id=" + childId + " not exist");
                var str = string.Empty;
                foreach (var intVal in m_children.Keys)
                    str = str + intVal + ",";

                Debug.LogError("NO child id" + childId + "Parent has only such ids [" + str + "]");
                return null;
            }
            return m_children[childId];
        }

        /// <summary>
        /// A missing id is ignored without any log.
        /// </summary>
        public virtual void DeleteChildById(int deletedChildId)
        {
            if (m_children.ContainsKey(deletedChildId))
                m_children.Remove(deletedChildId);
        }

        public void ClearChildren()
        {
            m_children.Clear();
        }

        public virtual bool Contains(int childId)
        {
            return children.ContainsKey(childId);
        }

        public bool Contains(SerializableObject serializableObject)
        {
            if (children.ContainsKey(serializableObject.id))
                return true;
            return false;
        }

        [NoSerialization] public int count
        {
            get { return children.Count; }
        }

        public List<int> GetChildrenIds()
        {
            var result = new List<int>();
            foreach (var index in children.Keys)
                result.Add(index);

            return result;
        }

        /// <summary>
        /// Returns 0 when there are no children. It reads each child's id, which equals its key for
        /// children added through AddToChildren.
        /// </summary>
        public int GetMinId()
        {
            if (children.Count == 0)
                return 0;

            var num = int.MaxValue;
            foreach (var child in children.Values)
                if (child.id < num)
                    num = child.id;

            return num;
        }

        public int GetMaxId()
        {
            if (children.Count == 0)
                return 0;

            var num = int.MinValue;
            foreach (var child in children.Values)
                if (child.id > num)
                    num = child.id;

            return num;
        }

        /// <summary>
        /// Returns the smallest child id greater than selectedChildId, or -1 if there is none.
        /// Example: with ids {2,5,9}, selecting 5 gives 9 and selecting 9 gives -1. The selected id
        /// does not have to exist.
        /// </summary>
        public int GetNextChildId(int selectedChildId)
        {
            if (children.Count == 0)
                return -1;

            var num = int.MaxValue;
            foreach (var item in children.Values)
                if (item.id < num && item.id > selectedChildId)
                    num = item.id;
			return num != int.MaxValue ? num : -1;
        }

        /// <summary>
        /// Works as the mirror of GetNextChildId. With ids {2,5,9}, selecting 5 gives 2 and
        /// selecting 2 gives -1.
        /// </summary>
        public int GetPrevChildId(int selectedChildId)
        {
            if (children.Count == 0)
                return -1;

            var num = int.MinValue;
            foreach (var child in children.Values)
                if (child.id > num && child.id < selectedChildId)
                    num = child.id;
            return num != int.MinValue ? num : -1;
        }

        /// <summary>
        /// Walks the keys in Dictionary enumeration order, which is not defined as insertion or id
        /// order. An index out of range, including a negative one, returns null.
        /// </summary>
        public SerializableObject GetElementByIndex(int ind)
        {
            var num = 0;
            foreach (var index in children.Keys)
            {
                if (num == ind)
                    return children[index];
                num++;
            }
            return null;
        }
    }
}
