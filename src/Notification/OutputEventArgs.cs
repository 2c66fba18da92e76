/*
 * Event arguments for one output entry: text with an optional link, tag, link handler, navigation
 * point, category and icon. The nested serializable category holds a caption and, optionally, the
 * connections it relates to.
 */
namespace Quest.Toad.Notification
{
    using System;
    using System.Drawing;
    using Quest.Toad.Controls;
    using Quest.Toad.Db;
    using System.Data;

    public sealed class OutputEventArgs : EventArgs
    {
        [Serializable]
        public sealed class OutputCategory
        {
            /// <summary>
            /// Both connection fields are NonSerialized, so after serialization only Caption is
            /// kept and the connections come back null.
            /// </summary>
            [NonSerialized]
            public readonly IConnection Connection;

            [NonSerialized]
            public readonly IDbConnection DbConnection;

            public readonly string Caption;

            public OutputCategory(string caption)
            {
                Caption = caption;
            }

            public OutputCategory(string caption, IConnection connection, IDbConnection dbConnection)
            {
                Caption = caption;
                Connection = connection;
                DbConnection = dbConnection;
            }
        }

        public readonly string Text;
        public readonly string LinkLocation;
        public readonly object Tag;
        public readonly OutputLinkHandler LinkHandler;
        public readonly OutputCategory Category;
        public readonly Image Image;
        public readonly NavigationPoint NavPoint;
        public readonly int Col;

        public OutputEventArgs(Image image, OutputCategory category, string text, string linkLocation, object tag, OutputLinkHandler linkHandler, NavigationPoint navPoint)
        {
            // An icon whose size differs from GlobalComponent.IconSize is copied into a new bitmap
            // scaled to that size; a null image or one already that size is kept as given.
            if (image != null && image.Size != GlobalComponent.IconSize)
            {
                Image = new Bitmap(image, GlobalComponent.IconSize);
            }
            else
            {
                Image = image;
            }
            Text = text;
            Category = category;
            LinkLocation = linkLocation;
            Tag = tag;
            LinkHandler = linkHandler;
            NavPoint = navPoint;
        }
    }
}
