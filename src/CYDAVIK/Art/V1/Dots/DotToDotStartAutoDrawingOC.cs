/*
 * Output command that carries the index of the dot being auto-drawn and reports zero without
 * touching the view.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotStartAutoDrawingOC : OutputCommand
    {
        public DotToDotStartAutoDrawingOC()
        {
        }

        /// <summary>
        /// Dot index passed from the input command, also shown by ToString.
        /// </summary>
        public int dotIndex { get; set; }

        public DotToDotStartAutoDrawingOC(int dotIndex)
        {
            this.dotIndex = dotIndex;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, dotIndex);
        }

        /// <summary>
        /// DotToDotStartAutoDrawingOC class does not make changes to the view
        /// </summary>
        protected override float Execute(View view)
        {
            return 0;
        }

     
    }
}
