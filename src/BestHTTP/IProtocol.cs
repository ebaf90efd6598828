namespace BestHTTP
{
    /// <summary>
    /// Base interface for all protocol implementations.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// User callbacks are scheduled to call in this function. Called from a unity thread.
        /// </summary>
        void HandleEvents();

        /// <summary>
        /// Closed or not?
        /// </summary>
        bool IsClosed { get; }
    }
}
