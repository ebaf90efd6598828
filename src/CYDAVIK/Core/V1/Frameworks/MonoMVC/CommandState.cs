namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public enum CommandState
    {
        CREATED,
        EXECUTED,
        UNEXECUTED
    }
}
