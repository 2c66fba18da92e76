using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Quest.Toad.Animation
{
    public static class Gdi
    {

        /// <summary>
        /// Win32 block transfer from the source DC into the destination DC. It returns false on
        /// failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(
          IntPtr hdcDest, // handle to destination DC
          int nXDest,     // x-coord of destination upper-left corner
          int nYDest,     // y-coord of destination upper-left corner
          int nWidth,     // width of destination rectangle
          int nHeight,    // height of destination rectangle
          IntPtr hdcSrc,  // handle to source DC
          int nXSrc,      // x-coordinate of source upper-left corner
          int nYSrc,      // y-coordinate of source upper-left corner
          RasterOperations dwRop  // raster operation code
        );

        public enum RasterOperations : int
        {
            SRCCOPY = 0x00CC0020, /* dest = source                   */
            SRCPAINT = 0x00EE0086, /* dest = source OR dest           */
            SRCAND = 0x008800C6, /* dest = source AND dest          */
            SRCINVERT = 0x00660046, /* dest = source XOR dest          */
            SRCERASE = 0x00440328, /* dest = source AND (NOT dest )   */
            NOTSRCCOPY = 0x00330008, /* dest = (NOT source)             */
            NOTSRCERASE = 0x001100A6, /* dest = (NOT src) AND (NOT dest) */
            MERGECOPY = 0x00C000CA, /* dest = (source AND pattern)     */
            MERGEPAINT = 0x00BB0226, /* dest = (NOT source) OR dest     */
            PATCOPY = 0x00F00021, /* dest = pattern                  */
            PATPAINT = 0x00FB0A09, /* dest = DPSnoo                   */
            PATINVERT = 0x005A0049, /* dest = pattern XOR dest         */
            DSTINVERT = 0x00550009, /* dest = (NOT dest)               */
            BLACKNESS = 0x00000042, /* dest = BLACK                    */
            WHITENESS = 0x00FF0062, /* dest = WHITE                    */
        };

        public static Image FormImage(Form form)
        {
            return Gdi.ControlImage(form);
        }

        /// <summary>
        /// Copies the client area as currently painted on screen. Covered or off-screen parts come
        /// out as whatever the screen holds there, not as the control's own rendering.
        /// </summary>
        public static Image ControlImage(Control form)
        {
            Graphics fromGraphic = form.CreateGraphics();
            Bitmap image = new Bitmap(form.ClientRectangle.Width, form.ClientRectangle.Height, fromGraphic);
            Graphics backBuffer = Graphics.FromImage(image);

            IntPtr fromGraphicDeviceContext = fromGraphic.GetHdc();
            // Both HDCs must be released before the Graphics objects are disposed or used again.
            // The release calls below keep that order.
            IntPtr backBufferDeviceContext = backBuffer.GetHdc();

            Gdi.BitBlt(backBufferDeviceContext, 0, 0,
                form.ClientRectangle.Width, form.ClientRectangle.Height, fromGraphicDeviceContext,
                0, 0, RasterOperations.SRCCOPY);

            fromGraphic.ReleaseHdc(fromGraphicDeviceContext);
            backBuffer.ReleaseHdc(backBufferDeviceContext);
            fromGraphic.Dispose();
            backBuffer.Dispose();

            return image;
        }

        /// <summary>
        /// Same capture, but sized by DisplayRectangle, which for scrollable controls can be larger
        /// than the visible client area.
        /// </summary>
        public static Image ControlToImage(Control control)
        {
            Graphics fromGraphic = control.CreateGraphics();
            Bitmap image = new Bitmap(control.DisplayRectangle.Width, control.DisplayRectangle.Height, fromGraphic);
            Graphics backBuffer = Graphics.FromImage(image);

            IntPtr fromGraphicDeviceContext = fromGraphic.GetHdc();
            IntPtr backBufferDeviceContext = backBuffer.GetHdc();

            Gdi.BitBlt(backBufferDeviceContext, 0, 0,
                control.DisplayRectangle.Width, control.DisplayRectangle.Height, fromGraphicDeviceContext,
                0, 0, RasterOperations.SRCCOPY);

            fromGraphic.ReleaseHdc(fromGraphicDeviceContext);
            backBuffer.ReleaseHdc(backBufferDeviceContext);
            fromGraphic.Dispose();
            backBuffer.Dispose();

            return image;
        }

        /// <summary>
        /// Stacks imageTwo below imageOne. The width is the wider of the two and the height is the
        /// sum, so for 100x40 and 80x60 the result is 100x100. Uncovered area stays transparent.
        /// </summary>
        public static Image MergeImages(Image imageOne, Image imageTwo)
        {
            int width = Math.Max(imageOne.Width, imageTwo.Width);

            int height = imageOne.Height + imageTwo.Height;

            Graphics fromGraphic = Graphics.FromImage(imageOne);

            Bitmap image = new Bitmap(width, height, fromGraphic);

            Graphics backBuffer = Graphics.FromImage(image);

            backBuffer.DrawImage(imageOne, 0, 0);
            backBuffer.DrawImage(imageTwo, 0, imageOne.Height);

            fromGraphic.Dispose();
            backBuffer.Dispose();

            return image;
        }
    }
}
