using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings row whose "learn more" text panel can change height: keeps the camera that renders
/// the settings content for its canvases and re-lays itself out when the text panel changes size.
/// </summary>
public class MediumRowCells_VerticalPanel_LearnMore : MonoBehaviour
{
    private Camera m_contentCamera;

    public void SetContentCamera(Camera contentCamera)
    {
        m_contentCamera = contentCamera;

        foreach (Canvas canvas in GetComponentsInChildren<Canvas>(true))
        {
            canvas.worldCamera = m_contentCamera;
        }
    }

    public void ResetLayout()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }
    }
}
