namespace Quest.Toad.Processing.Callbacks
{
    /// <summary>
    /// Whether a <see cref="MultiProcess"/> is running.
    /// </summary>
    public enum MultiProcessStatuses
    {
        None,
        Processing
    }
}
