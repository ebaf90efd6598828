/*
 * Transform helpers that collect the descendants of a transform by name: an exact name, or a name
 * that contains a given part. The transform itself is not among its children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
	public static class Extensions
	{
		/// <summary>
		/// All descendants named exactly <paramref name="name"/>, in hierarchy order; inactive ones
		/// only when <paramref name="includeInactive"/> is set.
		/// </summary>
		public static Transform[] FindChildrenWithName(this Transform parent, string name, bool includeInactive = false)
		{
			List<Transform> found = new List<Transform>();
			if (parent == null)
			{
				return found.ToArray();
			}

			foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
			{
				if (child != parent && child.name == name)
				{
					found.Add(child);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// All descendants whose name contains <paramref name="partialName"/>, in hierarchy order;
		/// inactive ones only when <paramref name="includeInactive"/> is set.
		/// </summary>
		public static Transform[] FindChildrenWithPartialName(this Transform parent, string partialName, bool includeInactive = false)
		{
			List<Transform> found = new List<Transform>();
			if (parent == null)
			{
				return found.ToArray();
			}

			foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
			{
				if (child != parent && child.name.Contains(partialName))
				{
					found.Add(child);
				}
			}
			return found.ToArray();
		}
	}
}
