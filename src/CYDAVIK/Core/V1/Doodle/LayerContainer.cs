/*
 * Keeps the canvas layers by id; the methods below read and rewrite zOrder to find neighbouring
 * layers and to insert a layer.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{	
	public class LayerContainer : SerializableContainer<Layer>
	{	
		public LayerContainer(): base(){}

		/// <summary>
		/// Layer.Clone doesn't copy id, so each clone gets its original's id back.
		/// </summary>
		public override SerializableObject Clone(){
			LayerContainer clone = new LayerContainer();
			foreach(SerializableObject obj in this.children.Values){
				Layer original = obj as Layer;
				Layer cloned = original.Clone() as Layer;
				cloned.id = original.id;
				clone.Add(cloned);
			}
			
			return clone;
		}
	
		/// <summary>
		/// Returns the layer with the highest zOrder strictly below the given one's, or null if
		/// none; with zOrders 0, 2, 5 and the layer at 5, it returns the one at 2. On ties the
		/// first one enumerated is kept.
		/// </summary>
		public Layer GetLayerBelow(int layerAboveId){
			Layer centerLayer = GetById(layerAboveId);
			int centerZOrder = centerLayer.zOrder;			
			
			float delta = float.MinValue;
			Layer layerBelow = null;
			foreach(SerializableObject obj in this.children.Values){
				Layer newLayer = obj as Layer;
				if(newLayer.zOrder >= centerZOrder) continue;
				if(delta >= newLayer.zOrder) continue;
				delta = newLayer.zOrder;
				layerBelow = newLayer;
			}
			return layerBelow;
		}
		
		/// <summary>
		/// Mirror of GetLayerBelow: the lowest zOrder strictly above, or null.
		/// </summary>
		public Layer GetLayerAbove(int layerBellowId){
			Layer centerLayer = GetById(layerBellowId);
			int centerZOrder = centerLayer.zOrder;			
			
			float delta = float.MaxValue;
			Layer layerAbove = null;
			foreach(SerializableObject obj in this.children.Values){
				Layer newLayer = obj as Layer;
				if(newLayer.zOrder <= centerZOrder) continue;
				if(delta <= newLayer.zOrder) continue;
				
				delta = newLayer.zOrder;
				layerAbove = newLayer;
			}
			return layerAbove;
		}
		
		public Layer GetLayerBelowOrAbove(int centerLayerId){
			Layer layerBelow = GetLayerBelow(centerLayerId);
			if(layerBelow == null){
				layerBelow = GetLayerAbove(centerLayerId);
			}
			return layerBelow;
		}

		/// <summary>
		/// An empty container puts the layer at zOrder 0 and ignores selectedLayerId. Otherwise
		/// layers above the selected one move up one: zOrders 0, 1, 2 with 1 selected become 0, 1,
		/// 3, and the new layer takes 2.
		/// </summary>
		public void InsertLayerAboveLayer(Layer newLayer, int selectedLayerId){
			if(this.children.Count == 0){
				newLayer.zOrder = 0;
				Add(newLayer);
				return;
			}
			Layer selectedLayer = GetById(selectedLayerId);
			foreach(SerializableObject obj in this.children.Values){
				Layer layer = obj as Layer;
				if(layer.zOrder <= selectedLayer.zOrder){
					
				}else{
					layer.zOrder += 1;
				}
			}
			newLayer.zOrder = selectedLayer.zOrder + 1;
			
			Add(newLayer);
		}

		/// <summary>
		/// Disposing first destroys the textures the layers own before the container is emptied.
		/// </summary>
		public void Clear(){
			foreach(Layer layer in children.Values){
				layer.Dispose();
			}
			ClearChildren();
		}
	}
}
