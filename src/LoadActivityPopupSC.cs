/*
 * Command that carries only an activity type name for an activity popup.
 */
using CYDAVIK.Core.Synapse.V1;

public class LoadActivityPopupSC : SynapseCommand
{
    public string m_activityType;

    public LoadActivityPopupSC(string activityType)
    {
        m_activityType = activityType;
    }
}
