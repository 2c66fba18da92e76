namespace Quest.Toad.Gui.StickerWindow
{
    /// <summary>
    /// The point that a sticker window animates from or to. Default (0) takes the default configuration's value.
    /// </summary>
    public enum AnimationPoint
    {
        Default = 0,
        ParentTopLeftCorner,
        ParentBottomRightCorner,
        MouseLocation
    }
}
