/*
 * Maps WindowStyle values to bundle prefab names, building the table lazily on first use and
 * falling back to the default style name for unmapped values.
 */
using System.Collections.Generic;
using CYDAVIK.Error.V1;

public static class WindowStyleExtensions
{
    public static Dictionary<WindowStyle, string> windowsStylePrefabBundleNameMap;

    public static void Init()
    {
        windowsStylePrefabBundleNameMap = new Dictionary<WindowStyle, string>();

        windowsStylePrefabBundleNameMap.Add(WindowStyle.DEFAULT, "defaultStyle");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.DARK_BLUE_YES_NO, "darkBuleYesNoNoImages");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.LIGHT_BLUE_OK, "lightBlueOkNoImages");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.DEFAULT_WHITE_OK, "defaultStyleWhiteOk");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.LIGHT_BLUE_YES_NO, "lightBlueYesNo");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.WITH_MOUSE_OK, "withMouseOk");
    }

    //Used to return the corresponding prefab name on bundle based on the windowStyle enum.
    public static string ToPrefabName(this WindowStyle windowStyle)
    {
        // Builds the table on the first call if Init has not run yet.
        if (windowsStylePrefabBundleNameMap == null)
        {
            Init();
        }

        string prefabName = null;
        if (windowsStylePrefabBundleNameMap.TryGetValue(windowStyle, out prefabName))
        {
            return prefabName;
        }

        // Unknown values, e.g. a style present in the enum but not in Init, are reported and fall
        // back to "defaultStyle", the same name mapped for DEFAULT.
        ErrorHandler.TrackError(
        ErrorCategory.CAN_NOT_RECOGNIZE_RES,
        "CannotFindWindowsStyleByEnumWindowStyle",
        "" + windowStyle,
        "so_use_defaultStyle",
         "stack");

        return "defaultStyle";
    }
}
