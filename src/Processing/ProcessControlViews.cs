namespace Quest.Toad.Processing
{
    /// <summary>
    /// What a process control shows.
    /// </summary>
    public enum ProcessControlViews
    {
        ProgressView
    }
}
