namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A document has become active; ViewBuilder builds its view.
    /// </summary>
    public class StartActivityOC : OutputCommand
    {
        public StartActivityOC()
        {
        }

        public StartActivityOC(Document document, int tick = 0) : base(tick)
        {
            this.document = document;
        }

        public Document document { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
