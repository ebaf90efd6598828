/*
 * Id-keyed collection of labels whose Clone deep-copies every label and keeps each one's id, since
 * Label.Clone doesn't copy it.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{
	public class LabelContainer : SerializableContainer<Label>
	{	
		public LabelContainer(): base(){}
		public override SerializableObject Clone(){
			LabelContainer clone = new LabelContainer();
			foreach(SerializableObject obj in this.children.Values){
				Label original = obj as Label;
				Label cloned = original.Clone() as Label;
				cloned.id = original.id;
				clone.Add(cloned);
			}

			return clone;
		}
	}
}
