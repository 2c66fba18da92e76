using System;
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
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			FlowLayoutPanel content = new FlowLayoutPanel();
			content.FlowDirection = FlowDirection.TopDown;
			content.AutoSize = true;
			content.Padding = new Padding(8);
			content.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize });
			content.Controls.Add(new Label { Text = text, AutoSize = true });
			foreach (ConfParam parameter in parameters)
			{
				ConfExtra extra = parameter as ConfExtra;
				if (extra != null)
				{
					content.Controls.Add(extra.Control ?? new Label { Text = extra.Text, AutoSize = true });
				}
			}

			FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
			buttonPanel.AutoSize = true;
			if (buttons == ConfirmationButtons.OnlyYesNoCancel)
			{
				buttonPanel.Controls.Add(new Button { Text = "&Yes", DialogResult = DialogResult.Yes });
				buttonPanel.Controls.Add(new Button { Text = "&No", DialogResult = DialogResult.No });
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				buttonPanel.Controls.Add(cancel);
				CancelButton = cancel;
			}
			content.Controls.Add(buttonPanel);
			Controls.Add(content);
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
