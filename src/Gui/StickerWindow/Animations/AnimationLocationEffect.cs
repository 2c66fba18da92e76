namespace Quest.Toad.Gui.StickerWindow.Animations
{
    /// <summary>
    /// How a sticker window moves while it animates. Default (0) takes the default configuration's value.
    /// </summary>
    public enum AnimationLocationEffect
    {
        Default = 0,
        LineMove
    }
}
