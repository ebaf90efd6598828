/*
 * Keeps the object a grid is bound to and the list of element components built for it. SetData
 * stores the object before passing it to the rebuild step, and ClearAllElements destroys each
 * element's GameObject and then empties the list.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Forms
{
	public class PropertyGrid : MonoBehaviour
	{
		public SerializableObject data {get; set;}
		
		[SerializeField]
		private GameObject m_emptyPropertyGridViewPrefab;
		
		private GameObject m_curentView;
		
		private List<PropertyGridElement> m_allElements = new List<PropertyGridElement>();
		
		
		private void ClearAllElements()
		{
			foreach(PropertyGridElement element in m_allElements)
			{
				// Unity carries out the destruction at the end of the frame, while the list is
				// cleared at once.
				DestroyObject(element.gameObject);
			}
			
			m_allElements.Clear();
		}
		
		void OnGUI()
		{
			if(m_allElements.Count == 0)
				return;
			
		}
		public void SetData(SerializableObject data)
		{
			this.data = data;
			RebuildView(data);
		}
		
		private string GetUIAttrubute(SerializableObject data, PropertyInfo propertyInfo)
		{
			return string.Empty;
		}
		
		private void RebuildView(SerializableObject data)
		{
		}
	}
	
	/// <summary>
	/// Links one element to the property it shows, that property's name, its value as text and the
	/// object it belongs to.
	/// </summary>
	public class PropertyGridElement : MonoBehaviour
	{
		public PropertyInfo propertyInfo {get; set;}
		public string propertyName {get; set;}
		public string serializedValue {get;set;}
		public SerializableObject serializableObject {get;set;}
	}
}
