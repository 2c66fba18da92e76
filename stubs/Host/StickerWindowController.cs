// Part of the plain stand-in for the program that hosts the framework: its sticker window, a
// small window over the document that holds one control. It does not animate.
namespace Host
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Quest.Toad.Gui.StickerWindow;

    /// <summary>
    /// Shows controls in small windows centred over a document.
    /// </summary>
    public sealed class StickerWindowController : IStickerWindowController
    {
        private readonly Control m_owner;

        public StickerWindowController(Control owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Shows the control; the owner is disabled while the window shows when RealDisableParent.
        /// </summary>
        public void Show(Control control, StickerWindowConfig config, Action<Control> shown, Action<Control, CloseState> closed)
        {
            Form window = new Form();
            if (config.RealCaption.ShowCaption == DefaultBoolean.True)
            {
                window.FormBorderStyle = config.RealShowBorder ? (config.RealSizable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.FixedToolWindow) : FormBorderStyle.None;
                window.Text = config.RealCaption.Text ?? "";
            }
            else
            {
                // No title bar: a border alone, drawn in the window's padding.
                window.FormBorderStyle = FormBorderStyle.None;
                if (config.RealShowBorder)
                {
                    window.Padding = new Padding(1);
                    window.Paint += (sender, e) => ControlPaint.DrawBorder(e.Graphics, window.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }
            }
            window.ShowInTaskbar = false;
            window.StartPosition = FormStartPosition.Manual;
            window.ClientSize = control.Size + window.Padding.Size;
            control.Dock = DockStyle.Fill;
            window.Controls.Add(control);
            Rectangle bounds = m_owner.RectangleToScreen(m_owner.ClientRectangle);
            window.Location = new Point(bounds.Left + (bounds.Width - window.Width) / 2, bounds.Top + (bounds.Height - window.Height) / 2);

            bool disableParent = config.RealDisableParent;
            if (disableParent)
            {
                m_owner.Enabled = false;
            }
            window.Shown += (sender, e) => shown(control);
            window.FormClosed += (sender, e) =>
            {
                if (disableParent)
                {
                    m_owner.Enabled = true;
                }
                closed(control, CloseState.Closed);
            };
            window.Show(m_owner.FindForm());
        }
    }
}
