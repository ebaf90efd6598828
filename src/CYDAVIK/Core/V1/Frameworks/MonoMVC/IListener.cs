/*
 * Marks a component under the View as a receiver of output commands; OutputCommand.Invoke only
 * looks at IListener components for IMonoListener implementations. Declared in the global
 * namespace because its users import either the MonoMVC or the Synapse namespace.
 */
public interface IListener
{
}
