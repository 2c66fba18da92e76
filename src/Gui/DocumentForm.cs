/*
 * Provides a base user control for document tabs hosted in the main form. It keeps edit-capability
 * flags, a file name or alternate context, a modified state and a connection, and raises
 * StatusChanged only when one of these actually changes, so the host can refresh its commands and
 * captions. All events are stored in the control's Events list under static key objects that the
 * static constructor creates. Outside design mode, construction picks a connection, creates the
 * task and sticker-window controllers, and subscribes to notifications and current-document
 * changes; Dispose removes those subscriptions again. RunTask shows a progress control in a
 * sticker window and wraps the work in TaskController.BeginTask and EndTask.
 */
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Data;
using System.Runtime.InteropServices;
using System.Resources;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using Quest.Toad;
using Quest.Toad.Db;
using Quest.Toad.Plugin;
using Quest.Toad.Notification;
using Quest.Toad.Animation;
using Quest.Toad.ActionManagement;
using Quest.Toad.Processing;
using Quest.Toad.Settings;
using Quest.Toad.Gui;
using Quest.Toad.Gui.Confirmations;
using Quest.Toad.Gui.StickerWindow;
using Quest.Toad.Processing.Callbacks;
using Quest.Toad.Controls;
namespace Quest.Toad.Gui
{
	/// <summary>
	/// Subclasses override the virtual Do* methods and set the Can* flags. The base versions of the
	/// Do* methods do nothing, so a command the subclass does not support is simply ignored.
	/// </summary>
	public class DocumentForm : UserControl, ITabProgress, IDocumentForm, IConnectionControl, IEditControl, IEditControlOpen, Quest.Toad.Notification.IConnectionEventSink, Quest.Toad.Help.IHelpContext
	{
		/// <summary>
		/// This is null in design mode, because the constructor creates the controller only outside
		/// design mode.
		/// </summary>
		public TaskController TaskController
		{
			[DebuggerStepThrough]
			get
			{
				return m_taskController;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool m_tabProgressVisible;

		/// <summary>
		/// The setter always repaints the tab strip, even when the value does not change.
		/// </summary>
		public bool TabProgressVisible
		{
			[DebuggerStepThrough]
			get
			{
				return m_tabProgressVisible;
			}
			set
			{
				m_tabProgressVisible = value;
				InvalidateTab();
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_tabProgressPercent;
		/// <summary>
		/// The value is not range-checked. The tab is repainted only while TabProgressVisible is
		/// set, so changes made while it is hidden show up the next time it becomes visible.
		/// </summary>
		public int TabProgressPercent
		{
			[DebuggerStepThrough]
			get
			{
				return m_tabProgressPercent;
			}
			set
			{
				m_tabProgressPercent = value;
				if (TabProgressVisible)
				{
					InvalidateTab();
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TaskController m_taskController;
		private void InvalidateTab()
		{
			Plugin.Plugin.MainForm.InvalidateTabStrip(this);
		}
		/// <summary>
		/// Outside design mode, the base layout is posted through Plugin.BeginInvoke to
		/// ActualLayout, so it runs later rather than inside this call. The null sender is ignored
		/// there.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			if (Plugin.Plugin.InDesignMode)
			{
				base.OnLayout(e);
			}
			else
			{
				Plugin.Plugin.BeginInvoke(new LayoutEventHandler(ActualLayout), new object[] { null, e });
			}
		}
		private void ActualLayout(object sender, LayoutEventArgs args)
		{
			base.OnLayout(args);
		}
		/// <summary>
		/// Deferred in the same way as layout, but the deferred call passes EventArgs.Empty instead
		/// of the original arguments.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (Plugin.Plugin.InDesignMode)
			{
				base.OnSizeChanged(e);
			}
			else
			{
				Plugin.Plugin.BeginInvoke(new MethodInvoker(ActualChangeSize), new object[0]);
			}
		}
		private void ActualChangeSize()
		{
			base.OnSizeChanged(EventArgs.Empty);
		}
		/// <summary>
		/// When the control has a parent, closing is handed to the parent's public parameterless
		/// Close method, found by reflection. CanClose and the Closed event are then left to that
		/// path. Without a parent, it asks CanClose, which may show the save prompt, raises Closed
		/// with EventArgs.Empty and then disposes. A disposed control without a parent does
		/// nothing.
		/// </summary>
		public void Close()
		{
			if (Parent != null)
			{
				Parent.GetType().GetMethod("Close", new Type[0]).Invoke(Parent, new object[0]);
			}
			else if (!IsDisposed)
			{
				if (!CanClose)
				{
					return;
				}
				EventHandler eventHandler = (EventHandler)Events[closedEvent];
				if (eventHandler != null)
				{
					eventHandler(this, EventArgs.Empty);
				}
				base.Dispose();
			}
		}
		/// <summary>
		/// This and the other event keys are assigned once, in the static constructor, so every
		/// instance uses the same keys in its Events list.
		/// </summary>
		private static readonly object closedEvent;
		public event EventHandler Closed
		{
			add
			{
				Events.AddHandler(closedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(closedEvent, value);
			}
		}
		/// <summary>
		/// Raises Closed without asking CanClose and without disposing, and passes null as the
		/// event arguments, unlike Close.
		/// </summary>
		public void RaiseClosed()
		{
			EventHandler eventHandler = (EventHandler)Events[closedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, null);
			}
		}
		private static readonly object activatedEvent;
		public event EventHandler Activated
		{
			add
			{
				Events.AddHandler(activatedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(activatedEvent, value);
			}
		}
		private bool keyPreview;
		/// <summary>
		/// When this is on and this form is the active document, the main form's KeyDown and KeyUp
		/// are forwarded to this control's OnKeyDown and OnKeyUp. Key handlers here then see keys
		/// pressed anywhere in the main form.
		/// </summary>
		public bool KeyPreview
		{
			get
			{
				return keyPreview;
			}
			set
			{
				if (keyPreview != value)
				{
					keyPreview = value;
					if (!Plugin.Plugin.InDesignMode)
					{
						// This re-runs activation handling against the current active document. If
						// this form is active, the main-form key hooks follow KeyPreview.
						CurrentDocumentChangedEvent(null, new EditControlEventArgs(Plugin.Plugin.MainForm.ActiveDocument, null));
					}
				}
			}
		}
		/// <summary>
		/// Re-raises the main form's key event as this control's own, with the same event
		/// arguments.
		/// </summary>
		private void MainForm_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}
		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}
		/// <summary>
		/// Runs on current-document changes through the subscription made in Setup, and directly
		/// from KeyPreview. Activated is raised only when this control becomes the current
		/// document. Any other document becoming current removes this control's key hooks.
		/// </summary>
		private void CurrentDocumentChangedEvent(object sender, EditControlEventArgs args)
		{
			Form form = Plugin.Plugin.MainForm.GetForm();
			if (ReferenceEquals(args.Control, this))
			{
				// The hooks are removed first, so that KeyPreview off unhooks the active form and
				// activating it again hooks it only once.
				form.KeyDown -= new KeyEventHandler(MainForm_KeyDown);
				form.KeyUp -= new KeyEventHandler(MainForm_KeyUp);
				if (keyPreview)
				{
					form.KeyDown += new KeyEventHandler(MainForm_KeyDown);
					form.KeyUp += new KeyEventHandler(MainForm_KeyUp);
				}
				EventHandler eventHandler = (EventHandler)Events[activatedEvent];
				if (eventHandler != null)
				{
					eventHandler(this, EventArgs.Empty);
				}
			}
			else
			{
				form.KeyDown -= new KeyEventHandler(MainForm_KeyDown);
				form.KeyUp -= new KeyEventHandler(MainForm_KeyUp);
			}
		}
		/// <summary>
		/// This and the other Can* setters raise StatusChanged only on an actual change, so setting
		/// the same value again causes no refresh.
		/// </summary>
		private bool canCut;
		[Category("Edit hooks"), Description("Indicate whether cut to clipboard is currently available from this form.")]
		public virtual bool CanCut
		{
			get
			{
				return canCut;
			}
			set
			{
				if (canCut != value)
				{
					canCut = value;
					DoStatusChanged();
				}
			}
		}
		private bool canCopy;
		[Description("Indicate wether copy to clipboard is currently available from this form."), Category("Edit hooks")]
		public virtual bool CanCopy
		{
			get
			{
				return canCopy;
			}
			set
			{
				if (canCopy != value)
				{
					canCopy = value;
					DoStatusChanged();
				}
			}
		}
		private bool canPaste;
		[Description("Indicate wether paste from clipboard is currently available from this form."), Category("Edit hooks")]
		public virtual bool CanPaste
		{
			get
			{
				return canPaste;
			}
			set
			{
				if (canPaste != value)
				{
					canPaste = value;
					DoStatusChanged();
				}
			}
		}
		private bool canDelete;
		[Category("Edit hooks"), Description("Indicate whether paste from clipboard is currently available from this form.")]
		public virtual bool CanDelete
		{
			get
			{
				return canDelete;
			}
			set
			{
				if (canDelete != value)
				{
					canDelete = value;
					DoStatusChanged();
				}
			}
		}
		private bool canSaveFile;
		[Category("Edit hooks"), Description("Indicate whether save file is available from this form.")]
		public virtual bool CanSaveFile
		{
			get
			{
				return canSaveFile;
			}
			set
			{
				if (canSaveFile != value)
				{
					canSaveFile = value;
					DoStatusChanged();
				}
			}
		}
		private bool canSaveFileAs;
		[Description("Indicate wether save file as is available from this form."), Category("Edit hooks")]
		public virtual bool CanSaveFileAs
		{
			get
			{
				return canSaveFileAs;
			}
			set
			{
				if (canSaveFileAs != value)
				{
					canSaveFileAs = value;
					DoStatusChanged();
				}
			}
		}
		/// <summary>
		/// A null or empty FileName falls back to DocumentAlias, then to a localized "Untitled{0}"
		/// with this instance's number. Otherwise only the last path segment is shown, so
		/// "C:\sql\a.sql" gives "a.sql".
		/// </summary>
		public virtual string ShortDisplayFileName
		{
			get
			{
				if (FileName == null || FileName.Length == 0)
				{
					if (DocumentAlias.Length > 0)
					{
						return DocumentAlias;
					}
					return PluginImplementation.GetString(typeof(DocumentForm), "Untitled{0}", DocumentNumber);
				}
				else
				{
					return Path.GetFileName(FileName);
				}
			}
		}
		/// <summary>
		/// A value of -1 means no number has been taken from the shared counter yet.
		/// </summary>
		private int documentNumber = -1;
		/// <summary>
		/// Assigned on first read from a static counter kept per concrete type name. The first two
		/// untitled forms of one subclass get 1 and 2, while another subclass starts again at 1.
		/// The counter only goes up, so numbers of closed forms are not handed out again.
		/// </summary>
		private int DocumentNumber
		{
			get
			{
				if (documentNumber == -1)
				{
					string fullName = GetType().ToString();
					if (!documentNumberTable.ContainsKey(fullName))
					{
						documentNumberTable.Add(fullName, 0);
					}
					int number = (int)documentNumberTable[fullName];
					documentNumberTable[fullName] = ++number;
					documentNumber = number;
				}
				return documentNumber;
			}
		}
		/// <summary>
		/// Reading this may prompt. An unmodified form returns true at once. For a modified form,
		/// Yes saves through PluginImplementation.SaveFile, and a failed save counts as Cancel; No
		/// closes without saving. Both closing answers clear IsModified, so a second read after No
		/// does not prompt again, while Cancel leaves it set.
		/// </summary>
		public virtual bool CanClose
		{
			get
			{
				bool canClose = !IsModified;
				if (!canClose)
				{
					string text = PluginImplementation.GetString(typeof(DocumentForm), "Save changes to {0}?", ShortDisplayFileName);
					DialogResult dialogResult = ConfirmationForm.Show(ConfirmationButtons.OnlyYesNoCancel, SystemIcons.Question, PluginImplementation.GetString(typeof(DocumentForm), "Modified File"), text);
					if (DialogResult.Yes == dialogResult && !PluginImplementation.SaveFile(this))
					{
						dialogResult = DialogResult.Cancel;
					}
					canClose = (dialogResult != DialogResult.Cancel);
					IsModified = !canClose;
				}
				return canClose;
			}
		}
		private bool canUndo;
		[Category("Edit hooks"), Description("Indicate wether undo is available from this form.")]
		public virtual bool CanUndo
		{
			get
			{
				return canUndo;
			}
			set
			{
				if (canUndo != value)
				{
					canUndo = value;
					DoStatusChanged();
				}
			}
		}
		private bool canRedo;
		[Category("Edit hooks"), Description("Indicate wether redo is available from this form.")]
		public virtual bool CanRedo
		{
			get
			{
				return canRedo;
			}
			set
			{
				if (canRedo != value)
				{
					canRedo = value;
					DoStatusChanged();
				}
			}
		}
		private bool canFind;
		[Category("Edit hooks"), Description("Indicate wether find is supported from this form.")]
		public virtual bool CanFind
		{
			get
			{
				return canFind;
			}
			set
			{
				if (canFind != value)
				{
					canFind = value;
					DoStatusChanged();
				}
			}
		}
		private bool canRefresh;
		[Description("Indicate wether refresh is supported from this form."), Category("Edit hooks")]
		public virtual bool CanRefresh
		{
			get
			{
				return canRefresh;
			}
			set
			{
				if (canRefresh != value)
				{
					canRefresh = value;
					DoStatusChanged();
				}
			}
		}
		private bool canSelectAll;
		[Category("Edit hooks"), Description("Indicate wether select all is supported from this form.")]
		public virtual bool CanSelectAll
		{
			get
			{
				return canSelectAll;
			}
			set
			{
				if (canSelectAll != value)
				{
					canSelectAll = value;
					DoStatusChanged();
				}
			}
		}
		/// <summary>
		/// Starts as true, unlike the other capability flags, which start as false.
		/// </summary>
		private bool canPrint = true;
		[Category("Edit hooks"), Description("Indicate whether print is supported from this form.")]
		public virtual bool CanPrint
		{
			get
			{
				return canPrint;
			}
			set
			{
				if (canPrint != value)
				{
					canPrint = value;
					DoStatusChanged();
				}
			}
		}
		/// <summary>
		/// Always false in the base; a subclass must override this and DoRename to support
		/// renaming.
		/// </summary>
		public virtual bool CanRename
		{
			get
			{
				return false;
			}
		}
		private bool isModified;
		[Category("Edit hooks"), Description("Indicate whether the form contains modified data.")]
		public virtual bool IsModified
		{
			get
			{
				return isModified;
			}
			set
			{
				if (isModified != value)
				{
					isModified = value;
					DoStatusChanged();
				}
			}
		}
		private string fileName;
		[Category("Edit hooks"), Description("File name of currently loaded file.")]
		public virtual string FileName
		{
			get
			{
				return fileName;
			}
			// FileName and DocumentContext exclude each other. A non-null file name clears the
			// context field directly, bypassing its setter, so only one StatusChanged is raised.
			set
			{
				if (fileName != value)
				{
					fileName = value;
					if (fileName != null)
					{
						documentContext = null;
					}
					DoStatusChanged();
				}
			}
		}
		/// <summary>
		/// Returns DateTime.MinValue when no file exists at the stored name, including when the
		/// name is null.
		/// </summary>
		[Description("Last write time of currently loaded file."), Category("Edit hooks"), ReadOnly(true)]
		public virtual DateTime LastWriteTime
		{
			get
			{
				if (File.Exists(fileName))
				{
					return File.GetLastWriteTime(fileName);
				}
				return DateTime.MinValue;
			}
		}
		private string documentContext;
		[Description("Alternate context of the document"), Category("Edit hooks")]
		public virtual string DocumentContext
		{
			get
			{
				return documentContext;
			}
			// The mirror of the FileName setter: a non-null context clears the file name field
			// directly, and one StatusChanged follows.
			set
			{
				if (documentContext != value)
				{
					documentContext = value;
					if (documentContext != null)
					{
						fileName = null;
					}
					DoStatusChanged();
				}
			}
		}
		/// <summary>
		/// Unlike the capability flags, changing the filter raises no StatusChanged.
		/// </summary>
		private string filterForSave;
		[Category("Edit hooks"), Description("Filter to use in save dialog when saving this form.")]
		public virtual string FilterForSave
		{
			get
			{
				return filterForSave;
			}
			set
			{
				if (filterForSave != value)
				{
					filterForSave = value;
				}
			}
		}
		public virtual bool Passthrough
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// This and the Do* methods below are empty hooks for subclasses.
		/// </summary>
		public virtual void UpdateStatus()
		{
		}
		public virtual void DoCut()
		{
		}
		public virtual void DoCopy()
		{
		}
		public virtual void DoPaste()
		{
		}
		public virtual void DoDelete()
		{
		}
		public virtual void DoRename()
		{
		}
		public virtual void DoFileOpen(string file)
		{
		}
		public virtual void DoFileSave(string file)
		{
		}
		public virtual void DoFileSaveAs(string file)
		{
		}
		public virtual void DoUndo()
		{
		}
		public virtual void DoRedo()
		{
		}
		public virtual void DoFind()
		{
		}
		public virtual void DoFindNext()
		{
		}
		public virtual void DoRefresh()
		{
		}
		public virtual void DoSelectAll()
		{
		}
		public virtual void DoPrint(bool prompt)
		{
		}
		public virtual void DoPrintPreview()
		{
		}
		/// <summary>
		/// Update first paints any invalid areas, so the image made by Gdi.ControlToImage shows the
		/// current content. That image is then wrapped as a print document by PrintServices.
		/// </summary>
		public virtual PrintDocument GetPrintDocument()
		{
			Update();
			Image image = Gdi.ControlToImage(this);
			return PrintServices.GetPrintDocument(image, true);
		}
		public virtual void DoPageSetup()
		{
			PrintServices.InvokePageSetupDialog();
		}
		public event EventHandler StatusChanged
		{
			add
			{
				Events.AddHandler(statusChangedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(statusChangedEvent, value);
			}
		}
		/// <summary>
		/// Public so that subclasses and callers can signal a change that no flag setter covers.
		/// Handlers get null as the event arguments.
		/// </summary>
		public void DoStatusChanged()
		{
			EventHandler eventHandler = (EventHandler)Events[statusChangedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, null);
			}
		}
		/// <summary>
		/// Returns null unless the type is a strict subclass, since IsSubclassOf rejects
		/// DocumentForm itself. Activator needs a public parameterless constructor, which first
		/// picks the current connection. The given connection is then applied through the
		/// Connection setter, with its events, before the form is added to the main form.
		/// </summary>
		public static DocumentForm CreateDocument(Type type, IConnection connection)
		{
			if (type != null && type.IsSubclassOf(typeof(DocumentForm)))
			{
				DocumentForm documentForm = (DocumentForm)Activator.CreateInstance(type);
				documentForm.Connection = connection;
				Plugin.Plugin.MainForm.AddDocument(documentForm);
				return documentForm;
			}
			return null;
		}
		/// <summary>
		/// Uses the entry's action type with the current connection, and skips the single-instance
		/// check of the overload below.
		/// </summary>
		public static DocumentForm CreateDocument(ActionEntry entry)
		{
			return CreateDocument(entry.Invoker.ActionType, Plugin.Plugin.CurrentConnection);
		}
		/// <summary>
		/// When the entry disallows multiple documents, the first open document whose Guid equals
		/// the entry's Guid is activated and returned instead of creating another one.
		/// </summary>
		public static DocumentForm CreateDocument(ActionEntry entry, IConnection connection)
		{
			if (!entry.AllowMultipleDocs)
			{
				foreach (DocumentForm documentForm in Plugin.Plugin.MainForm.Documents)
				{
					if (documentForm.Guid == entry.Guid)
					{
						Plugin.Plugin.MainForm.ActiveDocument = documentForm;
						return documentForm;
					}
				}
			}
			return CreateDocument(entry.Invoker.ActionType, connection);
		}
		public DocumentForm()
			: this(null)
		{
		}
		private string caption = "Please set Caption property";
		private string documentAlias = "";
		private Guid guid = Guid.Empty;
		/// <summary>
		/// In design mode only InitializeComponent runs, so the connection, TaskController and
		/// StickerWindow stay null. A null conn falls back to the current connection at
		/// construction time.
		/// </summary>
		public DocumentForm(IConnection conn)
		{
			InitializeComponent();
			if (!Plugin.Plugin.InDesignMode)
			{
				connection = (conn ?? Plugin.Plugin.CurrentConnection);
				m_taskController = new DocumentFormTaskController(this);
				m_stickerController = Plugin.Plugin.MainForm.GenerateStickerWindowController(this);
				Setup();
			}
		}
		public event ConnectionChangingEventHandler ConnectionChanging
		{
			add
			{
				Events.AddHandler(connectionChangingEvent, value);
			}
			remove
			{
				Events.RemoveHandler(connectionChangingEvent, value);
			}
		}
		public event ConnectionChangedEventHandler ConnectionChanged
		{
			add
			{
				Events.AddHandler(connectionChangedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(connectionChangedEvent, value);
			}
		}
		public event EventHandler ConnectionModified
		{
			add
			{
				Events.AddHandler(connectionModifiedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(connectionModifiedEvent, value);
			}
		}
		/// <summary>
		/// Handlers get null as the event arguments. The connection field itself is left unchanged.
		/// </summary>
		public void RaiseConnectionModified()
		{
			EventHandler eventHandler = (EventHandler)Events[connectionModifiedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, null);
			}
		}
		/// <summary>
		/// The base always answers true; subclasses can override it.
		/// </summary>
		public virtual bool CurrentConnectionDocument
		{
			get
			{
				return true;
			}
		}
		private bool supportsFiles;
		public bool SupportsFiles
		{
			get
			{
				return supportsFiles;
			}
			set
			{
				supportsFiles = value;
			}
		}
		private Guid id;
		/// <summary>
		/// Created lazily, so each instance gets a new id on first read and keeps it from then on.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid Id
		{
			get
			{
				if (id == Guid.Empty)
				{
					id = Guid.NewGuid();
				}
				return id;
			}
		}
		public Guid Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}
		[Localizable(true), Description("Base name of the caption of the module.")]
		public virtual string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IConnection Connection
		{
			get
			{
				return connection;
			}
			// A ConnectionChanging handler can veto the change, and the old connection is then
			// kept. Before a replacement, the old connection's ConnectOptions are saved as
			// LastConnectMediator. This also happens when the new value is null, as
			// ConnectionClosedHandler sets it.
			set
			{
				if (connection != value)
				{
					if (!RaiseConnectionChanging(value))
					{
						return;
					}
					if (connection != null)
					{
						lastConnectMediator = connection.ConnectOptions;
					}
					connection = value;
					RaiseConnectionChanged(connection);
				}
			}
		}
		private IConnectMediator lastConnectMediator;
		public IConnectMediator LastConnectMediator
		{
			get
			{
				return lastConnectMediator;
			}
		}
		/// <summary>
		/// Returns true when no handler is attached. Several handlers share one arguments object,
		/// so CanChange as it stands after the last handler decides.
		/// </summary>
		protected bool RaiseConnectionChanging(IConnection newConnection)
		{
			ConnectionChangingEventHandler connectionChangingEventHandler = (ConnectionChangingEventHandler)Events[connectionChangingEvent];
			if (connectionChangingEventHandler != null)
			{
				ConnectionChangingEventArgs connectionChangingEventArgs = new ConnectionChangingEventArgs(newConnection);
				connectionChangingEventHandler(this, connectionChangingEventArgs);
				if (!connectionChangingEventArgs.CanChange)
				{
					return false;
				}
			}
			return true;
		}
		protected void RaiseConnectionChanged(IConnection connection)
		{
			ConnectionChangedEventHandler connectionChangedEventHandler = (ConnectionChangedEventHandler)Events[connectionChangedEvent];
			if (connectionChangedEventHandler != null)
			{
				connectionChangedEventHandler(this, new ConnectionEventArgs(connection));
			}
		}
		private DocumentGroup.DocumentGroupEnum documentGroup;
		[Description("Group this document belongs to.")]
		public DocumentGroup.DocumentGroupEnum DocumentGroup
		{
			get
			{
				return documentGroup;
			}
			set
			{
				documentGroup = value;
			}
		}
		private bool hideWizardBar;
		[Description("Hide the document's wizard tool bar. (Only meaningful when document grouping is enabled.)")]
		public bool HideWizardBar
		{
			get
			{
				return hideWizardBar;
			}
			set
			{
				hideWizardBar = value;
			}
		}
		/// <summary>
		/// False when there is no connection; otherwise it reports the connection's capability.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public virtual bool Heterogeneous
		{
			get
			{
				IConnection connection = Connection;
				return connection != null && connection.Capabilities.Heterogeneous;
			}
		}
		/// <summary>
		/// The base accepts any connection. ConnectionChangedHandler uses this to decide whether to
		/// adopt a newly announced connection.
		/// </summary>
		public virtual bool CanHandle(IConnection connection)
		{
			return true;
		}
		public virtual bool CanHandleUI(IConnection connection)
		{
			return CanHandle(connection);
		}
		public virtual string ModuleCaption()
		{
			return Caption;
		}
		public virtual string DocumentTitle()
		{
			return buildCaption(false);
		}
		/// <summary>
		/// Builds the title, then "Connection:" and "Category:" lines when a connection and a
		/// category exist, then a "Preview:" line when DocumentPreview returns text. Each extra
		/// part starts on a new line.
		/// </summary>
		public virtual string DocumentHint()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(DocumentTitle());
			if (Connection != null)
			{
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append(PluginImplementation.GetString(typeof(DocumentForm), "Connection: {0}", Connection.Name));
				if (Connection.ConnectOptions.Category != null)
				{
					stringBuilder.Append(Environment.NewLine);
					stringBuilder.Append(PluginImplementation.GetString(typeof(DocumentForm), "Category: {0}", Connection.ConnectOptions.Category.Name));
				}
			}
			string preview = DocumentPreview();
			if (!string.IsNullOrEmpty(preview))
			{
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append("Preview: ");
				stringBuilder.Append(preview);
			}
			return stringBuilder.ToString();
		}
		public string DocumentAlias
		{
			get
			{
				return documentAlias;
			}
			set
			{
				documentAlias = value;
			}
		}
		public virtual string DocumentCaption()
		{
			return buildCaption(true);
		}
		/// <summary>
		/// A set DocumentContext wins over the file name. A form that does not support files and
		/// has no file name shows only the module caption, without the "*" marker. Example: for a
		/// modified "C:\q\a.sql" with connection info on and a connection named "prod", the module
		/// caption "Editor" gives "prod Editor a.sql*" in short form and "prod Editor C:\q\a.sql*"
		/// in long form.
		/// </summary>
		private string buildCaption(bool shortForm)
		{
			string fileName = "";
			string modifier = "";
			if (IsModified)
			{
				modifier = "*";
			}
			string moduleCaption = ModuleCaption();
			bool showConnectionInfo = (bool)ModuleSettings.GetSetting(null, "ShowConnectionInfoOnDocumentTabs");
			if (showConnectionInfo && Connection != null)
			{
				// When the connection's Name equals its long description, the short description is
				// shown in its place.
				if (Connection.ConnectOptions.Name == Connection.ConnectOptions.DescriptionLong)
				{
					moduleCaption = Connection.ConnectOptions.DescriptionShort + " " + moduleCaption;
				}
				else
				{
					moduleCaption = Connection.ConnectOptions.Name + " " + moduleCaption;
				}
			}
			if (!string.IsNullOrEmpty(DocumentContext))
			{
				return ConcatCaption(moduleCaption, DocumentContext, modifier);
			}
			if (!SupportsFiles && FileName == null)
			{
				return moduleCaption;
			}
			// The short name is used only when files are supported. A form that does not support
			// files but has a FileName shows the full value in both forms.
			try
			{
				if (shortForm && SupportsFiles)
				{
					fileName = Path.GetFileName(FileName);
				}
				else
				{
					fileName = FileName;
				}
			}
			catch (ArgumentException)
			{
				// Path.GetFileName can throw ArgumentException for characters not valid in a path,
				// and then the raw value is used.
				fileName = FileName;
			}
			if (string.IsNullOrEmpty(fileName))
			{
				if (DocumentAlias.Length > 0)
				{
					fileName = DocumentAlias;
				}
				else
				{
					fileName = PluginImplementation.GetString(typeof(DocumentForm), "Untitled{0}", DocumentNumber);
				}
			}
			return ConcatCaption(moduleCaption, fileName, modifier);
		}
		/// <summary>
		/// With an empty module caption, the leading space is dropped: ("", "a.sql", "*") gives
		/// "a.sql*", and ("Editor", "a.sql", "") gives "Editor a.sql".
		/// </summary>
		private static string ConcatCaption(string moduleCaption, string fileName, string modifier)
		{
			return string.Format(string.IsNullOrEmpty(moduleCaption) ? "{1}{2}" : "{0} {1}{2}", moduleCaption, fileName, modifier);
		}
		public virtual string DocumentPreview()
		{
			return "";
		}
		/// <summary>
		/// The help provider starts with an empty help file and topic for this control. These are
		/// the values HelpContext and HelpFile return when nothing more specific is found.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentForm));
			helpTopicProvider = new Quest.Toad.Controls.HelpTopicProvider(components);
			globalImageListManager = new Quest.Toad.Controls.GlobalImageListManager(components);
			SuspendLayout();
			helpTopicProvider.SetHelpFile(this, "");
			helpTopicProvider.SetHelpTopic(this, "");
			Name = "DocumentForm";
			resources.ApplyResources(this, "$this");
			ResumeLayout(false);
		}
		/// <summary>
		/// Registers this form as a notification subscriber and hooks the current-document change.
		/// The same handler is passed with false in Dispose, so the two calls must stay paired.
		/// </summary>
		private void Setup()
		{
			BackColor = SystemColors.Control;
			Plugin.Plugin.AddNotificationSubscriber(this);
			PluginImplementation.CurrentDocumentEventFetch(new object[] { true, new CurrentDocumentChangedHandler(CurrentDocumentChangedEvent) });
		}
		/// <summary>
		/// The key hooks are removed only while the main form still exists. The current-document
		/// and notification subscriptions are undone in every case before base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (Plugin.Plugin.MainForm != null)
				{
					Form form = Plugin.Plugin.MainForm.GetForm();
					form.KeyDown -= new KeyEventHandler(MainForm_KeyDown);
					form.KeyUp -= new KeyEventHandler(MainForm_KeyUp);
				}
				PluginImplementation.CurrentDocumentEventFetch(new object[] { false, new CurrentDocumentChangedHandler(CurrentDocumentChangedEvent) });
				Plugin.Plugin.RemoveNotificationSubscriber(this);
			}
			base.Dispose(disposing);
		}
		public virtual void ConnectionCreatedHandler(object sender, ConnectionEventArgs e)
		{
		}
		public void ReleaseConnectionLocksHandler(object sender, ConnectionEventArgs args)
		{
		}
		/// <summary>
		/// Adopts an announced connection only while this form has none and CanHandle accepts it,
		/// then refreshes the tab caption. A form already bound to a connection keeps it.
		/// </summary>
		public virtual void ConnectionChangedHandler(object sender, ConnectionEventArgs e)
		{
			if (connection == null && CanHandle(e.Connection))
			{
				Connection = e.Connection;
				Plugin.Plugin.MainForm.UpdateEditControlCaption(this);
			}
		}
		public virtual void ConnectionClosingHandler(object sender, ConnectionClosingEventArgs e)
		{
		}
		/// <summary>
		/// Clears the connection only when the closed connection is the same object as this form's,
		/// but refreshes the caption in every case.
		/// </summary>
		public virtual void ConnectionClosedHandler(object sender, ConnectionEventArgs e)
		{
			if (object.ReferenceEquals(e.Connection, connection))
			{
				Connection = null;
			}
			Plugin.Plugin.MainForm.UpdateEditControlCaption(this);
		}
		public virtual bool InvokeContextHelp()
		{
			return false;
		}
		/// <summary>
		/// Walks up from the active control to the first ancestor with a non-empty help topic,
		/// stopping at this form or at a control without a parent. Without an active control, this
		/// form's own topic is returned, which may be empty.
		/// </summary>
		public string HelpContext()
		{
			Control control = Plugin.Plugin.GetActiveControl(this);
			if (control == null)
			{
				return helpTopicProvider.GetHelpTopic(this);
			}
			string helpTopic = helpTopicProvider.GetHelpTopic(control);
			while (helpTopic.Length == 0 && control.Parent != null && control != this)
			{
				control = control.Parent;
				helpTopic = helpTopicProvider.GetHelpTopic(control);
			}
			return helpTopic;
		}
		/// <summary>
		/// Uses the same upward walk for the help file, but does not stop at this form; it goes on
		/// through its containers until a file is found or the top is reached.
		/// </summary>
		public string HelpFile()
		{
			Control control = Plugin.Plugin.GetActiveControl(this);
			if (control == null)
			{
				return helpTopicProvider.GetHelpFile(this);
			}
			string helpFile = helpTopicProvider.GetHelpFile(control);
			while (helpFile.Length == 0 && control.Parent != null)
			{
				control = control.Parent;
				helpFile = helpTopicProvider.GetHelpFile(control);
			}
			return helpFile;
		}
		/// <summary>
		/// The default sticker-window settings for RunTask, built once in the static constructor.
		/// </summary>
		private static readonly StickerWindowConfig ms_defaultRunTaskConfig;
		public IStickerWindowController StickerWindow
		{
			[DebuggerStepThrough]
			get
			{
				return m_stickerController;
			}
		}
		/// <summary>
		/// Runs with no close action and the default process and window configurations.
		/// </summary>
		public void RunTask(Action<IProcessControlCallBack> runAction)
		{
			RunTask(runAction, null, null);
		}
		public void RunTask(Action<IProcessControlCallBack> runAction, ProcessControlConfig config)
		{
			RunTask(runAction, config, ms_defaultRunTaskConfig);
		}
		public void RunTask(Action<IProcessControlCallBack> runAction, ProcessControlConfig config, StickerWindowConfig windowConfig)
		{
			RunTask(runAction, null, config, windowConfig);
		}
		public void RunTask(Action<IProcessControlCallBack> runAction, Action<DialogResult> closeAction)
		{
			RunTask(runAction, closeAction, null);
		}
		public void RunTask(Action<IProcessControlCallBack> runAction, Action<DialogResult> closeAction, ProcessControlConfig config)
		{
			RunTask(runAction, closeAction, config, ms_defaultRunTaskConfig);
		}
		/// <summary>
		/// The process control gets a callback that, once the control runs, begins a task with
		/// flags from the config and hands the action a callback that forwards to both the control
		/// and the task controller. The sticker's open callback starts Run. Its close callback
		/// always ends the task before calling any closeAction with the control's DialogResult.
		/// Passing a null runAction throws ArgumentNullException.
		/// </summary>
		public void RunTask(Action<IProcessControlCallBack> runAction, Action<DialogResult> closeAction, ProcessControlConfig config, StickerWindowConfig windowConfig)
		{
			if (object.ReferenceEquals(runAction, null))
			{
				throw new ArgumentNullException("runAction");
			}
			// A null config means ProcessControlConfig.Default. The lambda below captures the
			// resolved value.
			config = (config ?? ProcessControlConfig.Default);
			IProcessControl processControl = Plugin.Plugin.MainForm.GenerateProcessControl();
			processControl.Initialize(ProcessControlViews.ProgressView, config);
			processControl.InitializeParams(null, (ProcessControlCallBack callback) =>
			{
				// call run task impl. initialize task controller with task config
				// config need for canceling
				TaskConfig taskFlags = TaskConfig.None;
				// RealCanCancel true with RealWaitCancelationPending false gives just CanCancel;
				// both false gives None.
				if (config.RealCanCancel)
				{
					taskFlags |= TaskConfig.CanCancel;
				}
				if (config.RealWaitCancelationPending)
				{
					taskFlags |= TaskConfig.WaitCancelationPending;
				}
				// BeginTask runs only when the control runs, not when RunTask is called, and it is
				// paired with EndTask in the close callback.
				IProcessControlCallBack controllerCallback = TaskController.BeginTask(taskFlags);
				// run action
				IProcessControlCallBack combinedCallback = new ProcessControlMultiCallBack(new IProcessControlCallBack[] { callback, controllerCallback });
				runAction(combinedCallback);
			});
			// windowConfig is resolved against the defaults, so a caller's partial configuration
			// is filled in from ms_defaultRunTaskConfig.
			StickerWindow.Show((Control)processControl, windowConfig.Resolve(ms_defaultRunTaskConfig),
				(Control control) =>
				{
					// run task
					((IProcessControl)control).Run();
				},
				(Control control, CloseState closeState) =>
				{
					// end current task
					TaskController.EndTask();
					if (!object.ReferenceEquals(closeAction, null))
					{
						// call sticker's close impl. delegate
						closeAction(((IProcessControl)control).DialogResult);
					}
				});
		}
		private System.ComponentModel.IContainer components;
		protected Quest.Toad.Controls.HelpTopicProvider helpTopicProvider;
		protected Quest.Toad.Controls.GlobalImageListManager globalImageListManager;
		private static readonly object statusChangedEvent;
		private static readonly object connectionChangingEvent;
		private static readonly object connectionChangedEvent;
		private static readonly object connectionModifiedEvent;
		private IConnection connection;
		/// <summary>
		/// Keyed by full type name; each value is the last number handed out for that type.
		/// </summary>
		private static readonly Hashtable documentNumberTable;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IStickerWindowController m_stickerController;
		/// <summary>
		/// Creates the distinct event keys and the per-type counter table, then builds the default
		/// RunTask window. That window disables its parent, has a border but no caption, cannot be
		/// resized or moved, and is centered. It opens with a line move from the mouse location and
		/// closes toward the parent's bottom-right corner. Fields not set here keep their default
		/// values.
		/// </summary>
		static DocumentForm()
		{
			closedEvent = new object();
			activatedEvent = new object();
			statusChangedEvent = new object();
			connectionChangingEvent = new object();
			connectionChangedEvent = new object();
			connectionModifiedEvent = new object();
			documentNumberTable = new Hashtable();
			StickerWindowConfig config = default(StickerWindowConfig);
			config.DisableParent = DefaultBoolean.True;
			CaptionConfig captionConfig = default(CaptionConfig);
			captionConfig.ShowCaption = DefaultBoolean.False;
			config.Caption = captionConfig;
			config.ShowBorder = DefaultBoolean.True;
			config.Sizable = DefaultBoolean.False;
			config.Movable = DefaultBoolean.False;
			AnimationConfig openAnimation = default(AnimationConfig);
			openAnimation.LocationEffect = Gui.StickerWindow.Animations.AnimationLocationEffect.LineMove;
			openAnimation.SizeEffect = Gui.StickerWindow.Animations.AnimationSizeEffect.SlideFromLeftTopCorner;
			openAnimation.Point = AnimationPoint.MouseLocation;
			config.AnimationOpen = openAnimation;
			AnimationConfig closeAnimation = default(AnimationConfig);
			closeAnimation.LocationEffect = Gui.StickerWindow.Animations.AnimationLocationEffect.LineMove;
			closeAnimation.SizeEffect = Gui.StickerWindow.Animations.AnimationSizeEffect.SlideFromRightBottomCorner;
			closeAnimation.Point = AnimationPoint.ParentBottomRightCorner;
			config.AnimationClose = closeAnimation;
			config.VAlign = VAlignment.Center;
			config.HAlign = HAlignment.Center;
			ms_defaultRunTaskConfig = config;
		}
	}
}
