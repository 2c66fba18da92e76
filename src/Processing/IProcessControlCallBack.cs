namespace Quest.Toad.Processing
{
    using Quest.Toad.Processing.Callbacks;

    /// <summary>
    /// A callback that also takes the caption of the step being processed.
    /// </summary>
    public interface IProcessControlCallBack : ICallBack
    {
        void SendCaption(string caption);
    }
}
