using UnityEngine;

/// <summary>
/// Rescales a texture in place.
/// </summary>
public static class TextureScale
{
    /// <summary>
    /// Resizes the texture to newWidth x newHeight, each new pixel sampled bilinearly from the old ones.
    /// </summary>
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        if (texture == null || newWidth <= 0 || newHeight <= 0)
        {
            return;
        }

        Color[] scaled = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float v = newHeight > 1 ? (float)y / (newHeight - 1) : 0.5f;
            for (int x = 0; x < newWidth; x++)
            {
                float u = newWidth > 1 ? (float)x / (newWidth - 1) : 0.5f;
                scaled[y * newWidth + x] = texture.GetPixelBilinear(u, v);
            }
        }

        texture.Resize(newWidth, newHeight);
        texture.SetPixels(scaled);
        texture.Apply();
    }
}
