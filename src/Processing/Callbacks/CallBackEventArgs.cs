namespace Quest.Toad.Processing.Callbacks
{
    using System;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// List of <see cref="CallBackEventArgs"/> arguments.
    /// </summary>
    [Serializable]
    public class CallBackEventArgs : EventArgs
    {
        /// <summary>
        /// Percent of current process status.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 m_percent;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="percent">Current percent of operation being processed.</param>
        public CallBackEventArgs(int percent)
        {
            // Not clamped. Values outside 0 to 100 pass through unchanged.
            m_percent = percent;
        }

        /// <summary>
        /// Percent of current process status.
        /// </summary>
        public Int32 Percent
        {
            [DebuggerStepThrough]
            get { return m_percent; }
            // The setter is public, so a handler can change the percent that later handlers of the
            // same instance read.
            [DebuggerStepThrough]
            set { m_percent = value; }
        }
    }
}
