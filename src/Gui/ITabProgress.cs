namespace Quest.Toad.Gui
{
    /// <summary>
    /// A document whose tab shows the progress of its task; the host draws it from these.
    /// </summary>
    public interface ITabProgress
    {
        bool TabProgressVisible { get; set; }

        int TabProgressPercent { get; set; }
    }
}
