/*
 * Builds scene objects for a DrawingDocument. Each layer becomes a LayerView registered with
 * LayerViewSet, text layers get their text rendered into the texture, and labels become UI Text
 * objects. BuildNewDocument rebuilds everything after clearing existing layers, while AddLayerOC
 * adds one layer unless a view with its id exists. The static instance is set in Awake and cleared
 * on destroy, and Start creates a fallback label parent and label template when none are assigned.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class DrawingViewBuilder : ViewBuilder, IMonoListener<AddLayerOC>
	{
		[SerializeField]
		protected GameObject m_backObject;
		[SerializeField]
		protected GameObject m_layerPrefab;
		[SerializeField]
		protected GameObject m_layerParent;
		[SerializeField]
		protected GameObject m_defaulLabelPrefab;
		[SerializeField]
		protected GameObject m_labelParent;

		private static DrawingViewBuilder instanceV;
		public static DrawingViewBuilder instance
		{
			get { return instanceV; }
			private set { instanceV = value; }
		}

		void Awake() {
			instance = this;
		}

		void Start() {
			if (m_labelParent == null) {
				m_labelParent = new GameObject ();
				m_labelParent.name = "labels";
				m_labelParent.transform.SetParent (transform);
				m_labelParent.transform.localPosition = Vector3.zero;
				m_labelParent.transform.localScale = Vector3.one;
				m_labelParent.transform.localRotation = Quaternion.identity;
			}
			if (m_defaulLabelPrefab == null) {
				// The fallback template is a bare GameObject with a Text, parked at local
				// (-10000,-10000) under this builder; BuildNewLabel clones it.
				m_defaulLabelPrefab = new GameObject ();
				m_defaulLabelPrefab.name = "default_tex_";
				m_defaulLabelPrefab.AddComponent<Text> ();
				m_defaulLabelPrefab.transform.SetParent (transform);
				m_defaulLabelPrefab.transform.localPosition = new Vector3 (-10000, -10000, 0);
				m_defaulLabelPrefab.transform.localScale = new Vector3 (1, 1, 1);
				m_defaulLabelPrefab.transform.localRotation = Quaternion.identity;
			}
		}

		protected virtual void OnDestroy() {
			instance = null;
		}

		#region IMonoListener Interface
		
		public float HandleOC(AddLayerOC command) {
			// Duplicate ids are ignored, so resending the same layer does not create a second
			// view.
			LayerView view = GetLayerViewById (command.newLayer.id);
			if (view == null) {
				BuildNewLayer (command.newLayer, command.width, command.height);
			}
			return 0f;
		}

		#endregion
		
		#region IListener Interface

		public override void BuildNewDocument(Document docBase) {
			DrawingDocument doc = docBase as DrawingDocument;
			// Existing layer views are cleared first so a new document does not stack on the
			// previous one; the active layer id comes from the document.
			if (LayerViewSet.instance != null) {
				LayerViewSet.instance.ClearAllLayers();

				LayerViewSet.instance.activeLayerId = doc.selectedLayerId;
			}
			LayerContainer layerContainer = doc.layers;
			foreach(Layer layer in layerContainer.children.Values) {
				if (layer is TextLayer) {
					BuildNewTextLayer(layer as TextLayer, doc.width, doc.height);
				} else {
					BuildNewLayer(layer, doc.width, doc.height);
				}
			}
			LabelContainer labelContainer = doc.labels;
			if (labelContainer != null) {
				foreach(Label label in labelContainer.children.Values) {
					BuildNewLabel(label, doc.width, doc.height);
				}
			}
		}

		#endregion	

		
		
		/// <summary>
		/// Builds the layer as usual, then bakes the text into its texture at the layer's text
		/// position with the given font, size and color; the view is then reset to x and y zero
		/// keeping its z, given the layer rect, and tinted white instead of the layer color.
		/// </summary>
		public virtual LayerView BuildNewTextLayer(TextLayer textLayer, int width, int height) {
			LayerView tmpView = BuildNewLayer (textLayer, width, height);
			tmpView.SetTexture (TextureHelper.DrawText(tmpView.texture, textLayer.text, (int)textLayer.position.x, (int)textLayer.position.y, textLayer.ttfFont, textLayer.fontTexture, textLayer.fontSize, textLayer.color, null));
			tmpView.transform.localPosition = new Vector3 (0, 0, tmpView.transform.localPosition.z);
			tmpView.SetRect (textLayer.rect);
			tmpView.SetColor (Color.white);
			return tmpView;
		}

				public virtual LayerView BuildNewLayer(Layer layer, int docWidth, int docHeight) {
						// The visible object is cloned from m_backObject; m_layerPrefab only
						// supplies the scale.
						GameObject layerObj = Instantiate (m_backObject);

						LayerView layView = layerObj.AddComponent<LayerView> ();
						layView.transform.SetParent (m_layerParent.transform);
						layView.transform.localScale = m_layerPrefab.transform.localScale;
						// Layer rects are in document pixels with the origin at a corner, and
						// subtracting half the document size centres them: in a 1024x768 document,
						// a rect centred at (512,384) lands at local (0,0).
						layView.transform.localPosition = layer.rect.center - new Vector2 (0.5f * docWidth, 0.5f * docHeight);
						layView.id = layer.id;
						layView.docWidth = docWidth;
						layView.docHeight = docHeight;
						layView.rect = layer.rect;		
						layView.isMask = layer.isMask;
						layView.drawingMode = layer.drawingMode;
						layView.tagMarker = layer.tagMarker;
						layView.SetTextureRect (layer.textureRect);
						layView.SetTexture (layer.texture);

						// LayerViewSet.instance must exist here; the view is registered before it
						// is named and shown.
						LayerViewSet.instance.AddLayer(layView);

						layerObj.name = layer.id + ":" + layer.name;
						layView.gameObject.SetActive (!layer.isHided);
						layView.SetColor (layer.color);
						return layView;
				}	
		
		
				public virtual Text BuildNewLabel(Label label, int docWidth, int docHeight) {
						GameObject labelObj = Instantiate (m_defaulLabelPrefab);
						Text lab = labelObj.GetComponentInChildren<Text> ();
						labelObj.transform.SetParent (m_labelParent.transform);
						labelObj.transform.localScale = m_layerPrefab.transform.localScale;
						labelObj.transform.localPosition = label.rect.center - new Vector2 (0.5f * docWidth, 0.5f * docHeight);
						lab.text = label.text;
						lab.color = label.color;
						labelObj.name = label.name;

						// Only the Text object's active state follows isHided; when the Text sits
						// on a child, the clone itself stays active.
						lab.gameObject.SetActive (!label.isHided);
						return lab;
				}	
				
				public LayerView GetLayerViewById(int id) {
						return LayerViewSet.instance.GetLayerViewById (id);
				}
				
		}
}
