namespace Quest.Toad.Gui
{
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    /// <summary>
    /// Printing of images with the page settings that the user chose last.
    /// </summary>
    public static class PrintServices
    {
        private static PageSettings ms_pageSettings = new PageSettings();

        /// <summary>
        /// A document that prints the image on one page; with fitToMargins the image is scaled,
        /// keeping its proportions, to fit within the page margins.
        /// </summary>
        public static PrintDocument GetPrintDocument(Image image, bool fitToMargins)
        {
            PrintDocument document = new PrintDocument();
            document.DefaultPageSettings = (PageSettings)ms_pageSettings.Clone();
            document.PrintPage += (sender, e) =>
            {
                Rectangle bounds = e.MarginBounds;
                Size size = image.Size;
                if (fitToMargins)
                {
                    float scale = Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height);
                    size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                }
                e.Graphics.DrawImage(image, new Rectangle(bounds.Location, size));
                e.HasMorePages = false;
            };
            return document;
        }

        /// <summary>
        /// Lets the user change the page settings that GetPrintDocument uses.
        /// </summary>
        public static DialogResult InvokePageSetupDialog()
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                PageSettings pageSettings = (PageSettings)ms_pageSettings.Clone();
                dialog.PageSettings = pageSettings;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    ms_pageSettings = pageSettings;
                }
                return result;
            }
        }
    }
}
