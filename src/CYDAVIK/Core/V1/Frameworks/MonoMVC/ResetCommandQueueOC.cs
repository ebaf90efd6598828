/*
 * Output command whose own Execute does nothing and returns 0, so any effect comes from listeners
 * matched to its type.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class ResetCommandQueueOC : OutputCommand
    {
        public ResetCommandQueueOC()
        {
        }

        public override string ToString()
        {
            return string.Format("com {0} time={1}", GetType().Name, Time.time);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
