namespace Quest.Toad.Processing.Callbacks
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// One process of a <see cref="MultiProcess"/>, with its own callback.
    /// </summary>
    public sealed class SingleProcess
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int m_id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int m_factor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CallBack m_callBack = new CallBack();

        /// <param name="id">The process's index in its MultiProcess.</param>
        /// <param name="weightOrLimit">Its weight, or its percent limit for StepByStepPercentLimit.</param>
        public SingleProcess(int id, int weightOrLimit)
        {
            m_id = id;
            m_factor = weightOrLimit;
            m_callBack.PercentChange += (sender, e) =>
            {
                EventHandler<MultiProcess.InternalPercentCallBackEventArgs> handler = InternalCallBack;
                if (handler != null)
                {
                    handler(this, new MultiProcess.InternalPercentCallBackEventArgs(m_id, e.Percent));
                }
            };
        }

        /// <summary>
        /// Raised for each percent that the process's callback gets.
        /// </summary>
        internal event EventHandler<MultiProcess.InternalPercentCallBackEventArgs> InternalCallBack;

        public int Id
        {
            [DebuggerStepThrough]
            get { return m_id; }
        }

        /// <summary>
        /// The process's weight or percent limit.
        /// </summary>
        public int Factor
        {
            [DebuggerStepThrough]
            get { return m_factor; }
        }

        public CallBack CallBack
        {
            [DebuggerStepThrough]
            get { return m_callBack; }
        }
    }
}
