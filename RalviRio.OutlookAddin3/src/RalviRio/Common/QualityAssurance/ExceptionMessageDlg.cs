/*
 * Modal error box that puts a title and message into a read-only, borderless, multi-line text box
 * and makes it taller to fit the message. OK closes the box with DialogResult.OK. The details link
 * closes it with DialogResult.Retry, and the caller must read that result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RalviRio.Common;

namespace RalviRio.Common.QualityAssurance
{
	internal sealed class ExceptionMessageDlg : Form
	{
		public ExceptionMessageDlg()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so it replaces the designer text "Report Bug".
			btnDetails.Text = SR.Details_Title + "...";
		}

		public ExceptionMessageDlg(string title, string message)
			: this()
		{
			this.Text = title;
			SetTextAndSizeDialog(message);
		}

		private void SetTextAndSizeDialog(string message)
		{
			textBox.Text = message;
			// Scales against 96 DPI, so the cap is 600 px at 96 DPI and 750 px at 120 DPI.
			float scalingFactor = (float)textBox.CreateGraphics().DpiX / 96.0F;
			int expectedWidth = (int)Math.Round(600.0F * scalingFactor);
			int expectedLineCount = textBox.GetLineFromCharIndex(message.Length) + 1;
			int currentSingleLineHeight = TextRenderer.MeasureText(message, textBox.Font, Size.Empty, TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl).Height;
			int currentHeight = textBox.Height;
			// With 10 lines of 13 px, the height is 130; that exceeds 69, so the box and the form
			// each grow by 61. The box only grows and never shrinks.
			int expectedHeight = Math.Min(expectedLineCount * currentSingleLineHeight, expectedWidth);
			if (currentHeight < expectedHeight)
			{
				textBox.Height = expectedHeight;
				this.Height += (expectedHeight - currentHeight);
			}
		}

		private void btnDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Setting DialogResult on a modal form closes it.
			DialogResult = DialogResult.Retry;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			textBox = new System.Windows.Forms.TextBox();
			btnOK = new System.Windows.Forms.Button();
			panel1 = new System.Windows.Forms.Panel();
			btnDetails = new System.Windows.Forms.LinkLabel();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// textBox
			//
			textBox.BackColor = System.Drawing.Color.White;
			textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			textBox.Location = new System.Drawing.Point(62, 28);
			textBox.Multiline = true;
			textBox.Name = "textBox";
			textBox.ReadOnly = true;
			textBox.Font = new Font("Tahoma", 8.25F);
			textBox.Size = new System.Drawing.Size(387, 69);
			textBox.TabIndex = 1;
			textBox.Text = "[Formatted Exception Message]";
			//
			// btnOK
			//
			btnOK.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			btnOK.BackColor = SystemColors.Control;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(376, 13);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(86, 23);
			btnOK.TabIndex = 0;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			//
			// panel1
			//
			panel1.BackColor = SystemColors.Control;
			panel1.Controls.Add(btnDetails);
			panel1.Controls.Add(btnOK);
			panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			panel1.Location = new System.Drawing.Point(0, 103);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(474, 48);
			panel1.TabIndex = 0;
			//
			// btnDetails
			//
			btnDetails.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			btnDetails.AutoSize = true;
			btnDetails.ForeColor = Color.FromArgb(64, 64, 64);
			btnDetails.LinkBehavior = LinkBehavior.AlwaysUnderline;
			btnDetails.LinkColor = Color.FromArgb(64, 64, 64);
			btnDetails.Location = new System.Drawing.Point(12, 18);
			btnDetails.Name = "btnDetails";
			btnDetails.Size = new System.Drawing.Size(61, 13);
			btnDetails.TabIndex = 1;
			btnDetails.TabStop = true;
			btnDetails.Text = "Report Bug";
			btnDetails.LinkClicked += new LinkLabelLinkClickedEventHandler(btnDetails_LinkClicked);
			//
			// pictureBox1
			//
			pictureBox1.Image = global::RalviRio.Resources.Icons.Error32;
			pictureBox1.Location = new System.Drawing.Point(24, 24);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size(32, 32);
			pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			pictureBox1.TabIndex = 0;
			pictureBox1.TabStop = false;
			//
			// ExceptionMessageDlg
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(474, 151);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.pictureBox1);
			this.Font = new Font("Tahoma", 8.25F);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExceptionMessageDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "[Title]";
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.LinkLabel btnDetails;
	}
}
