namespace Quest.Toad.Gui
{
    using Quest.Toad.Processing;

    /// <summary>
    /// Shows the progress of the task that runs for an owner.
    /// </summary>
    public abstract class TaskController
    {
        /// <summary>
        /// Starts showing a task; its progress is sent to the callback returned.
        /// </summary>
        public abstract IProcessControlCallBack BeginTask(TaskConfig config);

        /// <summary>
        /// Stops showing the task.
        /// </summary>
        public abstract void EndTask();
    }
}
