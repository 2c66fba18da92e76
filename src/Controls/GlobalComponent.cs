namespace Quest.Toad.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Holds what the whole program shares, such as the one shared ImageList.
    /// </summary>
    public sealed class GlobalComponent
    {
        /// <summary>
        /// The size of the program's small icons.
        /// </summary>
        public static readonly Size IconSize = new Size(16, 16);

        private static readonly GlobalComponent ms_instance = new GlobalComponent();

        private readonly ImageList m_imageList;

        private GlobalComponent()
        {
            m_imageList = new ImageList();
            m_imageList.ImageSize = IconSize;
            m_imageList.ColorDepth = ColorDepth.Depth32Bit;
        }

        public static GlobalComponent Instance
        {
            get { return ms_instance; }
        }

        public ImageList ImageList
        {
            get { return m_imageList; }
        }
    }
}
