/*
 * Carries one text sent by a process to its handlers; the text is fixed when constructed and
 * stored unchecked, so it may be null.
 */
namespace Quest.Toad.Processing.Callbacks
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A text that a process sent.
    /// </summary>
    public class CallBackTextEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string m_text;

        public CallBackTextEventArgs(string text)
        {
            m_text = text;
        }

        public string Text
        {
            [DebuggerStepThrough]
            get { return m_text; }
        }
    }
}
