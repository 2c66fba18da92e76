namespace Quest.Toad.Notification
{
    /// <summary>
    /// Represents a navigation point given by line and position.
    /// </summary>
    public class NavigationPoint
    {
        public readonly int Line;
        public readonly int Position;

        /// <summary>
        /// No range checks. Whether counting starts at 0 or 1 is not fixed here.
        /// </summary>
        public NavigationPoint(int line, int position)
        {
            this.Line = line;
            this.Position = position;
        }
    }
}
