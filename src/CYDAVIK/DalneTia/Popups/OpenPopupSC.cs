using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Opens a popup by its key (e.g. "POPUP_OFFLINE_WARNING"); SceneLoader also sends it for a
    /// requested name that is neither a scene nor a path. ELAWindowsManager looks the key up.
    /// </summary>
    public class OpenPopupSC : SynapseCommand
    {
        public string m_popup;

        public OpenPopupSC(string popup)
        {
            m_popup = popup;
        }
    }
}
