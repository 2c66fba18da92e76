// Part of the plain stand-in for the program that hosts the framework: a connection that holds
// the values given to it and is its own connect options. It reaches no database.
namespace Host
{
    using System.Xml.Linq;
    using Quest.Toad.Db;

    /// <summary>
    /// A connection of the hosting program.
    /// </summary>
    public sealed class Connection : IConnection, IConnectMediator
    {
        private readonly ConnectionCapabilities m_capabilities = new ConnectionCapabilities(false);

        /// <param name="name">The connection's name.</param>
        /// <param name="sqlType">The database name, such as "Oracle".</param>
        /// <param name="version">The database version, such as "10.2".</param>
        /// <param name="categories">The Sql categories it lists.</param>
        /// <param name="descriptionShort">The short description.</param>
        /// <param name="descriptionLong">The long description.</param>
        /// <param name="category">Its category, or null.</param>
        public Connection(string name, string sqlType, string version, string[] categories, string descriptionShort, string descriptionLong, ConnectionCategory category)
        {
            Name = name;
            SqlType = sqlType;
            Version = new DatabaseVersion(version);
            SqlCategory = categories;
            DescriptionShort = descriptionShort;
            DescriptionLong = descriptionLong;
            Category = category;
        }

        public string Name { get; private set; }

        public string Type
        {
            get { return SqlType; }
        }

        public string SqlType { get; private set; }

        public DatabaseVersion Version { get; private set; }

        public string[] SqlCategory { get; private set; }

        public IConnectMediator ConnectOptions
        {
            get { return this; }
        }

        public ConnectionCapabilities Capabilities
        {
            get { return m_capabilities; }
        }

        public string DescriptionShort { get; private set; }

        public string DescriptionLong { get; private set; }

        public ConnectionCategory Category { get; private set; }

        public string Xml
        {
            get
            {
                return new XElement("Connection",
                    new XAttribute("Name", Name),
                    new XAttribute("Database", SqlType),
                    new XAttribute("Version", Version),
                    Category == null ? null : new XAttribute("Category", Category.Name),
                    new XElement("DescriptionShort", DescriptionShort),
                    new XElement("DescriptionLong", DescriptionLong)).ToString();
            }
        }
    }
}
