namespace Quest.Toad.Plugin
{
    /// <summary>
    /// The path of one assembly of a module.
    /// </summary>
    public sealed class PluginAssembly
    {
        private readonly string path;

        public PluginAssembly(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return this.path; }
        }
    }
}
