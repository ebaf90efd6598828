using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Keeps the layer views of the open document, bottom first, and which one is active.
	/// </summary>
	public class LayerViewSet : MonoBehaviour
	{
		public static LayerViewSet instance { get; private set; }

		public int activeLayerId { get; set; }

		public List<LayerView> layers = new List<LayerView>();

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}

		public void AddLayer(LayerView layerView)
		{
			layers.RemoveAll(l => l == null || l.id == layerView.id);
			layers.Add(layerView);
		}

		public void RemoveLayer(LayerView layerView)
		{
			layers.Remove(layerView);
		}

		public void ClearAllLayers()
		{
			foreach (LayerView l in layers) {
				if (l != null) {
					Destroy(l.gameObject);
				}
			}
			layers.Clear();
		}

		public LayerView GetLayerViewById(int id)
		{
			foreach (LayerView l in layers) {
				if (l != null && l.id == id) {
					return l;
				}
			}
			return null;
		}

		public LayerView GetActiveLayerView()
		{
			return GetLayerViewById(activeLayerId);
		}

		public void SetActiveTexture(Texture2D tex)
		{
			LayerView active = GetActiveLayerView();
			if (active != null) {
				active.SetTexture(tex);
			}
		}

		public void ClearActiveLayerTexture()
		{
			LayerView active = GetActiveLayerView();
			if (active != null && active.texture != null) {
				Drawing.FillTextureOneColor(active.texture, new Color(0.5f, 0.5f, 0.5f, 0f));
			}
		}

		public List<LayerView> GetAllLayers()
		{
			layers.RemoveAll(l => l == null);
			return layers;
		}
	}
}
