/*
 * Sets this object's layout element preferred height to the scroll view's rect height minus its
 * parent's rect height, once, a tenth of a second after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutElementHeightFitter : MonoBehaviour
{
    public RectTransform scrollViewGameObject;
    private float m_heightScrollView;
    private float m_heightContent;
    private float m_newHeight;
    private RectTransform m_contentGameObject;

    private void Start()
    {
        if (scrollViewGameObject == null)
        {
            Debug.LogError("Parent Object is null");
        }

        Invoke("FixHeight", .1f);
    }

    public void FixHeight()
    {
        LayoutElement layoutElement = GetComponent<LayoutElement>();
        m_contentGameObject = transform.parent.gameObject.GetComponent<RectTransform>();
        m_heightScrollView = scrollViewGameObject.rect.height;
        m_heightContent = m_contentGameObject.rect.height;
        // For example, a view of 800 and a parent of 650 give 150, while a parent taller than the
        // view gives a negative height.
        m_newHeight = m_heightScrollView - m_heightContent;
        layoutElement.preferredHeight = m_newHeight;
    }
}
