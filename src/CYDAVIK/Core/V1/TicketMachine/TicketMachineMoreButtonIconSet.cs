using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// The icons of the ticket machine's "more" button, by the kind of content it leads to
	/// ("art", "books", ...), serialised on the machine's prefab.
	/// </summary>
	[Serializable]
	public class TicketMachineMoreButtonIconSet
	{
		[Serializable]
		public class Icon
		{
			public string key;
			public Sprite sprite;
		}

		public Icon[] icons;

		/// <summary>The icon for the key (any letter case), or none.</summary>
		public Sprite GetSprite(string key)
		{
			if (icons != null && key != null)
			{
				foreach (Icon icon in icons)
				{
					if (icon != null && string.Equals(icon.key, key, StringComparison.OrdinalIgnoreCase))
					{
						return icon.sprite;
					}
				}
			}
			return null;
		}
	}
}
