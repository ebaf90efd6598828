/*
 * A modal that scales up from zero to full size over one second when shown, and scales back to
 * zero before the base close runs; NeedsToShow always returns true.
 */
using UnityEngine;
using DG.Tweening;

namespace CYDAVIK.Art.V1.UI
{
    public class FirstTimeModal : CYDAVIK.Core.V1.UI.Modal
    {
        public static readonly string PREFAB_NAME = "FirstTimeModal";

        public static bool NeedsToShow()
        {
            bool returnValue = true;
            return returnValue;
        }

        public override void Show()
        {
            m_canvasGroup.alpha = 1;
            gameObject.transform.localScale = new Vector3(0, 0, 1);
            gameObject.transform.DOScale(Vector3.one, 1.0f);
        }

        public override void Close()
        {
            gameObject.transform.DOScale(new Vector3(0, 0, 1), 1.0f).OnComplete(base.Close);
        }
    }
}
