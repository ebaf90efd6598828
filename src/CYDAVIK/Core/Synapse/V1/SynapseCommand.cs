/*
 * Base of every command sent on the message bus. It is a SerializableObject, so a command can also
 * be read from JSON by the MonoMVC loader (SynapseButtonHandler builds one from a string and sends
 * it). It carries no member of its own: the command's runtime type says who receives it.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.Synapse.V1
{
    [Serializable]
    public class SynapseCommand : SerializableObject
    {
        public SynapseCommand()
        {
        }
    }
}
