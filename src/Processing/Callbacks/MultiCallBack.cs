/*
 * Fans each percent and text out to every held callback in array order, and reports cancellation
 * when any of them reports it.
 */
namespace Quest.Toad.Processing.Callbacks
{
    using System.Diagnostics;

    /// <summary>
    /// Hands each call on to every callback given; cancelled when any of them is.
    /// </summary>
    public class MultiCallBack<T> : ICallBack where T : ICallBack
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T[] m_callBacks;

        public MultiCallBack(T[] callBacks)
        {
            // The array is kept as given, not copied; an empty array makes the sends do nothing
            // and Cancelled false.
            m_callBacks = callBacks;
        }

        public T[] CallBacks
        {
            [DebuggerStepThrough]
            get { return m_callBacks; }
        }

        public void SendPercent(int percent)
        {
            foreach (T callBack in m_callBacks)
            {
                callBack.SendPercent(percent);
            }
        }

        public void SendText(string text)
        {
            foreach (T callBack in m_callBacks)
            {
                callBack.SendText(text);
            }
        }

        public bool Cancelled
        {
            get
            {
                // Stops at the first cancelled callback, so later ones are not asked, and their
                // CancelMethod hooks do not run.
                foreach (T callBack in m_callBacks)
                {
                    if (callBack.Cancelled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
