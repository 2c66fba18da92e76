namespace Quest.Toad.Notification
{
    using System;
    using Quest.Toad.Db;

    /// <summary>
    /// A handler sets CanChange to false to keep the old connection.
    /// </summary>
    public sealed class ConnectionChangingEventArgs : EventArgs
    {
        public readonly IConnection Connection;

        public bool CanChange = true;

        public ConnectionChangingEventArgs(IConnection connection)
        {
            Connection = connection;
        }
    }
}
