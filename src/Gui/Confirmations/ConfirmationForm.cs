using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.Toad.Gui.Confirmations
{
	/// <summary>
	/// A modal confirmation with an icon, a text, the extras given and its buttons.
	/// </summary>
	public sealed class ConfirmationForm : Form
	{
		private ConfirmationForm(ConfirmationButtons buttons, Icon icon, string caption, string text, ConfParam[] parameters)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			// Each control is placed from its own size: the icon, beside it the text and each
			// extra one below another, and under them the buttons in one row.
			const int margin = 12;
			const int gap = 6;
			PictureBox picture = new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(margin, margin) };
			Controls.Add(picture);
			List<Control> lines = new List<Control>();
			lines.Add(new Label { Text = text, AutoSize = true });
			foreach (ConfParam parameter in parameters)
			{
				ConfExtra extra = parameter as ConfExtra;
				if (extra != null)
				{
					lines.Add(extra.Control ?? new Label { Text = extra.Text, AutoSize = true });
				}
			}
			int top = margin;
			int right = picture.Right;
			foreach (Control line in lines)
			{
				Size preferred = line.PreferredSize;
				line.Bounds = new Rectangle(picture.Right + margin, top, Math.Max(line.Width, preferred.Width), Math.Max(line.Height, preferred.Height));
				Controls.Add(line);
				top = line.Bottom + gap;
				right = Math.Max(right, line.Right);
			}

			List<Button> buttonRow = new List<Button>();
			if (buttons == ConfirmationButtons.OnlyYesNoCancel)
			{
				buttonRow.Add(new Button { Text = "&Yes", DialogResult = DialogResult.Yes });
				buttonRow.Add(new Button { Text = "&No", DialogResult = DialogResult.No });
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				buttonRow.Add(cancel);
				CancelButton = cancel;
			}
			int rowWidth = 0;
			int rowHeight = 0;
			foreach (Button button in buttonRow)
			{
				rowWidth += button.Width + (rowWidth == 0 ? 0 : gap);
				rowHeight = Math.Max(rowHeight, button.Height);
			}
			top = Math.Max(top, picture.Bottom + gap) + gap;
			ClientSize = new Size(Math.Max(right, margin + rowWidth) + margin, top + rowHeight + margin);
			int left = ClientSize.Width - margin - rowWidth;
			foreach (Button button in buttonRow)
			{
				button.Location = new Point(left, top);
				Controls.Add(button);
				left = button.Right + gap;
			}
		}

		/// <summary>
		/// Shows the confirmation modally and returns the button chosen.
		/// </summary>
		public static DialogResult Show(ConfirmationButtons buttons, Icon icon, string caption, string text, params ConfParam[] parameters)
		{
			using (ConfirmationForm form = new ConfirmationForm(buttons, icon, caption, text, parameters))
			{
				DialogResult result = form.ShowDialog();
				// The extras' controls belong to the caller, so they are not disposed with the form.
				foreach (ConfParam parameter in parameters)
				{
					ConfExtra extra = parameter as ConfExtra;
					if (extra != null && extra.Control != null)
					{
						extra.Control.Parent = null;
					}
				}
				return result;
			}
		}
	}
}
