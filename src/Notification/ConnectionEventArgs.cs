/*
 * Event arguments that carry the database connection an event refers to, set once at construction.
 */
namespace Quest.Toad.Notification
{
    using System;
    using Quest.Toad.Db;

    public sealed class ConnectionEventArgs : EventArgs
    {
        public readonly IConnection Connection;

        public ConnectionEventArgs(IConnection connection)
        {
            Connection = connection;
        }
    }
}
