namespace Quest.Toad.Exceptions
{
    using Quest.Toad.Db;

    /// <summary>
    /// Defines database exception thrown when database command was cancelled by user.
    /// </summary>
    public class CommandCanceledByUserDatabaseException : DatabaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandCanceledByUserDatabaseException"/> class.
        /// </summary>
        /// <param name="message">Message text.</param>
        /// <param name="connection">Connection to database.</param>
        public CommandCanceledByUserDatabaseException(string message, IConnection connection)
            : base(message, connection)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandCanceledByUserDatabaseException"/> class.
        /// </summary>
        public CommandCanceledByUserDatabaseException()
        {
        }
    }
}
