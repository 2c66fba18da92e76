namespace Quest.Toad.Gui
{
    /// <summary>
    /// The groups that documents are sorted into.
    /// </summary>
    public static class DocumentGroup
    {
        public enum DocumentGroupEnum
        {
            None
        }
    }
}
