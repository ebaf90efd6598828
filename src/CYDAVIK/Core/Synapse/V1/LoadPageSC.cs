/*
 * Asks a grouped-pages loader to switch to one of its pages by name (a page switch inside a scene,
 * where LoadSceneSC changes the whole scene). The loader that shows the page records the page it
 * left in m_lastPage; the pages listening check m_page to know they were opened. Being reversible,
 * the command lands on the back-button history; reversing it asks for m_lastPage again as a back
 * action, which ActionStack does not stack again.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.Synapse.V1
{
    public class LoadPageSC : SynapseCommand, ISynapseReversalCommand
    {
        public string m_page;
        public Dictionary<string, string> m_parameters;
        public bool m_isBackAction;

        public string m_lastPage;

        public LoadPageSC(string page, Dictionary<string, string> parameters = null, bool isBackAction = false)
        {
            m_page = page;
            m_parameters = parameters;
            m_isBackAction = isBackAction;
        }

        public void ReverseThisCommand()
        {
            Transmitter.instance.Send(new LoadPageSC(m_lastPage, null, true));
        }
    }
}
