namespace Quest.Toad.Processing.Callbacks
{
    /// <summary>
    /// Receives the progress of a process and tells it whether it was cancelled.
    /// </summary>
    public interface ICallBack
    {
        void SendPercent(int percent);

        void SendText(string text);

        bool Cancelled { get; }
    }
}
