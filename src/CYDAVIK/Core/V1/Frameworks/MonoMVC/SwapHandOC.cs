/*
 * Carries isLeftHand to the view with tick 0. Execute does nothing itself, so the effect comes
 * from listeners for this type.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class SwapHandOC : OutputCommand
    {
        public SwapHandOC()
        {
        }

        public SwapHandOC(bool isLeftHand)
        {
            this.isLeftHand = isLeftHand;
        }

        public bool isLeftHand { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
