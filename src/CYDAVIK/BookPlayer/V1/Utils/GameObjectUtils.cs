using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	public static class GameObjectUtils
	{
		/// <summary>
		/// The component of type T on the object, added when it has none.
		/// </summary>
		public static T GetOrAddComponent<T>(GameObject p_gameObject) where T : Component
		{
			T l_component = p_gameObject.GetComponent<T>();
			if (l_component == null)
			{
				l_component = p_gameObject.AddComponent<T>();
			}
			return l_component;
		}
	}
}
