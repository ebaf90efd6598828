/*
 * A UI mesh effect that shears a quad vertically by moving its left and right edges. It then
 * adjusts the texture coordinates so the image spreads across the resulting trapezoid. SetSkew and
 * SetIncrement store the offsets, and ForceChange makes the graphic rebuild, which reruns
 * ModifyMesh with the new values.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skew : BaseMeshEffect
{
    private RectTransform m_rectTransform = null;
    private float m_skewLeft = 0.0f;
    private float m_skewRight = 0.0f;
    private float m_incLeft = 0.0f;
    private float m_incRight = 0.0f;

    /// <summary>
    /// Reads vertices 0 to 3 as left-bottom, left-top, right-top and right-bottom, so the mesh must
    /// be a single four-vertex quad in that order.
    /// </summary>
    public override void ModifyMesh(VertexHelper vertexHelper)
    {
        UIVertex v_LeftBottom = new UIVertex();
        UIVertex v_LeftTop = new UIVertex();
        UIVertex v_RightTop = new UIVertex();
        UIVertex v_RightBottom = new UIVertex();
        vertexHelper.PopulateUIVertex(ref v_LeftBottom, 0);
        vertexHelper.PopulateUIVertex(ref v_LeftTop, 1);
        vertexHelper.PopulateUIVertex(ref v_RightTop, 2);
        vertexHelper.PopulateUIVertex(ref v_RightBottom, 3);

        // Each edge shifts by its skew, and the increment pushes top and bottom apart
        // symmetrically. For example, skewLeft 10 with incLeft 5 moves left-bottom up 5 and
        // left-top up 15.
        v_LeftBottom.position = new Vector3(v_LeftBottom.position.x, v_LeftBottom.position.y + m_skewLeft - m_incLeft, v_LeftBottom.position.z);
        v_LeftTop.position = new Vector3(v_LeftTop.position.x, v_LeftTop.position.y + m_skewLeft + m_incLeft, v_LeftTop.position.z);
        v_RightTop.position = new Vector3(v_RightTop.position.x, v_RightTop.position.y + m_skewRight + m_incRight, v_RightTop.position.z);
        v_RightBottom.position = new Vector3(v_RightBottom.position.x, v_RightBottom.position.y + m_skewRight - m_incRight, v_RightBottom.position.z);

        // Crossing point of the two diagonals, left-bottom to right-top and left-top to
        // right-bottom.
        Vector2 intersection = GetIntersection(v_LeftBottom.position, v_RightTop.position, v_LeftTop.position, v_RightBottom.position);

        float LBDistance = GetDistance(v_LeftBottom.position, intersection);
        float LTDistance = GetDistance(v_LeftTop.position, intersection);
        float RTDistance = GetDistance(v_RightTop.position, intersection);
        float RBDistance = GetDistance(v_RightBottom.position, intersection);
        // Each factor is the full diagonal length over the distance from the intersection to the
        // vertex's opposite corner. In an unskewed rectangle every factor is 2, so uv0 doubles and
        // uv1.x holds 2, and dividing one by the other restores the original uv.
        float proportionT = (LBDistance + RTDistance) / RTDistance;
        float proportionB = (LTDistance + RBDistance) / RBDistance;
        float proportionL = (RTDistance + LBDistance) / LBDistance;
        float proportionR = (RBDistance + LTDistance) / LTDistance;

        v_LeftBottom.uv0 = v_LeftBottom.uv0 * proportionT;
        v_LeftTop.uv0 = v_LeftTop.uv0 * proportionB;
        v_RightTop.uv0 = v_RightTop.uv0 * proportionL;
        v_RightBottom.uv0 = v_RightBottom.uv0 * proportionR;

        // The factor goes into uv1.x so that a material can divide it back out when sampling.
        v_LeftBottom.uv1 = new Vector2(proportionT, 0.0f);
        v_LeftTop.uv1 = new Vector2(proportionB, 0.0f);
        v_RightTop.uv1 = new Vector2(proportionL, 0.0f);
        v_RightBottom.uv1 = new Vector2(proportionR, 0.0f);

        vertexHelper.SetUIVertex(v_LeftBottom, 0);
        vertexHelper.SetUIVertex(v_LeftTop, 1);
        vertexHelper.SetUIVertex(v_RightTop, 2);
        vertexHelper.SetUIVertex(v_RightBottom, 3);
    }

    public void SetSkew(float left, float right)
    {
        m_skewLeft = left;
        m_skewRight = right;
        ForceChange();
    }

    public void SetIncrement(float left, float right)
    {
        m_incLeft = left;
        m_incRight = right;
        ForceChange();
    }

    private Vector2 GetIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Line-line intersection written with 2x2 determinants of the two point pairs.
        float denominator = (p1.x - p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x - p4.x);
        float x = ((p1.x * p2.y - p1.y * p2.x) * (p3.x - p4.x) - (p1.x - p2.x) * (p3.x * p4.y - p3.y * p4.x)) / denominator;
        float y = ((p1.x * p2.y - p1.y * p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x * p4.y - p3.y * p4.x)) / denominator;

        return new Vector2(x, y);
    }

    private float GetDistance(Vector2 p1, Vector2 p2)
    {
        return Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
    }

    /// <summary>
    /// The RectTransform is cached on first use. Briefly setting a different size and then
    /// restoring it registers a change on the RectTransform, so the graphic rebuilds its mesh
    /// without any net resize.
    /// </summary>
    private void ForceChange()
    {
        if (m_rectTransform == null)
        {
            m_rectTransform = GetComponent<RectTransform>();
        }
        Vector2 size = m_rectTransform.sizeDelta;
        m_rectTransform.sizeDelta = new Vector2(1.0f, 1.0f);
        m_rectTransform.sizeDelta = size;
    }
}
