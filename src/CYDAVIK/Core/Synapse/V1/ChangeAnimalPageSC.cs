/*
 * Carries the parameters for switching the animal page already shown; AnimalPageLoader reads its
 * "id" entry and reloads the page for that animal.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Client command for changing the animal page that is currently loaded
    /// </summary>
    public class ChangeAnimalPageSC : SynapseCommand
    {
        public Dictionary<string, string> m_parameters;

        /// <param name="parameters"> The parameters of the animal page to load, including its "id" </param>
        public ChangeAnimalPageSC(Dictionary<string, string> parameters)
        {
            m_parameters = parameters;
        }
    }
}
