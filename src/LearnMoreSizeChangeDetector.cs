using System.Collections;
using UnityEngine;

public class LearnMoreSizeChangeDetector : MonoBehaviour
{
    [SerializeField]
    private MediumRowCells_VerticalPanel_LearnMore learnMoreManager;

    // don't let a 1-2 pixel difference trigger this as it's not noticeable to the user and avoid potential framedrops
    private const float DIFF_THRESHOLD = 2f;

    private float m_previousHeight = 0;

    private RectTransform m_rectTransfrom;

    private void Start()
    {
    }

    private IEnumerator Init()
    {
        // wait for applying of layout as it is a bit delayed
        yield return null;

        if (m_rectTransfrom == null)
        {
            m_rectTransfrom = GetComponent<RectTransform>();
        }
    }

    protected void OnRectTransformDimensionsChange()
    {
        // If we don't have an assigned learnMoreManager we have done something wrong so just return
        if (learnMoreManager != null)
        {
            // Make sure the rect transform object is assigned
            if (m_rectTransfrom == null)
            {
                m_rectTransfrom = GetComponent<RectTransform>();
            }

            // if it's assigned then proceed w/ operation
            if (m_rectTransfrom != null)
            {
                float currentHeight = GetComponent<RectTransform>().sizeDelta.y;                

                if (Mathf.Abs(currentHeight - m_previousHeight) > DIFF_THRESHOLD)
                {
                    m_previousHeight = currentHeight;
                    learnMoreManager.ResetLayout();
                }
            }
        }
    }        
}
