/*
 * Lets the framework reach the host's main window: its Form, the open documents and the active
 * one, and per-document services such as tab updates, progress and sticker windows.
 */
namespace Quest.Toad.Plugin
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Quest.Toad.Gui;
    using Quest.Toad.Gui.StickerWindow;
    using Quest.Toad.Processing;

    /// <summary>
    /// The main window of the hosting program, which holds the documents.
    /// </summary>
    public interface IMainForm
    {
        /// <summary>
        /// Plugin.BeginInvoke queues calls on the Form returned here.
        /// </summary>
        Form GetForm();

        DocumentForm ActiveDocument { get; set; }

        IEnumerable<DocumentForm> Documents { get; }

        void AddDocument(DocumentForm document);

        void UpdateEditControlCaption(DocumentForm document);

        void InvalidateTabStrip(DocumentForm document);

        IProcessControl GenerateProcessControl();

        IStickerWindowController GenerateStickerWindowController(DocumentForm document);
    }
}
