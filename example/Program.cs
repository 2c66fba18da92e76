/*
 * Runs the example: builds one connection, a main window for it and a SampleDocument on that
 * connection, then runs the window's message loop until it is closed.
 */
namespace Example
{
    using System;
    using System.Windows.Forms;
    using Host;
    using Quest.Toad.Db;
    using Quest.Toad.Gui;

    /// <summary>
    /// Starts the stand-in host with one connection and one sample document.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // Visual styles are turned on before any window is created.
            Application.EnableVisualStyles();
            Connection connection = new Connection("scott@orcl", "Oracle", "10.2", new string[0], "orcl", "Oracle 10.2 on localhost", new ConnectionCategory("Development"));
            MainWindow mainWindow = new MainWindow(connection);
            DocumentForm.CreateDocument(typeof(SampleDocument), connection);
            Application.Run(mainWindow);
        }
    }
}
