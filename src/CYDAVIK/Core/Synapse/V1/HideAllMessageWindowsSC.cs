namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Closes every open window of the WindowsManager except exceptThisWindow and its child windows.
    /// </summary>
    public class HideAllMessageWindowsSC : SynapseCommand
    {
        public Window exceptThisWindow;

        public HideAllMessageWindowsSC()
        {
        }

        public HideAllMessageWindowsSC(Window exceptThisWindow)
        {
            this.exceptThisWindow = exceptThisWindow;
        }
    }
}
