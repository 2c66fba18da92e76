namespace Quest.Toad.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using Quest.Toad.Db;
    using Quest.Toad.Notification;

    /// <summary>
    /// The framework's link to the program that hosts it. The host sets MainForm and
    /// CurrentConnection at start; documents read them.
    /// </summary>
    public static class Plugin
    {
        private static readonly List<object> ms_subscribers = new List<object>();
        private static string ms_applicationDataDirectory;

        /// <summary>
        /// The main window of the hosting program.
        /// </summary>
        public static IMainForm MainForm { get; set; }

        /// <summary>
        /// The connection that new documents get when none is given.
        /// </summary>
        public static IConnection CurrentConnection { get; set; }

        /// <summary>
        /// True only while a forms designer hosts the control.
        /// </summary>
        public static bool InDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>
        /// The running program's folder.
        /// </summary>
        public static string ApplicationDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The per-user data folder, created when missing. It is the user's application data
        /// folder of this program unless set.
        /// </summary>
        public static string ApplicationDataDirectory
        {
            get
            {
                string directory = ms_applicationDataDirectory ?? Application.UserAppDataPath;
                Directory.CreateDirectory(directory);
                return directory;
            }
            set { ms_applicationDataDirectory = value; }
        }

        /// <summary>
        /// Queues the call on the main window's message loop.
        /// </summary>
        public static IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return MainForm.GetForm().BeginInvoke(method, args);
        }

        public static void AddNotificationSubscriber(object subscriber)
        {
            lock (ms_subscribers)
            {
                ms_subscribers.Add(subscriber);
            }
        }

        public static void RemoveNotificationSubscriber(object subscriber)
        {
            lock (ms_subscribers)
            {
                ms_subscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// Raises one connection event on every subscribed sink, for example
        /// <c>RaiseConnectionEvent(sink =&gt; sink.ConnectionClosedHandler(this, args))</c>.
        /// </summary>
        public static void RaiseConnectionEvent(Action<IConnectionEventSink> raise)
        {
            object[] subscribers;
            lock (ms_subscribers)
            {
                // A handler may subscribe or unsubscribe while the event is raised.
                subscribers = ms_subscribers.ToArray();
            }
            foreach (object subscriber in subscribers)
            {
                IConnectionEventSink sink = subscriber as IConnectionEventSink;
                if (sink != null)
                {
                    raise(sink);
                }
            }
        }

        /// <summary>
        /// The innermost active control inside the container, or null when none is active.
        /// </summary>
        public static Control GetActiveControl(Control container)
        {
            Control active = null;
            ContainerControl containerControl = container as ContainerControl;
            while (containerControl != null && containerControl.ActiveControl != null)
            {
                active = containerControl.ActiveControl;
                containerControl = active as ContainerControl;
            }
            return active;
        }
    }
}
