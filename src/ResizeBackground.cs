/*
 * Sizes a sign's background RectTransform to fit a TextMesh Pro text object, and can wrap long
 * text into a box limited to a maximum width and height. Start caches the text and sign
 * transforms. CalculateBackgroundSize is a coroutine that other components start after the text
 * changes. It measures the text one frame later and may call SetHorizontalTextSettings and
 * SetVerticalTextSettings, which switch off the text's ContentSizeFitter on one axis and pin that
 * axis to the maximum. The text's final rect size is then copied onto the sign.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;      

public class ResizeBackground : MonoBehaviour
{
    public Vector2 m_MinWidthHeight;
    /// <summary>
    /// Used only when m_BreakInMultipleLines is set: x caps the text width before wrapping, and y
    /// caps the height after wrapping.
    /// </summary>
    public Vector2 m_MaxWidthHeight;
    public GameObject m_text;
    public bool m_BreakInMultipleLines = false;
    private float m_widthText;
    private float m_heightText;
    private RectTransform m_RectTransformText;
    private RectTransform m_signRectTransform;
    private TMPro.TextMeshProUGUI m_textMeshPro;
    private ContentSizeFitter.FitMode m_horizontalFit;
    private ContentSizeFitter.FitMode m_verticalFit;
    private bool m_fitModesStored = false;

    // Use this for initialization
    void Start()
    {
        if (m_text == null)
        {
            Debug.LogError("Insert Text GameObject");
        }
        else
        {
            m_RectTransformText = m_text.GetComponent<RectTransform>();
        }

        m_signRectTransform = this.GetComponent<RectTransform>();

        m_textMeshPro = m_text.GetComponent<TextMeshProUGUI>();
    }

    public IEnumerator CalculateBackgroundSize()
    {
        // Waits one frame so the text's layout has been rebuilt for any content set this frame
        // before its rect is read.
        yield return null;

        if (m_signRectTransform == null)
        {
            m_signRectTransform = this.GetComponent<RectTransform>();
        }

        if (m_textMeshPro == null)
        {
            m_textMeshPro = m_text.GetComponent<TextMeshProUGUI>();
        }

        if (m_textMeshPro == null)
        {
            Debug.LogError("Insert Text GameObject");
        }
        else
        {
            m_RectTransformText = m_textMeshPro.rectTransform;
        }

        ContentSizeFitter fitter = m_text.GetComponent<ContentSizeFitter>();
        if (fitter != null)
        {
            if (!m_fitModesStored)
            {
                m_horizontalFit = fitter.horizontalFit;
                m_verticalFit = fitter.verticalFit;
                m_fitModesStored = true;
            }
            else
            {
                fitter.horizontalFit = m_horizontalFit;
                fitter.verticalFit = m_verticalFit;
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);
            }
        }

        m_widthText = m_RectTransformText.rect.width;

        // Example with a maximum of (400, 200): text measuring 550 wide is pinned to 400 and
        // wraps. If the wrapped height reaches 260, it is pinned to 200 and the sign ends up 400
        // by 200. Text 300 wide keeps its own size.
        if (m_BreakInMultipleLines == true)
        {
            if (m_widthText >= m_MaxWidthHeight.x)
            {
                ContentSizeFitter textSize = m_text.GetComponent<ContentSizeFitter>();
                m_widthText = SetHorizontalTextSettings(textSize);
                m_textMeshPro.OverflowMode = TextOverflowModes.Truncate;
                // Rebuilds now so the wrapped height can be read on the next line rather than
                // after the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);

                m_heightText = m_RectTransformText.rect.height;

                if (m_heightText >= m_MaxWidthHeight.y)
                {
                    m_heightText = SetVerticalTextSettings(textSize);
                    m_textMeshPro.OverflowMode = TextOverflowModes.Truncate;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);
                }
                else // height less than max height
                {
                    m_heightText = m_RectTransformText.rect.height;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);
                }
            }
            else // width less than max width
            {
                m_widthText = m_RectTransformText.rect.width;
                m_heightText = m_RectTransformText.rect.height;
            }
        }
        else // do not break into lines
        {
            m_widthText = m_RectTransformText.rect.width;
            m_heightText = m_RectTransformText.rect.height;
        }

        Vector2 tempSignSize = m_signRectTransform.sizeDelta;
        tempSignSize.x = m_widthText;
        tempSignSize.y = m_heightText;
        m_signRectTransform.sizeDelta = tempSignSize;

        LayoutRebuilder.ForceRebuildLayoutImmediate(m_signRectTransform);
    }
    public float SetHorizontalTextSettings(ContentSizeFitter textContent)
    {
        textContent.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

        Vector2 tempSize = new Vector2(0.0f, 0.0f);

        tempSize = new Vector2(m_MaxWidthHeight.x, m_RectTransformText.rect.height);

        m_RectTransformText.sizeDelta = tempSize;

        return m_RectTransformText.rect.width;
    }
    public float SetVerticalTextSettings(ContentSizeFitter textContent)
    {
        textContent.verticalFit = ContentSizeFitter.FitMode.Unconstrained;

        Vector2 tempSize = new Vector2(0.0f, 0.0f);
        
        Rect tempRect;
        tempRect = m_RectTransformText.rect;

        tempSize = new Vector2(tempRect.width, m_MaxWidthHeight.y);
        m_RectTransformText.sizeDelta = tempSize;

        return m_RectTransformText.rect.height;
    }
}
