namespace Quest.Toad.Processing
{
    using System;
    using Quest.Toad.Processing.Callbacks;

    /// <summary>
    /// The plain process control callback: a caption is raised as a text is.
    /// </summary>
    public class ProcessControlCallBack : CallBack, IProcessControlCallBack
    {
        public event EventHandler<CallBackTextEventArgs> CaptionChange;

        public void SendCaption(string caption)
        {
            RaiseText(CaptionChange, caption);
        }
    }
}
