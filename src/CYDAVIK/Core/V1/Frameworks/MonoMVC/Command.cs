/*
 * Base of input and output commands, holding the state that their Invoke and UnInvoke set.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class Command : SerializableObject
    {
        public Command()
        {
        }

        public CommandState state { get; set; }
    }
}
