/*
 * Read-only arguments for an output link, holding its text, its link location and a tag the caller
 * chooses.
 */
namespace Quest.Toad.Notification
{
    public class OutputLinkArgs
    {
        public readonly object Tag;
        public readonly string LinkLocation;
        public readonly string Text;

        public OutputLinkArgs(string text, string linkLocation, object tag)
        {
            Text = text;
            LinkLocation = linkLocation;
            Tag = tag;
        }
    }
}
