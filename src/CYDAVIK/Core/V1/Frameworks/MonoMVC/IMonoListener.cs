namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A component under the View that reacts to output commands of type T. HandleOC returns the
    /// seconds its effect takes; the view waits for the longest before the next tick. It must stay
    /// the interface's only method, since OutputCommand calls the first one by reflection.
    /// </summary>
    public interface IMonoListener<T> : IListener where T : OutputCommand
    {
        float HandleOC(T command);
    }
}
