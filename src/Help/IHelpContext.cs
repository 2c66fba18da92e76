namespace Quest.Toad.Help
{
    /// <summary>
    /// A control that tells the help topic and file for its active part.
    /// </summary>
    public interface IHelpContext
    {
        string HelpContext();

        string HelpFile();

        bool InvokeContextHelp();
    }
}
