/*
 * Keeps the last percent and a cancel flag that different threads may touch, and hands each
 * percent and text on to event subscribers. SendPercent stores the value before raising
 * PercentChange, so a handler that reads CurrentPercent already sees the new value. Cancelled is
 * true after Cancel or whenever CancelMethod returns true.
 */
namespace Quest.Toad.Processing.Callbacks
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// The plain callback: it keeps the last percent and raises an event for each percent and text.
    /// </summary>
    public class CallBack : ICallBack
    {
        /// <summary>
        /// Volatile so that a thread polling CurrentPercent sees the latest value written by the
        /// reporting thread.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile int m_currentPercent;

        /// <summary>
        /// Set only by Cancel and never cleared, so a callback stays cancelled once cancelled.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool m_cancelled;

        public event EventHandler<CallBackEventArgs> PercentChange;

        public event EventHandler<CallBackTextEventArgs> TextChange;

        /// <summary>
        /// When set, it is asked whether the process was cancelled.
        /// </summary>
        public Func<bool> CancelMethod { get; set; }

        public int CurrentPercent
        {
            [DebuggerStepThrough]
            get { return m_currentPercent; }
        }

        public bool Cancelled
        {
            get
            {
                // Read into a local once, so a concurrent set to null between the check and the
                // call cannot cause a null call.
                Func<bool> cancelMethod = CancelMethod;
                return m_cancelled || (cancelMethod != null && cancelMethod());
            }
        }

        public void Cancel()
        {
            m_cancelled = true;
        }

        public void SendPercent(int percent)
        {
            m_currentPercent = percent;
            EventHandler<CallBackEventArgs> handler = PercentChange;
            if (handler != null)
            {
                handler(this, new CallBackEventArgs(percent));
            }
        }

        public void SendText(string text)
        {
            RaiseText(TextChange, text);
        }

        /// <summary>
        /// Protected so that derived callbacks raise their own text events, such as a caption
        /// event, through the same null check.
        /// </summary>
        protected void RaiseText(EventHandler<CallBackTextEventArgs> handler, string text)
        {
            if (handler != null)
            {
                handler(this, new CallBackTextEventArgs(text));
            }
        }
    }
}
