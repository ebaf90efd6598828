/*
 * A plain record whose public fields Unity serializes, with no behaviour beyond default values.
 */
using System;
using UnityEngine;

namespace CYDAVIK.Scaffolding
{
		[System.Serializable]
		public class Link
		{

				public bool isWebview;
				/// <summary>
				/// Starts empty so a new Link never has a null name.
				/// </summary>
				public string name = string.Empty;

				public Link ()
				{
				}
		}
}
