/*
 * Draws an IMGUI inspector for any object inside rect: a three-row header with class, namespace
 * and nesting depth, then a scrolling table of property names and text values, then the children
 * of serializable objects. Values are converted to strings once per rebuild through Saver, and an
 * edit is written back at once through Loader and into that cached list. Opening a nested object
 * or child pushes it onto hierachyStack, whose last entry is always the one shown, and the back
 * button pops it. Every navigation rebuilds the cache, so drawing of the old rows stops as soon as
 * one happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Forms
{
    public class PropertyGridNativeGui : MonoBehaviour
    {
        /// <summary>
        /// Screen area of the grid; its width sets the column width on every frame.
        /// </summary>
        public Rect rect { get; set; }

        public object data { get; set; }

        Rect rectScroll;
        /// <summary>
        /// Cached text of each property in the order GetProperties returned, so index j pairs with
        /// the j-th property when drawn.
        /// </summary>
        List<string> valueList = new List<string>();
        Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// The first entry is the object given to SetData and the last is the one on screen; the
        /// count minus one is the nesting level shown.
        /// </summary>
        List<object> hierachyStack = new List<object>();

        /// <summary>
        /// Column width and row height in pixels; w is recomputed on every frame.
        /// </summary>
        int w = 75; // width one line table cell
        int h = 30; // heigh one line table cell

        public void SetData(object topOfData)
        {
            this.hierachyStack.Clear();
            this.valueList.Clear();

            // A null root clears the stack and data, which makes OnGUI draw nothing.
            if (topOfData == null)
            {
                this.data = null;
                return;
            }
            this.hierachyStack.Add(topOfData);

            RebuildViewByLastObjectInStack();
        }

        private void RebuildViewByLastObjectInStack()
        {
            // The scroll position is reset so that a newly opened object starts at its first row.
            scrollPosition = Vector2.zero;


            // On a null top entry the error is logged and data keeps pointing at the previous
            // object.
            if (this.hierachyStack == null || this.hierachyStack.Count == 0 || this.hierachyStack[this.hierachyStack.Count - 1] == null)
            {
                Debug.LogError("RebuildViewByLastObjectInStack empptydata");
                return;
            }
            this.data = this.hierachyStack[this.hierachyStack.Count - 1];



            // This is a snapshot: values changed elsewhere afterwards show their old text until
            // the next rebuild.
            valueList = new List<string>();
            PropertyInfo[] info = data.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in info)
            {
                valueList.Add(Saver.instance.GetPropertyAsString(this.data, propertyInfo));
            }
        }

        private bool ShowOneLine(PropertyInfo propertyInfo, string valueStr, int j)
        {
            // The nested-object button goes in a third column at twice the cell width; rows sit at
            // h × j within the scroll content.
            Rect rect1 = new Rect(rect.x + 2 * w, h * j, 30, 30);
            // The name is drawn as a text field, but the returned text is discarded, so the name
            // cannot be changed.
            GUI.TextField(new Rect(rect.x, h * j, w, 30), propertyInfo.Name);

            // Properties marked NoSerialization, and those without a cached string, show only
            // their name.
            object[] noSerializeAttributes = propertyInfo.GetCustomAttributes(typeof(NoSerialization), true);
            if (noSerializeAttributes.Length > 0)
            {
                return false;
            }

            if (valueStr == null)
            {
                return false;
            }

            Rect srtField = new Rect(rect.x + w, h * j, w, 30);

            string tempStrPrev = valueStr;

            // Text over 16000 characters is replaced by a placeholder and cannot be edited here.
            if (valueStr.Length > 16000)
            {
                valueStr = GUI.TextArea(srtField, "to big text");
                return false;
            }
            else
            {
                valueStr = GUI.TextArea(srtField, valueStr);

            }

            // An edit is applied to the object immediately and copied into the cache, so the next
            // frame shows the typed text instead of the old snapshot.
            if (tempStrPrev != valueStr)
            {
                Loader.instance.SetPropertyFromString(data, propertyInfo, valueStr);
                valueList[j] = valueStr;
                Debug.Log("propertyInfo.Name " + propertyInfo.Name + "was changed valueStr = " + valueStr);
            }
            
            object value = null;
            try
            {
                // A getter may throw; the row then gets a "?" button with no action and no
                // nested-object button.
                value = propertyInfo.GetValue(this.data, null);
            }
            catch(Exception e)
            {
                Debug.LogError("PG Exception + e = " + e.Message);
                if (GUI.Button(rect1, "?"))
                {
                }
                return false;
            }
            

            // The container test comes first, so a value that is both a container and a
            // serializable object gets the "..." button.
            if (value is SerializableContainerBase)
            {
                if (GUI.Button(rect1, "..."))
                {
                    OpenSerializableContainer(propertyInfo);
                    // Returning true tells the caller that the stack and cache have just changed
                    // and the old property array no longer applies.
                    return true;
                }
            }
            else if (value is SerializableObject)
            {
                if (GUI.Button(rect1, ".."))
                {
                    OpenSerializableObject(propertyInfo);
                    return true;
                }
            }
            return false;
        }

        void OnGUI()
        {

            if (data == null)
            {

                return;
            }

            int i = 0;

            // With a 400-pixel-wide rect, w is 170: names span x to x+170, values x+170 to x+340,
            // and buttons sit at x+340.
            w = (int)this.rect.width / 2 - 30;

            GUI.color = Color.gray;
            // There are always three header rows of 30 pixels, which is why the scroll area below
            // starts 90 pixels down.
            GUI.TextField(new Rect(rect.x, this.rect.y + h * i, w, 30), "class");
            GUI.TextField(new Rect(rect.x + w, this.rect.y + h * i++, w, 30), data.GetType().Name);
            GUI.TextField(new Rect(rect.x, this.rect.y + h * i, w, 30), "namespace");
            GUI.TextField(new Rect(rect.x + w, this.rect.y + h * i++, w, 30), data.GetType().Namespace);

            if (hierachyStack.Count > 1)
            {
                GUI.color = Color.red;
                GUI.TextField(new Rect(rect.x, this.rect.y + h * i, w, 30), "child nesting level");
                GUI.TextField(new Rect(rect.x + w, this.rect.y + h * i, w, 30), (hierachyStack.Count - 1).ToString());
                if (GUI.Button(new Rect(rect.x + 2 * w + 15, this.rect.y + h * i++, 30, 30), "<"))
                {
                    // Drawing stops for this frame because the cache now belongs to the parent.
                    MoveToParent();
                    return;
                }
            }
            else
            {
                GUI.TextField(new Rect(rect.x, this.rect.y + h * i++, w, 30), "main object in grid");
            }
            GUI.color = Color.white;

            ShowSerialazebleObject();

            GUI.color = Color.white;

        }

        bool ShowOneChild(SerializableObject child, int k)
        {
            GUI.color = Color.green;
            // The remove button takes the third column and the enter button sits just left of it,
            // over the end of the shortened type field.
            Rect RemoveChildButtonRect = new Rect(rect.x + 2 * w, h * k, 30, 30);
            Rect goIntoChildButtonRect = new Rect(rect.x + 2 * w - 30, h * k, 30, 30);

            GUI.TextField(new Rect(rect.x, h * k, w, 30), child.id.ToString());
            GUI.TextField(new Rect(rect.x + w, h * k, w - 30, 30), child.GetType().Name);

            if (GUI.Button(goIntoChildButtonRect, ".."))
            {
                // Entering pushes the child and rebuilds; false is returned so the caller does not
                // delete it.
                hierachyStack.Add(child);
                RebuildViewByLastObjectInStack();
                return false;
            }

            if (GUI.Button(RemoveChildButtonRect, "x"))
            {
                // Deletion is left to the caller, which owns the children collection being
                // enumerated.
                return true;
            }

            return false;
        }

        void ShowSerialazebleObject()
        {
            PropertyInfo[] info = data.GetType().GetProperties();
            if (info == null || valueList == null)
            {
                return;
            }
            var boxRect = this.rect;

            int childsCount = 0;
            if (data is SerializableObject)
            {
                childsCount = (data as SerializableObject).children.Count;
            }

            // Example of the content height: 5 properties and 2 children with h 30 give 150 − 60 +
            // 60 + 300 = 450 pixels, leaving spare room below the last row.
            boxRect.height = h * valueList.Count - 60 + h * childsCount + 300;
            boxRect.width = w * 2;

            this.rectScroll = this.rect;
            this.rectScroll.height = this.rect.height - 90;
            this.rectScroll.y = this.rect.y + 90;


            scrollPosition = GUI.BeginScrollView(rectScroll, scrollPosition, boxRect);

            for (int j = 0; j < info.Length; j++)
            {
                PropertyInfo propertyInfo = info[j];
                string valueStr = valueList[j];

                // After a navigation the arrays no longer match, so the scroll view is closed here
                // to keep BeginScrollView and EndScrollView paired.
                bool isExitBlockUI = ShowOneLine(propertyInfo, valueStr, j);
                if (isExitBlockUI)
                {
                    GUI.EndScrollView();

                    return;
                }
            }
            int k = 0;
            if (data is SerializableObject)
            {
                SerializableObject data1 = data as SerializableObject;

                if (data is SerializableContainerBase)
                {
                    // The Add child button takes the row right after the properties, and the
                    // children start one row below it.
                    if (GUI.Button(new Rect(rect.x, h * valueList.Count, 2 * w, 30), "Add child"))
                    {
                        AddChild(data1);
                    }
                }
                foreach (SerializableObject child in data1.children.Values)
                {
                    bool isDeleteChild = ShowOneChild(child, k + valueList.Count + 1);
                    if (isDeleteChild)
                    {
                        data1.DeleteChildById(child.id);
                        // The loop stops right after a deletion because the collection it
                        // enumerates has just changed; the remaining children are drawn again on
                        // the next frame.
                        break;
                    }
                    k++;
                }
            }
            GUI.EndScrollView();
        }


        private void AddChild(SerializableObject parent)
        {
            // The child type starts as SerializableObject, is replaced by the container's first
            // generic argument (taken from its own type or its base type), and is finally replaced
            // by the type of any existing child.
            Type serializableObjectType = typeof(SerializableObject);

            if (parent is SerializableContainerBase)
            {
                Type[] typeArguments = parent.GetType().GetGenericArguments();

                if (typeArguments == null || typeArguments.Length == 0)
                {
                    typeArguments = parent.GetType().BaseType.GetGenericArguments();
                }
                if (typeArguments != null && typeArguments.Length > 0)
                {
                    serializableObjectType = typeArguments[0];
                }
            }
            foreach (SerializableObject child in parent.children.Values)
            {
                serializableObjectType = child.GetType();
                break;
            }

            // Activator needs a public parameterless constructor on the chosen type.
            SerializableObject newChild = Activator.CreateInstance(serializableObjectType) as SerializableObject;

            // Ids continue from the highest present, so a parent whose largest id is 7 gets a
            // child with id 8.
            newChild.id = parent.GetMaxId() + 1;

            parent.Add(newChild);
        }

        private void MoveToParent()
        {
            // At the root there is nothing to return to, so the stack keeps its single entry.
            if (this.hierachyStack.Count <= 1)
            {
                return;
            }

            this.hierachyStack.RemoveAt(this.hierachyStack.Count - 1);

            RebuildViewByLastObjectInStack();
        }

        private void OpenCollection(PropertyInfo propertyInfo)
        {
            // The value read now becomes the shown object, and the back button returns to the
            // object that owns the property.
            object value = propertyInfo.GetValue(this.data, null);
            this.hierachyStack.Add(value);
            RebuildViewByLastObjectInStack();
        }

        private void OpenSerializableContainer(PropertyInfo propertyInfo)
        {
            object value = propertyInfo.GetValue(this.data, null);
            this.hierachyStack.Add(value);
            RebuildViewByLastObjectInStack();
        }

        private void OpenSerializableObject(PropertyInfo propertyInfo)
        {
            object value = propertyInfo.GetValue(this.data, null);
            this.hierachyStack.Add(value);
            RebuildViewByLastObjectInStack();
        }

        private void OpenChilds(PropertyInfo propertyInfo)
        {


        }
    }
}
