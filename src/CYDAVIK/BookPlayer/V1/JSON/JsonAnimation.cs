/*
 * Plain data record for one animation entry: an id and path, position and size, play position and
 * duration, and flags for playing on hover or click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	public class JsonAnimation
	{
		public string id;
		public string animation_path;
		public float x;
		public float y;
		public float height;
		public float width;
		public float playpos;
		public float duration;
		public bool playOnHover;
		public bool playOnClick;
	}
}
