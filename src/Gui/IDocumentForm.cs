namespace Quest.Toad.Gui
{
    /// <summary>
    /// A document as the host's tab holds it.
    /// </summary>
    public interface IDocumentForm
    {
        string DocumentCaption();

        string DocumentHint();

        bool CanClose { get; }

        void RaiseClosed();
    }
}
