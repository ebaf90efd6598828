using UnityEngine;

namespace CYDAVIK.BookPlayerUI.V1.Util
{
  public class GeneralUtils : MonoBehaviour
  {
    #region StaticMethods

    /// <summary>
    /// Determine whether this device should be considered a tablet rather than a mobile device.
    /// Tablets vary in size so this can't be a simple static resolution switch.
    /// Returns true when the diagonal screen size is at least six inches.
    /// </summary>
    public static bool IsTablet()
    {
      if (Screen.dpi <= 0f)
      {
        return !CYDAVIK.Core.V1.Settings.QualityManager.IsWideScreen();
      }
      float horizDpi = Screen.width / Screen.dpi;
      float verticalDpi = Screen.height / Screen.dpi;
      float screenInches = Mathf.Sqrt(Mathf.Pow(horizDpi, 2) + Mathf.Pow(verticalDpi, 2));

      // Anything >= six inches would be considered a table rather than a mobile device.
      if (screenInches >= 6)
      {
        return true;
      }
      return false;
    }

    public static void SetLocalScaleX(RectTransform rt, float scale)
    {
      rt.localScale = new Vector3(scale, rt.localScale.y, rt.localScale.z);
    }

    public static void SetLocalScaleY(RectTransform rt, float scale)
    {
      rt.localScale = new Vector3(rt.localScale.x, scale, rt.localScale.z);
    }

    public static void SetLocalScaleZ(RectTransform rt, float scale)
    {
      rt.localScale = new Vector3(rt.localScale.x, rt.localScale.y, scale);
    }

    public static void SetAncPosX(RectTransform rt, float pos)
    {
      rt.anchoredPosition = new Vector2(pos, rt.anchoredPosition.y);
    }

    public static void SetAncPosY(RectTransform rt, float pos)
    {
      rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, pos);
    }
    #endregion
  }
}
