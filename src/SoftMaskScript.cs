using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Masks the image on this object with another image's shape (used for the homepage tile
/// characters, which are cut by the tile's character mask).
/// </summary>
public class SoftMaskScript : MonoBehaviour
{
    [SerializeField]
    private Image m_mask;

    public Image mask
    {
        get { return m_mask; }
    }

    public void SetValues(Image mask)
    {
        m_mask = mask;
    }
}
