/*
 * Base class for commands sent to the model. Invoke and UnInvoke record the state and hand off to
 * the Execute and UnExecute overrides, which return output commands for the view.
 * IsCommandForHistory decides whether Model stores the command for undo. The two PrepareToRelease
 * methods destroy the Texture2D values a command holds, using an attribute to pick which ones. The
 * choice depends on whether the command is dropped while executed or while undone, and Document
 * calls these methods whenever it drops history entries.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    [Serializable]
    public partial class InputCommand : Command
    {
        public InputCommand()
        {
        }

        /// <summary>
        /// When this returns true, Model records the command in the document history before
        /// invoking it. The undo, redo, clear-history and LastCommandPackAlreadyVisualized commands
        /// return false.
        /// </summary>
        public virtual bool IsCommandForHistory()
        {
            return true;
        }

        public List<OutputCommand> Invoke(Model model)
        {
            // The state is set before Execute runs, so an Execute that throws still leaves the
            // state at EXECUTED.
            state = CommandState.EXECUTED;
            return Execute(model);
        }

        public List<OutputCommand> UnInvoke(Model model)
        {
            state = CommandState.UNEXECUTED;
            return UnExecute(model);
        }

        /// <summary>
        /// Reflects over the public properties. A property that carries the attribute exactly once,
        /// counting inherited declarations, has its Texture2D value destroyed with Object.Destroy.
        /// Null values and values of other types are skipped.
        /// </summary>
        private void ReleasePropertyWithAttribute(Type attributeType)
        {
            var fields = GetType().GetProperties();
            foreach (var field in fields)
            {
                var attributes = field.GetCustomAttributes(attributeType, true);
                if (attributes.Length == 1)
                {
                    var obj = field.GetValue(this, null);
                    if (obj == null) continue;
                    if (obj is Texture2D)
                        Object.Destroy(obj as Texture2D);
                }
            }
        }

        /// <summary>
        /// Works the same way as the property version, but over public fields.
        /// </summary>
        private void ReleaseMembersWithAttribute(Type attributeType)
        {
            var fields = GetType().GetFields();
            foreach (var field in fields)
            {
                var attributes = field.GetCustomAttributes(attributeType, true);
                if (attributes.Length == 1)
                {
                    var obj = field.GetValue(this);
                    if (obj == null) continue;
                    if (obj is Texture2D)
                        Object.Destroy(obj as Texture2D);
                }
            }
        }

        /// <summary>
        /// Document calls this when it drops an executed command, either while trimming the oldest
        /// entries or when the history limit is 0.
        /// </summary>
        public void PrepareToReleaseExecuted()
        {
            ReleasePropertyWithAttribute(typeof(DestroyImmediateIfCommandReleaseExecuted));
            ReleaseMembersWithAttribute(typeof(DestroyImmediateIfCommandReleaseExecuted));
        }

        /// <summary>
        /// Document calls this for undone entries that are dropped because a new command was added.
        /// </summary>
        public void PrepareToReleaseUnExecuted()
        {
            ReleasePropertyWithAttribute(typeof(DestroyImmediateIfCommandReleaseUnExecuted));
            ReleaseMembersWithAttribute(typeof(DestroyImmediateIfCommandReleaseUnExecuted));
        }


        /// <summary>
        /// Extra clean-up hook. Document calls it right after PrepareToReleaseExecuted, but only
        /// when trimming the oldest entry.
        /// </summary>
        public virtual void ReleaseMemory()
        {
        }
    }
}
