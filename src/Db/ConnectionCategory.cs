namespace Quest.Toad.Db
{
    /// <summary>
    /// A named group of connections.
    /// </summary>
    public sealed class ConnectionCategory
    {
        private readonly string name;

        public ConnectionCategory(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
