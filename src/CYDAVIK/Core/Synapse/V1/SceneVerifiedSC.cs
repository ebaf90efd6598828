namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The scene checker's answer to a CheckSceneSC: whether the requested scene may be entered.
    /// </summary>
    public class SceneVerifiedSC : SynapseCommand
    {
        public LoadSceneSC command;
        public bool isValidScene;

        public SceneVerifiedSC(LoadSceneSC command, bool isValidScene)
        {
            this.command = command;
            this.isValidScene = isValidScene;
        }
    }
}
