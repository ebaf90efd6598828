namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Shows (true) or hides (false) the shell's navigation panel over the current page.
    /// </summary>
    public class ChangeShellPanelSC : SynapseCommand
    {
        public bool isActive;

        public ChangeShellPanelSC(bool isActive)
        {
            this.isActive = isActive;
        }
    }
}
