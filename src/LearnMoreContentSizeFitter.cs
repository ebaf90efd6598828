using UnityEngine;
using UnityEngine.UI;

public class LearnMoreContentSizeFitter : MonoBehaviour
{
    private LayoutElement m_textPanelRectTransform;
    private RectTransform m_textRectTransform;

    private float m_textPanelHeight;
    private float m_textContentHeight;

    public GameObject m_textGameObject;

    public float m_topMargin;
    public float m_bottomMargin;

    private void Start()
    {
        m_textRectTransform = m_textGameObject.GetComponent<RectTransform>();
        m_textPanelRectTransform = GetComponent<LayoutElement>();
        GetLayoutElementData();
    }

    public void GetLayoutElementData()
    {
        if (m_textRectTransform != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_textRectTransform.GetComponent<RectTransform>());

            //Get text content height from rect transform
            m_textContentHeight = m_textRectTransform.GetComponent<RectTransform>().rect.height;

            //Calculate height of the parent layout element
            m_textPanelHeight = (m_textContentHeight + m_topMargin) + m_bottomMargin;

            //Set the parent panel height to the calculated value
            m_textPanelRectTransform.preferredHeight = m_textPanelHeight;
        }
    }
}
