namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// How a sticker window was closed.
    /// </summary>
    public enum CloseState
    {
        Closed
    }
}
