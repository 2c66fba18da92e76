namespace Quest.Toad.Notification
{
    /// <summary>
    /// What was done to a database object.
    /// </summary>
    public enum ObjectActivity
    {
        Create,
        Alter,
        Drop
    }
}
