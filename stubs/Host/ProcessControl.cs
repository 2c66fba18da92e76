// Part of the plain stand-in for the program that hosts the framework: its process control, a
// progress bar with a caption, a text and a Cancel button, running the action on a worker thread.
namespace Host
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using Quest.Toad.Processing;

    /// <summary>
    /// Runs an action and shows its progress.
    /// </summary>
    public sealed class ProcessControl : UserControl, IProcessControl
    {
        private readonly Label m_caption = new Label();
        private readonly Label m_text = new Label();
        private readonly ProgressBar m_progress = new ProgressBar();
        private readonly Button m_cancel = new Button();
        private readonly ProcessControlCallBack m_callBack = new ProcessControlCallBack();
        private Action<ProcessControlCallBack> m_action;

        public ProcessControl()
        {
            Size = new System.Drawing.Size(300, 110);
            m_caption.SetBounds(8, 8, 284, 18);
            m_text.SetBounds(8, 28, 284, 18);
            m_progress.SetBounds(8, 50, 284, 20);
            m_cancel.SetBounds(217, 78, 75, 24);
            m_cancel.Text = "Cancel";
            m_cancel.Click += (sender, e) => m_callBack.Cancel();
            Controls.AddRange(new Control[] { m_caption, m_text, m_progress, m_cancel });

            m_callBack.PercentChange += (sender, e) => OnUiThread(() => m_progress.Value = Math.Max(0, Math.Min(100, e.Percent)));
            m_callBack.CaptionChange += (sender, e) => OnUiThread(() => m_caption.Text = e.Text);
            m_callBack.TextChange += (sender, e) => OnUiThread(() => m_text.Text = e.Text);
        }

        public DialogResult DialogResult { get; private set; }

        /// <summary>
        /// The caption, text and percent that the control shows.
        /// </summary>
        public string CaptionText
        {
            get { return m_caption.Text; }
        }

        public string ProgressText
        {
            get { return m_text.Text; }
        }

        public int Percent
        {
            get { return m_progress.Value; }
        }

        /// <summary>
        /// The Cancel button, shown when the config lets the user cancel.
        /// </summary>
        public Button CancelButton
        {
            get { return m_cancel; }
        }

        public void Initialize(ProcessControlViews view, ProcessControlConfig config)
        {
            m_cancel.Visible = config.RealCanCancel;
        }

        public void InitializeParams(object parameter, Action<ProcessControlCallBack> action)
        {
            m_action = action;
        }

        /// <summary>
        /// Runs the action on a worker thread; then sets DialogResult and closes the window.
        /// </summary>
        public void Run()
        {
            Thread worker = new Thread(() =>
            {
                try
                {
                    m_action(m_callBack);
                }
                finally
                {
                    OnUiThread(() =>
                    {
                        DialogResult = m_callBack.Cancelled ? DialogResult.Cancel : DialogResult.OK;
                        FindForm().Close();
                    });
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Once its window is closed the control is gone, and what the worker still sends is
        /// dropped.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            try
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    if (!IsDisposed)
                    {
                        action();
                    }
                }));
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
