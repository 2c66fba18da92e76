namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// Vertical alignment of a sticker window over its parent. Default (0) takes the default configuration's value.
    /// </summary>
    public enum VAlignment
    {
        Default = 0,
        Center
    }
}
