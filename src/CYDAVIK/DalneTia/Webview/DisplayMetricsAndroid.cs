using UnityEngine;

/// <summary>
/// The device's display metrics as Android defines them: density is the scale from density-independent
/// pixels to screen pixels (dots per inch / 160).
/// </summary>
public static class DisplayMetricsAndroid
{
    private const float DEFAULT_DPI = 160f;

    public static float density
    {
        get
        {
            float dpi = Screen.dpi;
            if (dpi <= 0f)
            {
                dpi = DEFAULT_DPI;
            }
            return dpi / DEFAULT_DPI;
        }
    }
}
