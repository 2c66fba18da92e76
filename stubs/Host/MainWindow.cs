// Plain stand-in for the main window of the program that hosts the framework: documents in tabs,
// the settings kept in memory, and the hooks that the framework calls. It is no real host.
namespace Host
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Quest.Toad.Db;
    using Quest.Toad.Gui;
    using Quest.Toad.Gui.StickerWindow;
    using Quest.Toad.Notification;
    using Quest.Toad.Plugin;
    using Quest.Toad.Processing;

    /// <summary>
    /// The main window of the hosting program.
    /// </summary>
    public sealed class MainWindow : Form, IMainForm
    {
        private readonly TabControl m_tabs;
        private readonly HostSettings m_settings = new HostSettings();
        private readonly Dictionary<string, object> m_moduleSettings = new Dictionary<string, object>();
        private CurrentDocumentChangedHandler m_currentDocumentChanged;
        private DocumentForm m_lastActive;
        private bool m_sqlLoaded;

        /// <summary>
        /// Creates the main window and sets the framework's hooks to it.
        /// </summary>
        public MainWindow(IConnection connection)
        {
            Text = "Host";
            Size = new Size(800, 600);
            KeyPreview = true;
            m_tabs = new TabControl();
            m_tabs.Dock = DockStyle.Fill;
            m_tabs.ShowToolTips = true;
            m_tabs.SelectedIndexChanged += (sender, e) => RaiseActiveDocumentChanged();
            Controls.Add(m_tabs);
            // Documents queue their layout on this window, so its handle exists from the start.
            CreateHandle();

            Plugin.MainForm = this;
            Plugin.CurrentConnection = connection;
            PluginImplementation.ModuleSettingsFetch = FetchModuleSettings;
            PluginImplementation.CurrentDocumentEventFetch = FetchCurrentDocumentEvent;
            PluginImplementation.InitSqlFetch = InitSql;
        }

        /// <summary>
        /// The program's own settings.
        /// </summary>
        public HostSettings Settings
        {
            get { return m_settings; }
        }

        public Form GetForm()
        {
            return this;
        }

        public DocumentForm ActiveDocument
        {
            get
            {
                DocumentTab tab = m_tabs.SelectedTab as DocumentTab;
                return tab == null ? null : tab.Document;
            }
            set
            {
                m_tabs.SelectedTab = FindTab(value);
                RaiseActiveDocumentChanged();
            }
        }

        public IEnumerable<DocumentForm> Documents
        {
            get
            {
                foreach (DocumentTab tab in m_tabs.TabPages)
                {
                    yield return tab.Document;
                }
            }
        }

        /// <summary>
        /// Adds the document in a new tab and activates it.
        /// </summary>
        public void AddDocument(DocumentForm document)
        {
            DocumentTab tab = new DocumentTab(document);
            IEditControl editControl = document;
            editControl.StatusChanged += (sender, e) => UpdateEditControlCaption(document);
            document.ConnectionChanged += (sender, e) => UpdateEditControlCaption(document);
            m_tabs.TabPages.Add(tab);
            UpdateEditControlCaption(document);
            ActiveDocument = document;
        }

        /// <summary>
        /// Sets the tab's text from the document's caption, with the task's percent while it shows.
        /// </summary>
        public void UpdateEditControlCaption(DocumentForm document)
        {
            DocumentTab tab = FindTab(document);
            if (tab == null)
            {
                return;
            }
            ITabProgress progress = document;
            IDocumentForm documentForm = document;
            tab.Text = documentForm.DocumentCaption() + (progress.TabProgressVisible ? string.Format(" [{0}%]", progress.TabProgressPercent) : "");
            tab.ToolTipText = documentForm.DocumentHint();
        }

        public void InvalidateTabStrip(DocumentForm document)
        {
            UpdateEditControlCaption(document);
        }

        public IProcessControl GenerateProcessControl()
        {
            return new ProcessControl();
        }

        public IStickerWindowController GenerateStickerWindowController(DocumentForm document)
        {
            return new StickerWindowController(document);
        }

        /// <summary>
        /// Makes the connection current and tells every document that it changed.
        /// </summary>
        public void ChangeConnection(IConnection connection)
        {
            Plugin.CurrentConnection = connection;
            ConnectionEventArgs args = new ConnectionEventArgs(connection);
            Plugin.RaiseConnectionEvent(sink => sink.ConnectionChangedHandler(this, args));
        }

        /// <summary>
        /// Tells every document that the connection closes and then that it closed.
        /// </summary>
        public void CloseConnection(IConnection connection)
        {
            if (Plugin.CurrentConnection == connection)
            {
                Plugin.CurrentConnection = null;
            }
            ConnectionClosingEventArgs closingArgs = new ConnectionClosingEventArgs(connection);
            Plugin.RaiseConnectionEvent(sink => sink.ConnectionClosingHandler(this, closingArgs));
            ConnectionEventArgs args = new ConnectionEventArgs(connection);
            Plugin.RaiseConnectionEvent(sink => sink.ConnectionClosedHandler(this, args));
        }

        /// <summary>
        /// Asks each document whether it may close; the window stays open when one says no.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (IDocumentForm document in Documents)
            {
                if (!document.CanClose)
                {
                    e.Cancel = true;
                    break;
                }
            }
            base.OnFormClosing(e);
        }

        private DocumentTab FindTab(DocumentForm document)
        {
            foreach (DocumentTab tab in m_tabs.TabPages)
            {
                if (tab.Document == document)
                {
                    return tab;
                }
            }
            return null;
        }

        private void RaiseActiveDocumentChanged()
        {
            DocumentForm active = ActiveDocument;
            if (active == m_lastActive)
            {
                return;
            }
            m_lastActive = active;
            CurrentDocumentChangedHandler handler = m_currentDocumentChanged;
            if (handler != null)
            {
                handler(this, new EditControlEventArgs(active, active));
            }
        }

        /// <summary>
        /// A settings Type gives its instance, made on first use; a settings id gives the instance
        /// of that id; null gives the program's own settings.
        /// </summary>
        private object FetchModuleSettings(object key)
        {
            if (key == null)
            {
                return m_settings;
            }
            Type type = key as Type;
            if (type == null)
            {
                object settings;
                m_moduleSettings.TryGetValue((string)key, out settings);
                return settings;
            }
            string id = (string)type.GetField("SettingId").GetValue(null);
            if (!m_moduleSettings.ContainsKey(id))
            {
                m_moduleSettings[id] = Activator.CreateInstance(type, true);
            }
            return m_moduleSettings[id];
        }

        private object FetchCurrentDocumentEvent(object parameter)
        {
            object[] args = (object[])parameter;
            CurrentDocumentChangedHandler handler = (CurrentDocumentChangedHandler)args[1];
            if ((bool)args[0])
            {
                m_currentDocumentChanged += handler;
            }
            else
            {
                m_currentDocumentChanged -= handler;
            }
            return null;
        }

        /// <summary>
        /// Loads the user's SQL dictionary once.
        /// </summary>
        private object InitSql(object parameter)
        {
            if (!m_sqlLoaded)
            {
                m_sqlLoaded = true;
                Sql.Init();
            }
            return null;
        }
    }
}
