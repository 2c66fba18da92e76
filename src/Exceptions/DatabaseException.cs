namespace Quest.Toad.Exceptions
{
    using Quest.Toad.Db;

    /// <summary>
    /// An error of a database connection; it keeps the connection.
    /// </summary>
    public class DatabaseException : BaseException
    {
        private readonly IConnection connection;

        public DatabaseException()
        {
        }

        public DatabaseException(string message, IConnection connection)
            : base(message)
        {
            this.connection = connection;
        }

        public IConnection Connection
        {
            get { return connection; }
        }
    }
}
