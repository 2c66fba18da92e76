// Part of the plain stand-in for the program that hosts the framework: its own settings object,
// which ModuleSettings.GetSetting(null, ...) reads.
namespace Host
{
    /// <summary>
    /// The hosting program's own settings.
    /// </summary>
    public sealed class HostSettings
    {
        /// <summary>
        /// Whether document tabs start with the name of their connection.
        /// </summary>
        public bool ShowConnectionInfoOnDocumentTabs { get; set; }
    }
}
