namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Sent when a scene may only be entered after the parent password; carries the refused load command.
    /// </summary>
    public class LoadSceneRequiresPasswordSC : SynapseCommand
    {
        public LoadSceneSC m_loadSceneSC;

        public LoadSceneRequiresPasswordSC(LoadSceneSC loadSceneSC)
        {
            m_loadSceneSC = loadSceneSC;
        }
    }
}
