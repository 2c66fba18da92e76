/*
 * Drives document forms inside a MainWindow host built by Ui.NewHost, on the thread Ui.Run
 * provides. Tests cover how documents are created, captioned, closed, connected, helped, run
 * tasks, printed and laid out. InHost gives each test a host with one sample document already
 * open. Answer arms a handler that clicks the chosen button of the next ConfirmationForm, and
 * FindButton and AllControls walk the control tree depth first. The two caption subclasses serve
 * as distinct document types, so untitled numbering can be seen to restart per type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Example;
using Host;
using Quest.Toad.ActionManagement;
using Quest.Toad.Gui;
using Quest.Toad.Gui.Confirmations;
using Quest.Toad.Plugin;
using Quest.Toad.Processing;
using Xunit;

namespace Framework.Tests
{
    public class CaptionDocument : SampleDocument
    {
    }

    public class OtherCaptionDocument : SampleDocument
    {
    }

    /// <summary>
    /// Exposes the protected helpTopicProvider so a test can give a topic to a control inside the
    /// document.
    /// </summary>
    public class HelpDocument : SampleDocument
    {
        public void SetHelpTopic(Control control, string topic)
        {
            helpTopicProvider.SetHelpTopic(control, topic);
        }
    }

    public class DocumentFormTests
    {
        /// <summary>
        /// One connection shared by the whole test; xUnit makes a new instance of the class for
        /// each test.
        /// </summary>
        private readonly Connection m_connection = Ui.NewConnection("scott", "Oracle", "10.2");

        /// <summary>
        /// Runs the body in a new stand-in host with one sample document.
        /// </summary>
        private void InHost(Action<MainWindow, SampleDocument> body)
        {
            Ui.Run(() =>
            {
                using (MainWindow main = Ui.NewHost(m_connection))
                {
                    // The document is created after the host exists; the first test expects it to
                    // be the host's active document.
                    body(main, (SampleDocument)DocumentForm.CreateDocument(typeof(SampleDocument), m_connection));
                }
            });
        }

        private static TabPage TabOf(DocumentForm document)
        {
            // A document is shown inside a TabPage, so its tab caption is read from the parent's
            // Text.
            return (TabPage)document.Parent;
        }

        private static void Answer(DialogResult result)
        {
            // Registered before the call that shows the confirmation, so the click happens while
            // that dialog is up.
            Ui.WhenShown<ConfirmationForm>(form => FindButton(form, result).PerformClick());
        }

        private static Button FindButton(Control parent, DialogResult result)
        {
            foreach (Control control in parent.Controls)
            {
                Button button = control as Button;
                if (button != null && button.DialogResult == result)
                {
                    return button;
                }
                // Not a matching button itself, so the control's children are searched depth
                // first; null means none anywhere below parent.
                button = FindButton(control, result);
                if (button != null)
                {
                    return button;
                }
            }
            return null;
        }

        [Fact]
        public void CreateDocumentOpensATabWithTheConnection()
        {
            InHost((main, document) =>
            {
                Assert.Same(document, main.ActiveDocument);
                Assert.Same(m_connection, document.Connection);
                Assert.Contains(document, main.Documents);

                // A single-instance entry: a second CreateDocument for it is expected to return
                // and activate the open document instead of making a new one.
                ActionEntry single = new ActionEntry(Guid.NewGuid(), false, new ActionInvoker(typeof(SampleDocument)));
                DocumentForm first = DocumentForm.CreateDocument(single);
                // Tags the created document with the entry's Guid, which the following reuse check
                // depends on.
                first.Guid = single.Guid;
                Assert.Same(m_connection, first.Connection);
                main.ActiveDocument = document;
                Assert.Same(first, DocumentForm.CreateDocument(single, null));
                Assert.Same(first, main.ActiveDocument);

                // Same Guid but allowing multiple instances, so a new document opens; with the
                // sample document and first, that makes three.
                ActionEntry multiple = new ActionEntry(single.Guid, true, single.Invoker);
                Assert.NotSame(first, DocumentForm.CreateDocument(multiple));
                Assert.Equal(3, main.Documents.Count());
                // Form is not a document type, so no document is created.
                Assert.Null(DocumentForm.CreateDocument(typeof(Form), m_connection));
            });
        }

        [Fact]
        public void CaptionsNumberUntitledDocumentsPerTypeAndShowTheirState()
        {
            InHost((main, sample) =>
            {
                DocumentForm first = DocumentForm.CreateDocument(typeof(CaptionDocument), m_connection);
                DocumentForm second = DocumentForm.CreateDocument(typeof(CaptionDocument), m_connection);
                DocumentForm other = DocumentForm.CreateDocument(typeof(OtherCaptionDocument), m_connection);
                // Numbering is per type: two CaptionDocuments get 1 and 2, while
                // OtherCaptionDocument starts again at 1.
                Assert.Equal("Sample Untitled1", first.DocumentCaption());
                Assert.Equal("Sample Untitled2", second.DocumentCaption());
                Assert.Equal("Sample Untitled1", other.DocumentCaption());

                second.IsModified = true;
                // A modified document's tab shows its caption with a trailing asterisk.
                Assert.Equal("Sample Untitled2*", TabOf(second).Text);
                main.Settings.ShowConnectionInfoOnDocumentTabs = true;
                // With connection info turned on, the connection name prefixes the caption.
                Assert.Equal("scott Sample Untitled1", first.DocumentCaption());
                main.Settings.ShowConnectionInfoOnDocumentTabs = false;

                first.FileName = Path.Combine("dir", "report.sql");
                Assert.Equal("Sample report.sql", first.DocumentCaption());
                Assert.Equal("Sample " + first.FileName, first.DocumentTitle());
                Assert.Equal("report.sql", first.ShortDisplayFileName);
                // Setting a context is expected to clear FileName, and the context then takes the
                // file name's place in the caption and hint.
                first.DocumentContext = "SCOTT.EMP";
                Assert.Null(first.FileName);
                Assert.Equal("Sample SCOTT.EMP", first.DocumentCaption());
                Assert.Equal("Sample SCOTT.EMP" + Environment.NewLine + "Connection: scott" + Environment.NewLine + "Category: Development", first.DocumentHint());
            });
        }

        [Fact]
        public void AConnectionNamedAsItsLongDescriptionShowsTheShortOne()
        {
            Ui.Run(() =>
            {
                // The name and one description are both orcl; the caption is expected to use the
                // short description instead.
                Connection connection = new Connection("orcl", "Oracle", "10.2", new string[0], "short", "orcl", null);
                using (MainWindow main = Ui.NewHost(connection))
                {
                    main.Settings.ShowConnectionInfoOnDocumentTabs = true;
                    DocumentForm document = DocumentForm.CreateDocument(typeof(SampleDocument), connection);
                    document.DocumentAlias = "alias";
                    Assert.Equal("short Sample alias", document.DocumentCaption());
                }
            });
        }

        [Fact]
        public void EachEditHookChangeRaisesStatusChangedOnce()
        {
            InHost((main, document) =>
            {
                int changes = 0;
                document.StatusChanged += (sender, e) => changes++;
                document.CanCut = true;
                // Setting CanCut to the value it already has raises nothing, so six assignments
                // give five events.
                document.CanCut = true;
                document.IsModified = true;
                document.CanPrint = false;
                document.FileName = "a.txt";
                document.DocumentContext = "context";
                Assert.Equal(5, changes);
            });
        }

        [Fact]
        public void AnUnmodifiedDocumentClosesAtOnce()
        {
            InHost((main, document) =>
            {
                int closed = 0;
                document.Closed += (sender, e) => closed++;
                document.Close();
                Assert.Equal(1, closed);
                // Closing without changes needs no confirmation: the form is disposed, and the
                // host drops it and clears its active document.
                Assert.True(document.IsDisposed);
                Assert.Empty(main.Documents);
                Assert.Null(main.ActiveDocument);
            });
        }

        [Fact]
        public void AModifiedDocumentAsksBeforeItCloses()
        {
            InHost((main, document) =>
            {
                string file = Path.GetTempFileName();
                document.FileName = file;
                // Typing into the text box marks the document modified.
                document.TextBox.Text = "saved text";
                Assert.True(document.IsModified);

                // Cancel keeps the document open and modified; Yes saves to FileName before
                // closing; No closes without saving.
                Answer(DialogResult.Cancel);
                document.Close();
                Assert.False(document.IsDisposed);
                Assert.True(document.IsModified);

                Answer(DialogResult.Yes);
                document.Close();
                Assert.True(document.IsDisposed);
                // The file came from GetTempFileName, so it already exists and the save writes
                // over it.
                Assert.Equal("saved text", File.ReadAllText(file));

                SampleDocument discarded = (SampleDocument)DocumentForm.CreateDocument(typeof(SampleDocument), m_connection);
                discarded.TextBox.Text = "lost";
                Answer(DialogResult.No);
                discarded.Close();
                Assert.True(discarded.IsDisposed);
            });
        }

        [Fact]
        public void TheConfirmationShowsItsTextAndExtras()
        {
            Ui.Run(() =>
            {
                CheckBox extraControl = new CheckBox { Text = "remember" };
                List<string> texts = null;
                // Long text for the check below that every button, label and extra control fits in
                // the form at its preferred width.
                string text = "Save changes to Untitled3?";
                List<string> outside = new List<string>();
                Ui.WhenShown<ConfirmationForm>(form =>
                {
                    texts = AllControls(form).Select(c => c.Text).ToList();
                    Assert.Contains(extraControl, AllControls(form));
                    foreach (Control control in AllControls(form).Where(c => c is Button || c is Label || c == extraControl))
                    {
                        Rectangle bounds = form.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
                        // A control counts as clipped if its bounds, taken into form client
                        // coordinates, leave the client area, or if it is narrower than its
                        // preferred size.
                        if (!form.ClientRectangle.Contains(bounds) || control.Width < control.PreferredSize.Width)
                        {
                            outside.Add(control.Text);
                        }
                    }
                    FindButton(form, DialogResult.No).PerformClick();
                });
                // The handler above clicks No, so Show returns No; ConfExtra takes either a text
                // or a control.
                DialogResult result = ConfirmationForm.Show(ConfirmationButtons.OnlyYesNoCancel, SystemIcons.Question, "Modified File", text, new ConfExtra("Remember my answer"), new ConfExtra(extraControl));
                Assert.Equal(DialogResult.No, result);
                Assert.Contains(text, texts);
                Assert.Contains("Remember my answer", texts);
                Assert.Empty(outside);
                // The caller's extra control is expected to survive the form's closing.
                Assert.False(extraControl.IsDisposed);
            });
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control))
                {
                    yield return child;
                }
            }
        }

        [Fact]
        public void SettingTheConnectionCanBeVetoedAndIsAnnounced()
        {
            InHost((main, document) =>
            {
                Connection other = Ui.NewConnection("hr", "Oracle", "11.2");
                bool veto = true;
                List<string> changed = new List<string>();
                // While veto is true the handler sets CanChange false, and the first assignment
                // must leave the old connection in place.
                document.ConnectionChanging += (sender, e) => e.CanChange = !veto;
                document.ConnectionChanged += (sender, e) => changed.Add(e.Connection.Name);

                document.Connection = other;
                Assert.Same(m_connection, document.Connection);
                veto = false;
                document.Connection = other;
                Assert.Same(other, document.Connection);
                // After the change the previous connection is expected in LastConnectMediator, and
                // ConnectionChanged fires once, for the accepted change only.
                Assert.Same(m_connection, document.LastConnectMediator);
                Assert.Equal(new[] { "hr" }, changed);
            });
        }

        [Fact]
        public void DocumentsFollowTheHostsConnectionEvents()
        {
            InHost((main, document) =>
            {
                DocumentForm unconnected = DocumentForm.CreateDocument(typeof(SampleDocument), null);
                Connection other = Ui.NewConnection("hr", "Oracle", "11.2");

                // Changing the host's connection is expected to reach only the document without
                // one; closing a connection clears it from the documents using it.
                main.ChangeConnection(other);
                Assert.Same(other, unconnected.Connection);
                Assert.Same(m_connection, document.Connection);

                main.CloseConnection(m_connection);
                Assert.Null(document.Connection);
                Assert.Same(other, unconnected.Connection);
            });
        }

        [Fact]
        public void KeysOfTheMainWindowReachTheActiveDocumentWithKeyPreview()
        {
            InHost((main, document) =>
            {
                List<Keys> keys = new List<Keys>();
                document.KeyDown += (sender, e) => keys.Add(e.KeyCode);
                document.KeyUp += (sender, e) => keys.Add(e.KeyCode);
                // OnKeyDown and OnKeyUp are protected, so reflection is used to feed keys to the
                // main window as if they were pressed.
                MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo onKeyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);

                // Trace: A is dropped while KeyPreview is off; B down and up pass; F10 is dropped
                // once KeyPreview is off again; F11 passes; C goes to the newly created document,
                // now active, so the list ends as B B F11.
                onKeyDown.Invoke(main, new object[] { new KeyEventArgs(Keys.A) });
                document.KeyPreview = true;
                onKeyDown.Invoke(main, new object[] { new KeyEventArgs(Keys.B) });
                onKeyUp.Invoke(main, new object[] { new KeyEventArgs(Keys.B) });
                document.KeyPreview = false;
                onKeyDown.Invoke(main, new object[] { new KeyEventArgs(Keys.F10) });
                document.KeyPreview = true;
                onKeyDown.Invoke(main, new object[] { new KeyEventArgs(Keys.F11) });
                DocumentForm.CreateDocument(typeof(SampleDocument), m_connection);
                onKeyDown.Invoke(main, new object[] { new KeyEventArgs(Keys.C) });
                Assert.Equal("B B F11", string.Join(" ", keys));
            });
        }

        [Fact]
        public void HelpComesFromTheNearestControlUpFromTheActiveOne()
        {
            Ui.Run(() =>
            {
                using (MainWindow main = Ui.NewHost(m_connection))
                {
                    HelpDocument document = (HelpDocument)DocumentForm.CreateDocument(typeof(HelpDocument), m_connection);
                    // With no active control the topic is empty, while the help file still comes
                    // from the document.
                    Assert.Equal("", document.HelpContext());
                    Assert.Equal("Sample.chm", document.HelpFile());
                    Panel panel = new Panel();
                    TextBox inner = new TextBox();
                    panel.Controls.Add(inner);
                    document.Controls.Add(panel);
                    document.SetHelpTopic(panel, "PanelTopic");

                    document.ActiveControl = document.TextBox;
                    // The text box is expected to carry its own topic; inner has none, so the
                    // search climbs to panel.
                    Assert.Equal("SampleText", document.HelpContext());
                    Assert.Equal("Sample.chm", document.HelpFile());
                    document.ActiveControl = inner;
                    Assert.Equal("PanelTopic", document.HelpContext());
                }
            });
        }

        [Fact]
        public void RunTaskShowsItsProgressOverTheDocumentAndOnItsTab()
        {
            InHost((main, document) =>
            {
                ManualResetEventSlim release = new ManualResetEventSlim();
                DialogResult? result = null;
                document.RunTask(callBack =>
                {
                    // The task blocks on release, holding progress at 50 percent while the UI
                    // thread checks it.
                    callBack.SendCaption("Copying");
                    callBack.SendText("table 1");
                    callBack.SendPercent(50);
                    release.Wait();
                }, closeResult => result = closeResult, new ProcessControlConfig());

                ProcessControl control = null;
                // Pumps messages until the progress control is open with 50 percent shown and the
                // tab text ends in [50%].
                Ui.PumpUntil(() => (control = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<ProcessControl>()).FirstOrDefault()) != null && control.Percent == 50 && TabOf(document).Text.EndsWith("[50%]"));
                Assert.Equal("Copying", control.CaptionText);
                Assert.Equal("table 1", control.ProgressText);
                Assert.True(control.CancelButton.Visible);
                // While the task runs, the document is disabled and the cancel button shows.
                Assert.False(document.Enabled);
                release.Set();
                Ui.PumpUntil(() => result != null);

                Assert.Equal(DialogResult.OK, result);
                // Once the task ends with OK, the tab goes back to the bare caption and the
                // document is enabled again.
                Assert.False(document.TabProgressVisible);
                Assert.Equal(document.DocumentCaption(), TabOf(document).Text);
                Assert.True(document.Enabled);
            });
        }

        [Fact]
        public void ACancelledTaskClosesWithCancel()
        {
            InHost((main, document) =>
            {
                DialogResult? result = null;
                document.RunTask(callBack =>
                {
                    // Polls until the cancel button is clicked, after which the close callback is
                    // expected to get Cancel.
                    while (!callBack.Cancelled)
                    {
                        Thread.Sleep(5);
                    }
                }, closeResult => result = closeResult);

                ProcessControl control = null;
                Ui.PumpUntil(() => (control = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<ProcessControl>()).FirstOrDefault()) != null);
                control.CancelButton.PerformClick();
                Ui.PumpUntil(() => result != null);
                Assert.Equal(DialogResult.Cancel, result);
            });
        }

        [Fact]
        public void APrintDocumentPrintsASnapshotOfTheDocument()
        {
            InHost((main, document) =>
            {
                document.BackColor = Color.Blue;
                document.TextBox.Visible = false;
                // DoEvents lets the hidden text box and the blue background paint before the
                // snapshot.
                Application.DoEvents();

                // No printer here: the page is rendered on a bitmap as a print controller would.
                PrintDocument printDocument = document.GetPrintDocument();
                Bitmap page = new Bitmap(850, 1100);
                PrintPageEventArgs args;
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    args = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
                    // OnPrintPage is protected, so it is called by reflection with an 850 by 1100
                    // page and margins at 100,100, 650 wide and 900 high.
                    typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(printDocument, new object[] { args });
                }

                Assert.False(args.HasMorePages);
                // Points inside the margin rectangle (120,120 and 740,300) are blue; 2,2 lies
                // outside it and is not, so the snapshot is drawn within the margins on one page.
                Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(120, 120).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(740, 300).ToArgb());
                Assert.NotEqual(Color.Blue.ToArgb(), page.GetPixel(2, 2).ToArgb());
            });
        }

        [Fact]
        public void PageSetupOpensThePageSettings()
        {
            InHost((main, document) =>
            {
                bool shown = false;
                // Whatever form shows next, the page setup dialog here, is closed at once so
                // DoPageSetup returns.
                Ui.WhenShown<Form>(form =>
                {
                    shown = true;
                    form.Close();
                });
                document.DoPageSetup();
                Assert.True(shown);
            });
        }

        [Fact]
        public void LayoutAndSizeChangesWaitForTheMainWindowsLoop()
        {
            InHost((main, document) =>
            {
                // Clears pending messages first, so only layout and resizing caused by the size
                // change below are counted.
                Application.DoEvents();
                int layouts = 0;
                int sizes = 0;
                document.Layout += (sender, e) => layouts++;
                document.SizeChanged += (sender, e) => sizes++;
                main.Size = new Size(main.Width + 40, main.Height + 30);
                document.PerformLayout();
                // Neither the resize nor an explicit PerformLayout reaches the document at once;
                // the counts rise only after the message loop runs.
                Assert.Equal(0, layouts);
                Assert.Equal(0, sizes);
                Application.DoEvents();
                Assert.True(layouts > 0);
                Assert.True(sizes > 0);
            });
        }
    }
}
