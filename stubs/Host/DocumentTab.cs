// Part of the plain stand-in for the program that hosts the framework: the tab that holds one
// document. DocumentForm.Close calls its public parameterless Close.
namespace Host
{
    using System.Windows.Forms;
    using Quest.Toad.Gui;

    /// <summary>
    /// A tab of the main window holding one document.
    /// </summary>
    public sealed class DocumentTab : TabPage
    {
        private readonly DocumentForm m_document;

        public DocumentTab(DocumentForm document)
        {
            m_document = document;
            document.Dock = DockStyle.Fill;
            Controls.Add(document);
        }

        public DocumentForm Document
        {
            get { return m_document; }
        }

        /// <summary>
        /// Closes the document unless it refuses: it is asked CanClose, told it closed, removed
        /// and disposed.
        /// </summary>
        public void Close()
        {
            IDocumentForm document = m_document;
            if (!document.CanClose)
            {
                return;
            }
            document.RaiseClosed();
            ((TabControl)Parent).TabPages.Remove(this);
            Dispose();
        }
    }
}
