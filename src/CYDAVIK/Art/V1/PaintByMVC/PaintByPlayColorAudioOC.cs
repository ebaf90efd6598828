/*
 * Output command holding the color whose audio is requested. Its Execute does not touch the view
 * and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByPlayColorAudioOC : OutputCommand
    {
        public PaintByPlayColorAudioOC() { }

        public PaintByPlayColorAudioOC(Color color)
        {
            this.color = color;
        }

        public Color color { get; set; }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
