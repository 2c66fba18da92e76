namespace Quest.Toad.Gui.StickerWindow.Animations
{
    /// <summary>
    /// How a sticker window grows or shrinks while it animates. Default (0) takes the default configuration's value.
    /// </summary>
    public enum AnimationSizeEffect
    {
        Default = 0,
        SlideFromLeftTopCorner,
        SlideFromRightBottomCorner
    }
}
