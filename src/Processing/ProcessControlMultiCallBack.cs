/*
 * Forwards each caption to several process-control callbacks at once.
 */
namespace Quest.Toad.Processing
{
    public sealed class ProcessControlMultiCallBack : Quest.Toad.Processing.Callbacks.MultiCallBack<IProcessControlCallBack>, IProcessControlCallBack
    {
        public ProcessControlMultiCallBack(params IProcessControlCallBack[] callBacks)
            : base(callBacks)
        {
        }

        public void SendCaption(string caption)
        {
            // Calls the callbacks one after another in array order, each with the same caption.
            for (int i = 0; i < CallBacks.Length; i++)
            {
                IProcessControlCallBack cb = CallBacks[i];
                cb.SendCaption(caption);
            }
        }

    }
}
