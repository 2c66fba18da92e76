/*
 * Checks that notification event arguments and a cancellation exception hold onto what they are
 * given. An output image of another size is scaled to the icon size, and a 16 by 16 bitmap comes
 * back as the same object. DB object arguments turn the original script into UTF-8 bytes and take
 * their connection from the Trl. A cancelled-command exception keeps its message and connection.
 */
using System.Drawing;
using System.Text;
using Host;
using Quest.Toad.Controls;
using Quest.Toad.Db;
using Quest.Toad.Exceptions;
using Quest.Toad.Notification;
using Quest.Toad.Trl;
using Xunit;

namespace Framework.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Minimal Trl whose only member is a settable connection, which is the source
        /// DBObjectEventArgs reads its Connection from.
        /// </summary>
        private sealed class Trl : ITrl
        {
            public IConnection Connection { get; set; }
        }

        [Fact]
        public void AnOutputImageIsResizedToTheIconSize()
        {
            Bitmap icon = new Bitmap(16, 16);
            // A 32 by 24 bitmap does not match the icon size, so the Image handed back is a new
            // bitmap of exactly GlobalComponent.IconSize.
            Assert.Equal(GlobalComponent.IconSize, new OutputEventArgs(new Bitmap(32, 24), null, "t", null, null, null, null).Image.Size);
            Assert.Same(icon, new OutputEventArgs(icon, null, "t", null, null, null, null).Image);
        }

        [Fact]
        public void DbObjectArgsKeepTheScriptBytesAndTheConnection()
        {
            Connection connection = Ui.NewConnection("scott", "Oracle", "10.2");
            DBObjectEventArgs args = new DBObjectEventArgs(new Trl { Connection = connection }, ObjectActivity.Alter, "créé", "create", "alter", null);
            // The accented text shows the script is stored as UTF-8 bytes, with two bytes for each
            // é.
            Assert.Equal(Encoding.UTF8.GetBytes("créé"), args.OriginalImage);
            Assert.Same(connection, args.Connection);
            // An empty script gives a null OriginalImage, not an empty byte array.
            Assert.Null(new DBObjectEventArgs(new Trl(), ObjectActivity.Create, "", "create", null, null).OriginalImage);
        }

        [Fact]
        public void ACancelledCommandKeepsItsConnection()
        {
            Connection connection = Ui.NewConnection("scott", "Oracle", "10.2");
            CommandCanceledByUserDatabaseException exception = new CommandCanceledByUserDatabaseException("cancelled", connection);
            Assert.Same(connection, exception.Connection);
            Assert.Equal("cancelled", exception.Message);
        }
    }
}
