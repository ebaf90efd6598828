/*
 * Carries a reference to the whole model to the view and is sent at startup by
 * Model.GetStartModelCommands. Its Execute does nothing.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class UpdateModelOC : OutputCommand
    {
        public UpdateModelOC()
        {
        }

        public UpdateModelOC(Model model)
        {
            this.model = model;
        }

        public Model model { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
