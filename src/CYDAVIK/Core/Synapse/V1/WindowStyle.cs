/*
 * The built-in message window looks. WindowStyleExtensions maps each to its bundle prefab name and
 * WindowsManager.WindowStyleToPrefabName to the prefab in the build ("WindowStyle_<value>").
 */
public enum WindowStyle
{
    DEFAULT,
    DARK_BLUE_YES_NO,
    LIGHT_BLUE_OK,
    DEFAULT_WHITE_OK,
    LIGHT_BLUE_YES_NO,
    WITH_MOUSE_OK
}
