namespace Quest.Toad.Gui
{
    using System.Windows.Forms;
    using Quest.Toad.Processing;

    /// <summary>
    /// Shows the progress of a document's task on the document's tab.
    /// </summary>
    public sealed class DocumentFormTaskController : TaskController
    {
        private readonly DocumentForm m_document;

        public DocumentFormTaskController(DocumentForm document)
        {
            m_document = document;
        }

        /// <summary>
        /// Shows the tab's progress at 0; each percent the callback gets becomes the tab's percent.
        /// It may be called from the task's worker thread.
        /// </summary>
        public override IProcessControlCallBack BeginTask(TaskConfig config)
        {
            ProcessControlCallBack callBack = new ProcessControlCallBack();
            callBack.PercentChange += (sender, e) => OnUiThread(() => m_document.TabProgressPercent = e.Percent);
            OnUiThread(() =>
            {
                m_document.TabProgressPercent = 0;
                m_document.TabProgressVisible = true;
            });
            return callBack;
        }

        public override void EndTask()
        {
            OnUiThread(() => m_document.TabProgressVisible = false);
        }

        private void OnUiThread(MethodInvoker action)
        {
            if (m_document.InvokeRequired)
            {
                m_document.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
