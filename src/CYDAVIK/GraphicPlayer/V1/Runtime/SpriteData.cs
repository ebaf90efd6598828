/*
 * Holds the render resources of one sprite image: a material with a one-one blend shader, a mesh
 * sized in world units, and opacity values keyed by frame number.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.Util;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class SpriteData
    {
        static string ShaderName = "UI/Blend One One";

        public Vector2 SpriteSize;
        public Material Material;
        public Mesh Mesh; 
        public Dictionary<int, float> Opacity;

        public SpriteData(Texture2D texture, int width, int height, float pixelPerUnit)
        {
            this.Material = new Material(Shader.Find(ShaderName));
            this.Material.mainTexture = texture;
            // Pixel size divided by pixels per unit; e.g. 200×100 pixels at 100 gives a SpriteSize
            // of 2×1.
            this.SpriteSize = new Vector2(width / pixelPerUnit, height / pixelPerUnit);
            this.Mesh = MeshUtil.CreatePlaneMesh(SpriteSize);
            this.Opacity = new Dictionary<int, float>();
        }
    }
}
