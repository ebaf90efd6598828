/*
 * Message asking for a sound asset to be loaded for a button, carrying the button's key and the
 * asset key.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class DynamicPageLoadSoundSC : SynapseCommand
    {
        public string m_buttonKey;
        public string m_assetKey;

        public DynamicPageLoadSoundSC(string buttonKey, string assetKey)
        {
            m_buttonKey = buttonKey;
            m_assetKey = assetKey;
        }
    }
}
