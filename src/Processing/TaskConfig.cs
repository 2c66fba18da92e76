namespace Quest.Toad.Processing
{
    using System;

    /// <summary>
    /// How a task may be cancelled.
    /// </summary>
    [Flags]
    public enum TaskConfig
    {
        None = 0,
        CanCancel = 1,
        WaitCancelationPending = 2
    }
}
