/*
 * Declares event handler types; through ConnectionChangingEventArgs, a changing handler can keep
 * the old connection by clearing CanChange.
 */
namespace Quest.Toad.Notification
{
    public delegate void ConnectionChangingEventHandler(object sender, ConnectionChangingEventArgs e);

    public delegate void ConnectionChangedEventHandler(object sender, ConnectionEventArgs e);

    public delegate void CurrentDocumentChangedHandler(object sender, EditControlEventArgs args);

    public delegate void OutputLinkHandler(OutputLinkArgs args);
}
