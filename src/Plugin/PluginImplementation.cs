namespace Quest.Toad.Plugin
{
    using System;
    using System.Windows.Forms;
    using Quest.Toad.Gui;

    /// <summary>
    /// A hook that the host program sets: it takes one object and returns one.
    /// </summary>
    public delegate object PluginFetch(object parameter);

    /// <summary>
    /// Services that the host program implements through hooks, and the shared ones behind them.
    /// </summary>
    public static class PluginImplementation
    {
        /// <summary>
        /// Called before each SQL lookup so that the host can load the dictionary.
        /// </summary>
        public static PluginFetch InitSqlFetch;

        /// <summary>
        /// Given a settings Type, the settings instance of that type; given a settings id, the
        /// settings object of that id (null: the program's own settings).
        /// </summary>
        public static PluginFetch ModuleSettingsFetch;

        /// <summary>
        /// Given new object[] { bool add, CurrentDocumentChangedHandler }, adds or removes a handler
        /// of the host's active-document change.
        /// </summary>
        public static PluginFetch CurrentDocumentEventFetch;

        /// <summary>
        /// The text formatted with its arguments. No translations ship, so type only names the
        /// owner of the text.
        /// </summary>
        public static string GetString(Type type, string text, params object[] args)
        {
            return string.Format(text, args);
        }

        /// <summary>
        /// Saves the document to its file, or asks for one when it has none. False when the user
        /// cancels or the save throws.
        /// </summary>
        public static bool SaveFile(DocumentForm document)
        {
            try
            {
                if (!string.IsNullOrEmpty(document.FileName))
                {
                    document.DoFileSave(document.FileName);
                }
                else
                {
                    using (SaveFileDialog dialog = new SaveFileDialog())
                    {
                        dialog.Filter = document.FilterForSave;
                        dialog.FileName = document.ShortDisplayFileName;
                        if (dialog.ShowDialog(document) != DialogResult.OK)
                        {
                            return false;
                        }
                        document.DoFileSaveAs(dialog.FileName);
                        document.FileName = dialog.FileName;
                    }
                }
                document.IsModified = false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
