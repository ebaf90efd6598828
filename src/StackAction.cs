/*
 * Synapse command holding an action name, a callback that receives the command itself, and string
 * parameters; the constructor stores all three, each defaulting to null.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

public class StackAction : SynapseCommand
{
    public string lastActionName;
    public Action<StackAction> lastAction;
    public Dictionary<string, string> lastActionParameters;

    public StackAction( string lastActionName = null, Action<StackAction> lastAction = null, Dictionary<string, string> arguments = null )
    {
        this.lastActionName = lastActionName;
        this.lastAction = lastAction;
        this.lastActionParameters = arguments;
    }
    
}
