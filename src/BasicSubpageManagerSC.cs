/*
 * Wraps a back-navigation callback as a reversible synapse command. Reversing the command invokes
 * the stored action.
 */
using System;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using UnityEngine;

public class BasicSubpageManagerSC : CYDAVIK.Core.Synapse.V1.SynapseCommand, CYDAVIK.Core.Synapse.V1.ISynapseReversalCommand
{
    Action m_backAction;

    public BasicSubpageManagerSC()
    {

    }


    public BasicSubpageManagerSC(Action actionBack)
    {
        m_backAction = actionBack;
    }

    public BasicSubpageManagerSC(Action actionBack, BasicSubpageManagerMVC.BasicsSubpageTypes currentPage)
    {
        m_backAction = actionBack;
    }

    public void ReverseThisCommand()
    {
        // The parameterless constructor leaves the action null, so reversal then only logs a
        // warning.
        if (m_backAction != null) {
			m_backAction();
		} else {
			Debug.LogWarning ("Back action is null");
		}
    }
}
