using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;

/// <summary>
/// Команда синапса для сцены.
/// </summary>
public class CheckSceneSC : SynapseCommand
{
    public LoadSceneSC command;
    public CheckSceneSC(LoadSceneSC command)
    {
        this.command = command;
    }
}
