/*
 * Provides a text document on a DocumentForm: a multiline box fills the form, any edit marks the
 * document modified, and saving writes the box's text to the chosen file.
 */
namespace Example
{
    using System.IO;
    using System.Windows.Forms;
    using Quest.Toad.Gui;

    /// <summary>
    /// A sample document: a text that is saved to files.
    /// </summary>
    public class SampleDocument : DocumentForm
    {
        private readonly TextBox m_textBox = new TextBox();

        public SampleDocument()
        {
            Caption = "Sample";
            SupportsFiles = true;
            FilterForSave = "Text files (*.txt)|*.txt";
            m_textBox.Multiline = true;
            m_textBox.Dock = DockStyle.Fill;
            // Any change to the text, including one made in code, marks the document modified.
            m_textBox.TextChanged += (sender, e) => IsModified = true;
            Controls.Add(m_textBox);
            helpTopicProvider.SetHelpFile(this, "Sample.chm");
            helpTopicProvider.SetHelpTopic(m_textBox, "SampleText");
        }

        public TextBox TextBox
        {
            get { return m_textBox; }
        }

        public override void DoFileSave(string file)
        {
            // Creates the file or overwrites it with the whole text.
            File.WriteAllText(file, m_textBox.Text);
        }

        public override void DoFileSaveAs(string file)
        {
            // Save As writes the same way as Save, to the file it is given.
            DoFileSave(file);
        }
    }
}
