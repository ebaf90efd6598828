/*
 * Sets a container's CanvasScaler reference resolution: 940 by 768 unless the quality manager
 * reports a phone, then 940 by 540, logging an error when no scaler is attached.
 */
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1
{
    public class CanvasScalerInitialization 
    {
        static float m_heightTablet     = 768;
        static float m_heightPhone      = 540;

        static float m_widthTablet      = 940;
        static float m_widthPhone       = 940;

        public static void Init ( GameObject container )
        {
            float width = m_widthTablet;
            float height = m_heightTablet;

            CanvasScaler canvasScaler = container.GetComponent<CanvasScaler>();

            // Only PHONE switches sizes; every other device type keeps the tablet defaults.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                width = CanvasScalerInitialization.m_widthPhone;
                height = CanvasScalerInitialization.m_heightPhone;
            }

            if (canvasScaler != null)
            {
                canvasScaler.referenceResolution = new Vector2(width, height);
            }
            else
            {
                Debug.LogError("CanvasScaler was not found in UILayer");
            }
        }
    }
}
