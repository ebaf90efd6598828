/*
 * Output command that paints the shape of one layer's mask in a chosen color onto a shared drawing
 * texture, then merges that texture into the texture of layer 300. Execute looks up the target
 * layer and layer 300, takes the texture of the Image on the scene's PaintByDrawingController, and
 * passes them to FillLayer. FillLayer draws through a shader when Drawing.Mode is GL and through a
 * pixel routine when it is CPU. It then merges the result and blits the clear texture over the
 * drawing texture.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class ChangeLayerByColorFillingOC : OutputCommand
    {
        public ChangeLayerByColorFillingOC()
        {

        }

        /// <summary>
        /// The tick argument goes to the base command; the layer id and color are kept for Execute.
        /// </summary>
        public ChangeLayerByColorFillingOC(int layerId, Color newColor, int tick = 0) : base(tick)
        {
            this.layerId = layerId;
            this.newColor = newColor;
        }

        public int layerId { get; set; }
        public Color newColor { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1},{2}", this.GetType().Name, layerId, newColor);
        }

        /// <summary>
        /// The mask layer's texture sets which pixels take m_primaryColor. The drawing texture is a
        /// scratch target, and m_origLayer's texture receives the merged result.
        /// </summary>
        private void FillLayer(LayerView m_maskLayer, LayerView m_origLayer, Texture2D m_drawingTexture, Color m_primaryColor)
        {
            Rect textureRect = m_maskLayer.textureRect;

            // An all-zero Rect counts as unset, so the whole mask texture is used. For example, a
            // 512x256 mask gives Rect(0, 0, 512, 256).
            if (textureRect == new Rect())
            {
                textureRect = new Rect(0, 0, m_maskLayer.texture.width, m_maskLayer.texture.height);
            }

            // These pixels come from the rect region only and are passed by ref to the CPU fill.
            Color[] origPixels = m_maskLayer.texture.GetPixels((int)textureRect.x, (int)textureRect.y, (int)textureRect.width, (int)textureRect.height);

            Texture2D m_fillingTexture = null;

            Color32[] sourcePixels = null;

            int texWidth = m_maskLayer.texture.width;
            int texHeight = m_maskLayer.texture.height;

            // Random.Range(0, 20) yields 0..19, so i is 0 or 1 with equal odds. A 1 means no
            // rotation; a 0 casts a value from 1 to 5 to the enum. Only the CPU path reads the
            // rotation.
            int i = Random.Range(0, 20) % 2;

            FillingTextureRotation rotation = i == 1 ? FillingTextureRotation.NO_ROTATION : (FillingTextureRotation)Random.Range(1, 6);

            if (Drawing.Mode == Drawing.DrawingMode.GL)
            {
                var shader = Shader.Find("CYDAVIK/AlphaMask");
                var alphaMaskMaterial = new Material(shader);
                alphaMaskMaterial.SetTexture("_Mask", m_maskLayer.texture);
                alphaMaskMaterial.SetTexture("_MainTex", m_fillingTexture);
                alphaMaskMaterial.SetColor("_Color", m_primaryColor);
                // The quad is built in the drawing texture's coordinates with y flipped against
                // its height.
                var verts = this.GetGLVertsFromRect(m_maskLayer.rect, m_drawingTexture.height);
                m_drawingTexture = Drawing.DrawGLQuads(verts, alphaMaskMaterial, m_primaryColor, m_drawingTexture, m_maskLayer.rect, false);
                // The material is created for each fill and destroyed once the quads are drawn.
                Object.Destroy(alphaMaskMaterial);
            }
            else if (Drawing.Mode == Drawing.DrawingMode.CPU)
            {
                TextureUtilities.FillByTexture(m_maskLayer.rect, texWidth, texHeight, m_primaryColor, ref origPixels, ref sourcePixels, m_drawingTexture,
                    m_maskLayer.texture.width, m_maskLayer.texture.height, rotation, true);
            }

            // m_origLayer's texture is both an input and the destination of the merge.
            Layer.MergeTwoTextureByShader(m_drawingTexture, m_origLayer.texture, BlendMode.NORMAL, m_origLayer.texture);
            // The scratch texture is cleared so the next fill starts from an empty target.
            Blitter.Blit(Blitter.ClearTexture, m_drawingTexture);

        }

        /// <summary>
        /// Returns the rect's four corners in order around the quad, with y mirrored against
        /// height. A rect from y=10 to y=30 on a 100-high texture gives y values 70 and 90.
        /// </summary>
        private List<Vector2> GetGLVertsFromRect(Rect rect, float height)
        {
            var verts = new List<Vector2>();

            verts.Add(new Vector2(rect.min.x, height - rect.max.y));
            verts.Add(new Vector2(rect.max.x, height - rect.max.y));
            verts.Add(new Vector2(rect.max.x, height - rect.min.y));
            verts.Add(new Vector2(rect.min.x, height - rect.min.y));

            return verts;
        }

        /// <summary>
        /// Layer 300 is the full-size clear layer that PaintByLoadDocumentFromPayloadIC adds. The
        /// returned 0 is the command's float result.
        /// </summary>
        protected override float Execute(View view)
        {
            var layerView = LayerViewSet.instance.GetLayerViewById(layerId);
            var tex = Object.FindObjectOfType<PaintByDrawingController>().GetComponent<Image>().mainTexture as Texture2D;
            LayerView drawingLayer = LayerViewSet.instance.GetLayerViewById(300);
            FillLayer(layerView, drawingLayer, tex, newColor);
            return 0;
        }
    }
}
