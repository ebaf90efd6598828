/*
 * Input command that emits a single PaintByPlayColorAudioOC carrying its color. Undoing it emits
 * no outputs.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Doozy.Toolkit.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByPlayColorAudioIC : InputCommand
    {
        /// <summary>
        /// With the parameterless constructor, the color stays default(Color), with all four
        /// components zero.
        /// </summary>
        protected Color m_color = default(Color);

        public PaintByPlayColorAudioIC()
        {

        }

        public PaintByPlayColorAudioIC(Color color)
        {
            m_color = color;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var outputs = new List<OutputCommand>();

            outputs.Add(new PaintByPlayColorAudioOC(m_color));

            return outputs;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var outputs = new List<OutputCommand>();
            return outputs;
        }
    }
}
