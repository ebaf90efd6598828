/*
 * Input command that stays out of the history. Its Execute leaves the model unchanged and returns
 * no output commands, and ToString reports its type name with Time.time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class LastCommandPackAlreadyVisualized : InputCommand
    {
        public LastCommandPackAlreadyVisualized()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            return string.Format("com {0} time={1}", GetType().Name, Time.time);
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var result = new List<OutputCommand>();

            return result;
        }
    }
}
