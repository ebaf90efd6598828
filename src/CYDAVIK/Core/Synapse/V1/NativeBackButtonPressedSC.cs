namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The device back button (Android Escape) was pressed; the open popup or ActionStack reacts.
    /// </summary>
    public class NativeBackButtonPressedSC : SynapseCommand
    {
        public NativeBackButtonPressedSC()
        {
        }
    }
}
