namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The activity is finished; the scene controller and the view builders react (end dialog).
    /// </summary>
    public class EndActivityOC : OutputCommand
    {
        public EndActivityOC()
        {
        }

        public EndActivityOC(int tick) : base(tick)
        {
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
