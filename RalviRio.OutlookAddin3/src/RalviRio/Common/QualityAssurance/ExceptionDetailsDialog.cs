using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalviRio.Common.QualityAssurance
{
	/// <summary>
	/// Shows a full exception report (environment, exception chain, stack traces) read-only, so the
	/// user can read it or copy it into a support request.
	/// </summary>
	internal sealed class ExceptionDetailsDialog : Form
	{
		private readonly TextBox textBox;
		private readonly Button btnCopy;
		private readonly Button btnClose;

		public ExceptionDetailsDialog(string report)
		{
			Text = "Details";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = true;
			ClientSize = new Size(640, 420);

			textBox = new TextBox();
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.WordWrap = false;
			textBox.Font = new Font(FontFamily.GenericMonospace, 8.25F);
			textBox.Text = report ?? string.Empty;
			textBox.Dock = DockStyle.Fill;

			btnCopy = new Button();
			btnCopy.Text = "Copy";
			btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCopy.Size = new Size(86, 23);
			btnCopy.Click += delegate { Clipboard.SetText(textBox.Text.Length == 0 ? " " : textBox.Text); };

			btnClose = new Button();
			btnClose.Text = "OK";
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnClose.Size = new Size(86, 23);

			var panel = new Panel();
			panel.Dock = DockStyle.Bottom;
			panel.Height = 40;
			btnClose.Location = new Point(ClientSize.Width - btnClose.Width - 12, 9);
			btnCopy.Location = new Point(btnClose.Left - btnCopy.Width - 6, 9);
			panel.Controls.Add(btnCopy);
			panel.Controls.Add(btnClose);

			Controls.Add(textBox);
			Controls.Add(panel);
			AcceptButton = btnClose;
			CancelButton = btnClose;
		}
	}
}
