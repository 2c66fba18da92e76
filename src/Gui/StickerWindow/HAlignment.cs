namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// Horizontal alignment of a sticker window over its parent. Default (0) takes the default configuration's value.
    /// </summary>
    public enum HAlignment
    {
        Default = 0,
        Center
    }
}
