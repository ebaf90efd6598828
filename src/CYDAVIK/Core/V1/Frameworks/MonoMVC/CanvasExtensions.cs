/*
 * Static helpers that unite rectangles, map world points onto a canvas, walk a type's base chain
 * for generic definitions or arguments, test for attributes, and destroy a transform's children.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Reflection;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public static class CanvasExtensions
	{
		/// <summary>
		/// Returns the smallest rectangle holding both: r1 (0,0,10,10) and r2 (5,5,10,10) give
		/// (0,0,15,15).
		/// </summary>
		public static Rect GetEmbracingRect (this Rect r1, Rect r2) {

			if(r1 == r2) {
				return r1;
			}

			float x = Mathf.Min(r1.x, r2.x);
			float y = Mathf.Min(r1.y, r2.y);

			float width = Mathf.Max(r1.x + r1.width, r2.x + r2.width) - x;
			float height = Mathf.Max(r1.y + r1.height, r2.y + r2.height) - y;

			return new Rect(x, y, width, height);
		}

		private static bool IsSubclassOfRawGeneric(Type generic, Type toCheck) {
			while (toCheck != null && toCheck != typeof (object)) {
				// Compares open generic definitions, so List<int> matches typeof(List<>).
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition () : toCheck;
				if (generic == cur) {
					return true;
				}
				toCheck = toCheck.BaseType;
			}
			return false;
		}

		public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
		{
			if (camera == null)
			{
				camera = Camera.main;
			}
			Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
			RectTransform canvas_rect = canvas.GetComponent<RectTransform>();
			// Viewport coordinates run from 0 to 1, and subtracting half the canvas size centres
			// them: on an 800x600 canvas, viewport (1,1) gives (400,300) and (0.5,0.5) gives
			// (0,0).
			return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),(viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
		}

		public static System.Type GetFirstGenericArgumentInHierarchy(this System.Type t) {
			// Returns the first argument of the nearest generic type found walking up from t, or
			// null when no type in the chain is generic.
			while (t != null) {
				if (t.IsGenericType) {
					Type[] genericArguments = t.GetGenericArguments();
					if (genericArguments != null && genericArguments.Length > 0) {
						return genericArguments [0];
					}
				}
				t = t.BaseType;
			}
			return null;
		}

		public static bool IsClassMarkedByAttibute(this System.Type t, System.Type atrType) {
			object[] attributes = t.GetCustomAttributes(atrType, true);
			return attributes.Length > 0;
		} 

		public static bool IsPropertyMarkedByAttibute(this PropertyInfo t, System.Type atrType) {
			object[] attributes = t.GetCustomAttributes(atrType, true);
			return attributes.Length > 0;
		} 

		private static void RemoveAllChild(this Transform parentTransform) {
			if (parentTransform.childCount > 0) {
				for (int i = 0; i < parentTransform.childCount; i++) {
					// Destroy takes effect at the end of the frame, so childCount and child
					// indices stay stable during this loop.
					GameObject.Destroy(parentTransform.GetChild (i).gameObject);
				}
			}
		}

	}
}
