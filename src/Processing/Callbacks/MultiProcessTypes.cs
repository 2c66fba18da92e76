namespace Quest.Toad.Processing.Callbacks
{
    /// <summary>
    /// How a <see cref="MultiProcess"/> combines the percents of its processes.
    /// </summary>
    public enum MultiProcessTypes
    {
        /// <summary>
        /// One process after another, each counted by its weight.
        /// </summary>
        StepByStep,

        /// <summary>
        /// One process after another, each ending at its cumulative percent limit.
        /// </summary>
        StepByStepPercentLimit,

        /// <summary>
        /// All processes at once, averaged by weight.
        /// </summary>
        Parallel
    }
}
