/*
 * Output command that carries whether a layer was painted correctly. Its Execute leaves the view
 * unchanged and returns 0, and the private flag shows only through ToString.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByEndDrawingOC : OutputCommand
    {
        public PaintByEndDrawingOC()
        {

        }

        public PaintByEndDrawingOC(bool isPaintedCorrect)
        {
            this.isPaintedCorrect = isPaintedCorrect;
        }

        private bool isPaintedCorrect { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, isPaintedCorrect);
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
