/*
 * Rebinds materials to shaders looked up by name through Shader.Find. RefreshShader changes the
 * shader on the material it is given and returns that same reference. RefreshSharedMaterials
 * applies it to each shared material of an object's Renderer.
 */
using UnityEngine;

namespace CYDAVIK.Bundles.V2
{
    public static class ShadersRestorer
    {
        public static Material RefreshShader(Material material)
        {
            Material refreshedMaterial = material;

            if (refreshedMaterial != null && refreshedMaterial.shader != null)
            {
                string shaderName = refreshedMaterial.shader.name;
                // A null result leaves the material's existing shader in place and only logs a
                // warning.
                Shader refreshedShader = Shader.Find(shaderName);

                if (refreshedShader != null)
                {
                    refreshedMaterial.shader = refreshedShader;
                }
                else
                {
                    Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + refreshedMaterial.name);
                }
            }

            return refreshedMaterial;
        }

        public static void RefreshSharedMaterials(GameObject gameObj)
        {
            Renderer rend = gameObj.GetComponent<Renderer>();
            // Objects without a Renderer are skipped silently, and child objects are not visited.
            if (rend == null)
            {
                return;
            }

            for (int iiter = 0; iiter < rend.sharedMaterials.Length; iiter++)
            {
                rend.sharedMaterials[iiter] = ShadersRestorer.RefreshShader(rend.sharedMaterials[iiter]);
            }
        }
    }
}
