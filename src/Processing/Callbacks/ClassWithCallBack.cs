namespace Quest.Toad.Processing.Callbacks
{
    using System.Diagnostics;

    /// <summary>
    /// A process that reports its progress to a callback.
    /// </summary>
    public class ClassWithCallBack
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ICallBack m_callBack;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_currentPercent;

        /// <param name="callBack">The callback; a new <see cref="Callbacks.CallBack"/> when null.</param>
        public ClassWithCallBack(ICallBack callBack)
        {
            m_callBack = callBack ?? new CallBack();
        }

        public ICallBack CallBack
        {
            [DebuggerStepThrough]
            get { return m_callBack; }
        }

        /// <summary>
        /// The percent last sent.
        /// </summary>
        public int CurrentPercent
        {
            [DebuggerStepThrough]
            get { return m_currentPercent; }
        }

        /// <summary>
        /// Starts the process at 0 percent.
        /// </summary>
        public virtual void BeginProcess()
        {
            SendPercent(0);
        }

        /// <summary>
        /// Ends the process at 100 percent.
        /// </summary>
        public virtual void EndProcess()
        {
            SendPercent(100);
        }

        public void SendPercent(int percent)
        {
            m_currentPercent = percent;
            m_callBack.SendPercent(percent);
        }
    }
}
