/*
 * Level data for a paint-by picture: layers, palette, and for each layer the palette index of its
 * correct colour, plus cropped layer images described by LayerInfo. PaintByLevelInfo checks
 * completion and looks up correct colours, while LayerInfo turns a texture and offset into an
 * AddLayerIC with a custom rect.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

//Stores the machine-readable picture.
namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByLevelInfo : SerializableObject
    {
        /// <summary>
        /// Only layersInfo is created here; the other lists and containers stay null until
        /// assigned.
        /// </summary>
        public PaintByLevelInfo()
        {
            layersInfo = new List<LayerInfo>();
        }

        public List<int> colorIndexesForLayer { get; set; }        //For each layer keep the index of the target color
        public LayerContainer layers { get; set; }                    //The layers of the picture
        public ColorInfoContainer palette { get; set; }            //The pallette of the picture

        public bool allowIncorrect { get; set; }

        public LayerInfo backgroundImage { get; set; }
        public LayerInfo outlineImage { get; set; }
        public List<LayerInfo> layersInfo { get; set; }

        public bool AreAllPartsPaintedCorrectly(LayerContainer layers)
        {
            // The two highest ids are left out of the check, so only the remaining layers must be
            // painted correctly; with ids 0 to 5, layers 4 and 5 are ignored.
            int maxId = layers.GetMaxId();

            foreach (SerializableObject obj in layers.children.Values)
            {
                Layer layer = obj as Layer;
                if (layer.id == maxId || layer.id == maxId - 1)
                    continue;
                if (layer.isPaintedCorrectly == false)
                    return false;
            }

            return true;
        }

        public Color GetLayerCorrectColor(int targetLayerId)
        {
            // Out-of-range ids log an error and fall back to white instead of throwing; for
            // example, id 7 with six entries returns white.
            if (targetLayerId < 0 || targetLayerId >= colorIndexesForLayer.Count)
            {
                Debug.LogError("Layer with id = " + targetLayerId + " has no index in palette");
                return Color.white;
            }

            int colorId = colorIndexesForLayer[targetLayerId];

            Color result = palette.GetById(colorId).color;

            return result;
        }
    }

    public class LayerInfo           //with cropped textures
    {
        const float WIDTH_OFFSET_X = 1;             //Because the last column of pixels is one bigger than texture width - */
        const float HEIGHT_OFFSET_Y = 1;               //UnityEditor.Rect.OffsetEdges has a bug when changing y offset

        public Texture2D texture;
        public Vector2 offset;

        public bool cropped;

        public LayerInfo(Texture2D texture, Vector2 offset)
        {
            this.texture = texture;
            this.offset = offset;
            this.cropped = true;
        }

        /// <summary>
        /// Uncropped layers leave offset at zero.
        /// </summary>
        public LayerInfo(Texture2D texture)
        {
            this.texture = texture;
            this.cropped = false;
        }

        /// <summary>
        /// The rect starts at the offset and is one pixel wider and taller than the texture; a
        /// 40x20 texture at (10, 5) yields Rect(10, 5, 41, 21).
        /// </summary>
        public AddLayerIC CreateCroppedLayer(int index)
        {
            AddLayerIC addLayerIC = new AddLayerIC(texture, false, index);
            addLayerIC.customLayerRect = new Rect(offset.x, offset.y,
                                                      texture.width + WIDTH_OFFSET_X,
                                                      texture.height + HEIGHT_OFFSET_Y);
            return addLayerIC;
        }
    }
}
