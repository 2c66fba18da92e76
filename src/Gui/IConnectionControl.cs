namespace Quest.Toad.Gui
{
    using Quest.Toad.Db;

    /// <summary>
    /// A control that works on one connection.
    /// </summary>
    public interface IConnectionControl
    {
        IConnection Connection { get; set; }
    }
}
