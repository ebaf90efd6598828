/*
 * Base class for commands that the view plays. Invoke marks the command executed, lets each
 * matching listener component under the view handle it, then runs Execute. It returns the larger
 * float reported by the listeners and by Execute. A listener matches when it is a child
 * MonoBehaviour that implements IListener and also a one-argument generic interface whose type
 * argument equals this command's exact runtime type. tick orders commands, and GetMaxTick finds
 * the latest one.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    [Serializable]
    public partial class OutputCommand : Command
    {
        public int inctanceIdIC;

        public OutputCommand()
        {
        }

        public OutputCommand(int tick)
        {
            this.tick = tick;
        }

        public int tick { get; set; }

        /// <summary>
        /// The listeners run before Execute. Example: listeners return 0.5 and 1.2 and Execute
        /// returns 0, so Invoke returns 1.2.
        /// </summary>
        public float Invoke(View view)
        {
            state = CommandState.EXECUTED;
            var sync1 = NotifyViewChildLiseners(view, this);
            var sync2 = Execute(view);

            return Math.Max(sync1, sync2);
        }

        /// <summary>
        /// Starts from curentMax, so an empty list, or ticks all below it, return curentMax. Ticks
        /// {3,7,5} with the default 0 give 7.
        /// </summary>
        public static int GetMaxTick(List<OutputCommand> firstStonesCommands, int curentMax = 0)
        {
            var result = curentMax;
            foreach (var command in firstStonesCommands)
                if (command.tick > result)
                    result = command.tick;
            return result;
        }

        protected float NotifyViewChildLiseners(View view, OutputCommand command)
        {
            var sync = 0f;
            if (view != null && command != null)
            {
                // Unity's GetComponentsInChildren includes the view's own components and, by
                // default, only active ones.
                var behaviors = view.GetComponentsInChildren<MonoBehaviour>();
                if (behaviors != null && behaviors.Length > 0)
                    foreach (var mono in behaviors)
                        if (mono != null)
                        {
                            // The component must also be an IListener; implementing the generic
                            // interface alone is not enough.
                            if (!(mono is IListener)) continue;

                            var monoType = mono.GetType();

                            if (monoType != null)
                            {
                                var interfaceTypes = monoType.GetInterfaces();
                                if (interfaceTypes != null && interfaceTypes.Length > 0)
                                    foreach (var interfaceType in interfaceTypes)
                                    {
                                        if (interfaceType == null || !interfaceType.IsGenericType) continue;

                                        var genericTypes = interfaceType.GetGenericArguments();

                                        if (genericTypes == null || genericTypes.Length != 1) continue;

                                        // The match is by exact type, so a listener for a base
                                        // command type is not called for a subclass.
                                        if (command.GetType() != genericTypes[0]) continue;

                                        // Calls the first method the interface declares, passing
                                        // the command and casting the result to float. If no
                                        // listener responds, 0 is returned.
                                        var mih = interfaceType.GetMethods()[0];

                                        if (mih != null)
                                        {
                                            var s = (float) mih.Invoke(mono, new object[] {command});
                                            if (s > sync)
                                                sync = s;
                                        }
                                    }
                            }
                        }
            }

            return sync;
        }
    }
}
