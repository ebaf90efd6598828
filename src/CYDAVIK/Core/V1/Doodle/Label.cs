/*
 * Serializable text label with text, position, rect, colour and hidden flag; colour starts black
 * in both constructors.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle{
	[System.Serializable]
	public class Label : SerializableObject
	{
		public string text					{ get; set; }
		public Vector3 position				{ get; set; }
		public Rect rect					{ get; set; }
		public Color color					{ get; set; }
		public bool isHided					{ get; set; }
		public Label(){
			color = Color.black;
		}
		/// <summary>
		/// The Vector2 position is stored in a Vector3 property, so z becomes 0.
		/// </summary>
		public Label(string text, Vector2 position){
			color 			= Color.black;
			this.text 		= text;
			this.position 	= position;
		}
		/// <summary>
		/// Copies every property but id; LabelContainer.Clone sets the id back on each copy.
		/// </summary>
		public override SerializableObject Clone(){
			Label clone 	= new Label();
			clone.text 		= this.text;
			clone.isHided 	= this.isHided;
			clone.color 	= this.color;
			clone.rect 		= this.rect;
			clone.position 	= this.position;
			clone.name 		= this.name;
			return clone;
		}
	}
}
