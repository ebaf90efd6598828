namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Closes the given window at once.
    /// </summary>
    public class HideMessageSC : SynapseCommand
    {
        public Window hideThisWindow;

        public HideMessageSC()
        {
        }

        public HideMessageSC(Window hideThisWindow)
        {
            this.hideThisWindow = hideThisWindow;
        }
    }
}
