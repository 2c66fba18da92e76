namespace Quest.Toad.Processing
{
    using Quest.Toad.Gui.StickerWindow;

    /// <summary>
    /// Configuration of a process control. A setting left Default takes the value of
    /// <see cref="Default"/>.
    /// </summary>
    public class ProcessControlConfig
    {
        private static readonly ProcessControlConfig ms_default = new ProcessControlConfig
            {
                CanCancel = DefaultBoolean.True,
                WaitCancelationPending = DefaultBoolean.False
            };

        public static ProcessControlConfig Default
        {
            get { return ms_default; }
        }

        /// <summary>
        /// Whether the user can cancel the process.
        /// </summary>
        public DefaultBoolean CanCancel { get; set; }

        /// <summary>
        /// Whether a cancel waits until the process has stopped.
        /// </summary>
        public DefaultBoolean WaitCancelationPending { get; set; }

        public bool RealCanCancel
        {
            get { return (CanCancel == DefaultBoolean.Default ? Default.CanCancel : CanCancel) == DefaultBoolean.True; }
        }

        public bool RealWaitCancelationPending
        {
            get { return (WaitCancelationPending == DefaultBoolean.Default ? Default.WaitCancelationPending : WaitCancelationPending) == DefaultBoolean.True; }
        }
    }
}
