namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the windows manager to open the library patron login popup.
    /// </summary>
    public class OpenLibraryLoginSC : SynapseCommand
    {
        public WindowsManager m_windowsManager;

        public OpenLibraryLoginSC(WindowsManager windowsManager)
        {
            m_windowsManager = windowsManager;
        }
    }
}
