namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public partial class OutputCommand
    {
        /// <summary>
        /// The command's own effect on the view, besides its listeners (Invoke calls both); returns the
        /// seconds the view waits before its next tick.
        /// </summary>
        protected virtual float Execute(View view)
        {
            return 0f;
        }
    }
}
