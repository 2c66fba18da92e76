/*
 * Plugin.RaiseConnectionEvent calls one of these methods on each subscriber that implements this
 * interface, and it skips subscribers that do not.
 */
namespace Quest.Toad.Notification
{
    /// <summary>
    /// Receives the host's connection events through Plugin's notification subscribers.
    /// </summary>
    public interface IConnectionEventSink
    {
        void ConnectionCreatedHandler(object sender, ConnectionEventArgs e);

        void ReleaseConnectionLocksHandler(object sender, ConnectionEventArgs args);

        void ConnectionChangedHandler(object sender, ConnectionEventArgs e);

        /// <summary>
        /// Closing gets its own args type, while the other events get ConnectionEventArgs.
        /// </summary>
        void ConnectionClosingHandler(object sender, ConnectionClosingEventArgs e);

        void ConnectionClosedHandler(object sender, ConnectionEventArgs e);
    }
}
