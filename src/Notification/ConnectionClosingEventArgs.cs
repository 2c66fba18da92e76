/*
 * Carries the closing connection to handlers such as IConnectionEventSink's
 * ConnectionClosingHandler.
 */
namespace Quest.Toad.Notification
{
    using System;
    using Quest.Toad.Db;

    public sealed class ConnectionClosingEventArgs : EventArgs
    {
        public readonly IConnection Connection;

        public ConnectionClosingEventArgs(IConnection connection)
        {
            Connection = connection;
        }
    }
}
