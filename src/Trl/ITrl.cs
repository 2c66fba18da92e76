namespace Quest.Toad.Trl
{
    using Quest.Toad.Db;

    /// <summary>
    /// A reference to a database object, on its connection.
    /// </summary>
    public interface ITrl
    {
        IConnection Connection { get; }
    }
}
