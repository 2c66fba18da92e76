namespace Quest.Toad.Gui.StickerWindow
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows controls in sticker windows over a document; the host implements it.
    /// </summary>
    public interface IStickerWindowController
    {
        /// <summary>
        /// Shows the control; shown is called once the window shows, closed when it closes.
        /// </summary>
        void Show(Control control, StickerWindowConfig config, Action<Control> shown, Action<Control, CloseState> closed);
    }
}
