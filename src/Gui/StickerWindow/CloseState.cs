namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// How a sticker window was closed.
    /// </summary>
    public enum CloseState
    {
        /// <summary>
        /// Its control finished and closed the window.
        /// </summary>
        Closed,

        /// <summary>
        /// The user closed the window.
        /// </summary>
        Cancelled
    }
}
