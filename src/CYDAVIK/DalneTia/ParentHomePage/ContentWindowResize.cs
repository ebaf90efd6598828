using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes a scroll view's content as tall as its active children (plus the spacing and padding of
/// its vertical layout group), so the scroll view can scroll over all of them.
/// </summary>
public class ContentWindowResize : MonoBehaviour
{
    public void CalculateHeight()
    {
        RectTransform content = transform as RectTransform;
        if (content == null)
        {
            return;
        }

        float height = 0f;
        int activeChildren = 0;
        foreach (Transform child in content)
        {
            RectTransform childRect = child as RectTransform;
            if (childRect == null || !child.gameObject.activeSelf)
            {
                continue;
            }

            height += childRect.rect.height;
            activeChildren++;
        }

        VerticalLayoutGroup layout = GetComponent<VerticalLayoutGroup>();
        if (layout != null)
        {
            height += layout.padding.top + layout.padding.bottom;
            if (activeChildren > 1)
            {
                height += layout.spacing * (activeChildren - 1);
            }
        }

        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
    }
}
