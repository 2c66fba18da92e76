namespace Quest.Toad.Db
{
    /// <summary>
    /// A database connection of the hosting program.
    /// </summary>
    public interface IConnection
    {
        string Name { get; }

        /// <summary>
        /// The connection's type as shown to the user.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// The database name that Sql versions are stored under.
        /// </summary>
        string SqlType { get; }

        DatabaseVersion Version { get; }

        /// <summary>
        /// The Sql categories that this connection lists.
        /// </summary>
        string[] SqlCategory { get; }

        IConnectMediator ConnectOptions { get; }

        ConnectionCapabilities Capabilities { get; }
    }
}
