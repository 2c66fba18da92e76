namespace Quest.Toad.Processing
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A control of the host that runs an action and shows its progress.
    /// </summary>
    public interface IProcessControl
    {
        void Initialize(ProcessControlViews view, ProcessControlConfig config);

        /// <summary>
        /// Sets the action that Run runs, with the callback that the control shows.
        /// </summary>
        void InitializeParams(object parameter, Action<ProcessControlCallBack> action);

        void Run();

        /// <summary>
        /// OK when the action ran through, Cancel when it was cancelled.
        /// </summary>
        DialogResult DialogResult { get; }
    }
}
