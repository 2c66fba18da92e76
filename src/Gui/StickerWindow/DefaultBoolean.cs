namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// Indicates a setting that is on, off, or taken from the defaults. Default (0) takes the default configuration's value.
    /// </summary>
    public enum DefaultBoolean
    {
        Default = 0,
        True,
        False
    }
}
