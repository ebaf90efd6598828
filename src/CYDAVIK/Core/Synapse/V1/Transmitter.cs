/*
 * The message bus. Send hands a command, before it returns, to every live and enabled MonoBehaviour
 * that implements ISynapseListener for the command's runtime type or one of its base types; the
 * static type at the call site does not matter. Listeners are looked up among the live components
 * at every send and served from that snapshot, so a handler may send further commands, create or
 * destroy objects; a listener destroyed or disabled before its turn is skipped, and one created
 * during the delivery does not get this command. A handler that throws is reported and the rest
 * are still served. A command that is an ISynapseReversalCommand is afterwards sent once more,
 * wrapped in a HandleReversableCommandSC, so the back-button history (ActionStack) can stack it
 * after the command has done its work (SceneLoader fills in the back target during delivery).
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Error.V1;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class Transmitter : MonoBehaviour
    {
        /// <summary>
        /// One listener interface a command of some runtime type is delivered through, with the
        /// call that casts the listener and the command to it.
        /// </summary>
        private class Route
        {
            public Type listenerType;
            public Action<object, SynapseCommand> deliver;
        }

        // Runtime command type -> its routes, most derived command type first.
        private static readonly Dictionary<Type, List<Route>> s_routes = new Dictionary<Type, List<Route>>();

        public static Transmitter instance { get; private set; }

        private void Awake()
        {
            instance = this;
        }

        public void Send<T>(T command) where T : SynapseCommand
        {
            Deliver(command);
        }

        /// <summary>
        /// Same delivery as Send; the second type argument only names the kind of value the command
        /// carries.
        /// </summary>
        public void Send<T, TArg>(T command) where T : SynapseCommand
        {
            Deliver(command);
        }

        public void SendCommandToDynamicListeners(SynapseCommand command)
        {
            Deliver(command);
        }

        private void Deliver(SynapseCommand command)
        {
            if (command == null)
            {
                Debug.LogError("Transmitter: cannot send a null command.");
                return;
            }

            List<Route> routes = GetRoutes(command.GetType());
            MonoBehaviour[] behaviours = FindObjectsOfType<MonoBehaviour>();

            foreach (MonoBehaviour listener in behaviours)
            {
                foreach (Route route in routes)
                {
                    if (!route.listenerType.IsInstanceOfType(listener))
                    {
                        continue;
                    }

                    // Checked at its turn: an earlier handler may have destroyed or disabled it.
                    if (listener == null || !listener.isActiveAndEnabled)
                    {
                        break;
                    }

                    try
                    {
                        route.deliver(listener, command);
                    }
                    catch (Exception e)
                    {
                        ErrorHandler.TrackError(ErrorCategory.TRANSMITTER, "ExceptionInHandleSC", listener.GetType().FullName,
                            "Exception while handling " + command.GetType().Name, e);
                    }
                }
            }

            ISynapseReversalCommand reversal = command as ISynapseReversalCommand;
            if (reversal != null)
            {
                Deliver(new HandleReversableCommandSC(reversal));
            }
        }

        private static List<Route> GetRoutes(Type commandType)
        {
            List<Route> routes;
            if (s_routes.TryGetValue(commandType, out routes))
            {
                return routes;
            }

            routes = new List<Route>();
            for (Type type = commandType; type != null && typeof(SynapseCommand).IsAssignableFrom(type); type = type.BaseType)
            {
                var deliver = (Action<object, SynapseCommand>)Delegate.CreateDelegate(typeof(Action<object, SynapseCommand>),
                    typeof(Transmitter).GetMethod("DeliverTo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MakeGenericMethod(type));

                routes.Add(new Route { listenerType = typeof(ISynapseListener<>).MakeGenericType(type), deliver = deliver });
            }

            s_routes[commandType] = routes;
            return routes;
        }

        private static void DeliverTo<T>(object listener, SynapseCommand command)
        {
            ((ISynapseListener<T>)listener).HandleSC((T)(object)command);
        }
    }
}
