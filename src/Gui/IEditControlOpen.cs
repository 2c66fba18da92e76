namespace Quest.Toad.Gui
{
    /// <summary>
    /// An edit control that loads and saves files.
    /// </summary>
    public interface IEditControlOpen
    {
        string FileName { get; set; }

        string FilterForSave { get; set; }

        void DoFileSave(string file);

        void DoFileSaveAs(string file);
    }
}
