namespace Quest.Toad.Db
{
    /// <summary>
    /// What a connection can do.
    /// </summary>
    public sealed class ConnectionCapabilities
    {
        private readonly bool heterogeneous;

        public ConnectionCapabilities(bool heterogeneous)
        {
            this.heterogeneous = heterogeneous;
        }

        /// <summary>
        /// True when the connection reaches databases of more than one type.
        /// </summary>
        public bool Heterogeneous
        {
            get { return heterogeneous; }
        }
    }
}
