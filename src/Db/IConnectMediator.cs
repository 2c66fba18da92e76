namespace Quest.Toad.Db
{
    /// <summary>
    /// The options that a connection was made with.
    /// </summary>
    public interface IConnectMediator
    {
        string Name { get; }

        string DescriptionShort { get; }

        string DescriptionLong { get; }

        /// <summary>
        /// The category the connection belongs to, or null.
        /// </summary>
        ConnectionCategory Category { get; }

        /// <summary>
        /// The options as a well-formed XML fragment.
        /// </summary>
        string Xml { get; }
    }
}
