/*
 * Shows a small topmost window near the mouse cursor that offers one message file to be dragged
 * out as a file drop. The static Show method creates the form, stores the file path, places the
 * form and shows it without blocking. The icon panel's mouse handlers set two flags that its Paint
 * handler reads to choose a pressed or hover background, and then the message icon is drawn
 * centered. A drag that completes as a copy closes the form, and closing it disposes it.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace RalviRio.OutlookAddin3
{
    public class AddinRestoreForm : Form
    {
        #region Construction / Destruction

        /// <summary>
        /// Runs once, before the first instance is used, so all forms share the same three
        /// renderers built from the embedded bitmaps.
        /// </summary>
        static AddinRestoreForm()
        {
            DragDropHover = new AlphaBitmapRenderer(RalviRio.OutlookAddin3.Properties.Resources.DragDropHover);
            DragDropMessageIcon = new AlphaBitmapRenderer(RalviRio.OutlookAddin3.Properties.Resources.DragDropMessageIcon);
            DragDropPressed = new AlphaBitmapRenderer(RalviRio.OutlookAddin3.Properties.Resources.DragDropPressed);
        }

        public AddinRestoreForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Returns as soon as the form is shown. The form owns its own lifetime from then on,
        /// because FormClosed disposes it.
        /// </summary>
        public static void Show(string msgFileName)
        {
            AddinRestoreForm form = new AddinRestoreForm();
            form._msgFileName = msgFileName;
            form.Disposed += form.AddinRestoreForm_Disposed;

            Point cursorPos = Cursor.Position;
            // This places the form horizontally centered under the cursor and 8 pixels below it.
            // For example, with the cursor at (500, 300) and a form 250 wide, Location becomes
            // (375, 308). This only works because StartPosition is Manual.
            cursorPos.X -= form.Width / 2;
            cursorPos.Y += 8;
            form.Location = cursorPos;

            // These replace the bracketed placeholder texts that InitializeComponent set.
            form.Text = SR.RestoreTitle;
            form.lblPrompt.Text = SR.RestorePrompt;

            form.Show();
        }

        #endregion

        #region Event callbacks

        private void AddinRestoreForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Free resources.

            Dispose();

            // The dialog has been disposed. Do not access any of its properties or methods!
        }

        private void AddinRestoreForm_Disposed(object sender, EventArgs e)
        {
        }

        private void messageIcon_MouseEnter(object sender, EventArgs e)
        {
            _mouseOverControl = true;
            messageIcon.Refresh();
        }

        private void messageIcon_MouseLeave(object sender, EventArgs e)
        {
            _mouseOverControl = false;
            messageIcon.Refresh();
        }

        /// <summary>
        /// Only the left button starts a drag. DoDragDrop does not return until the drop ends, so
        /// _mouseDown stays true and the pressed background stays painted for the whole drag.
        /// </summary>
        private void messageIcon_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            _mouseDown = true;
            // Refresh repaints at once, rather than waiting for an invalidate, so the pressed look
            // appears before the drag loop starts.
            messageIcon.Refresh();

            StringCollection fileNames = new StringCollection();
            fileNames.Add(_msgFileName);

            DataObject data = new DataObject();
            data.SetFileDropList(fileNames);

            // Only Copy is offered, so the result is either Copy when a target accepted the file,
            // or no effect when the drag was cancelled or refused.
            DragDropEffects result = DoDragDrop(data, DragDropEffects.Copy);

            _mouseDown = false;
            messageIcon.Refresh();

            // A cancelled or refused drag leaves the form open, so the user can try again.
            if (result == DragDropEffects.Copy)
            {
                Close();
            }
        }

        private void messageIcon_Paint(object sender, PaintEventArgs e)
        {
            Rectangle clientRect = messageIcon.ClientRectangle;

            // Pressed takes precedence over hover. When neither flag is set, only the icon is
            // drawn on the white background.
            if (_mouseDown)
            {
                DragDropPressed.Draw(
                    e.Graphics,
                    clientRect,
                    new Rectangle(0, 0, DragDropPressed.Width, DragDropPressed.Height),
                    3, 3, 3, 3);
            }
            else if (_mouseOverControl)
            {
                DragDropHover.Draw(
                    e.Graphics,
                    clientRect,
                    new Rectangle(0, 0, DragDropHover.Width, DragDropHover.Height),
                    3, 3, 3, 3);
            }

            // Centers the icon in the panel using integer division. For example, a 63 by 56 client
            // area with a 32 by 32 icon gives iconX = (0 + 63 - 32) / 2 = 15 and iconY = (0 + 56 -
            // 32) / 2 = 12.
            int iconX = (clientRect.Left + clientRect.Right - DragDropMessageIcon.Width) / 2;
            int iconY = (clientRect.Top + clientRect.Bottom - DragDropMessageIcon.Height) / 2;
            DragDropMessageIcon.Draw(
                e.Graphics,
                new Rectangle(iconX, iconY, DragDropMessageIcon.Width, DragDropMessageIcon.Height),
                new Rectangle(0, 0, DragDropMessageIcon.Width, DragDropMessageIcon.Height));
        }

        #endregion

        #region Member fields

        /// <summary>
        /// Static, so the renderers outlive any single form and are never disposed by it.
        /// </summary>
        private static AlphaBitmapRenderer DragDropHover;
        private static AlphaBitmapRenderer DragDropMessageIcon;
        private static AlphaBitmapRenderer DragDropPressed;

        private string _msgFileName;
        /// <summary>
        /// Set by MouseEnter and MouseLeave and read only by the Paint handler.
        /// </summary>
        private bool _mouseOverControl;
        private bool _mouseDown;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The panel is anchored to the bottom, and the label is docked to the top inside the
        /// 16-pixel padding. The handlers wired here drive all the form's behavior.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.messageIcon = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // lblPrompt
            //
            this.lblPrompt.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPrompt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrompt.Location = new System.Drawing.Point(16, 16);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(213, 78);
            this.lblPrompt.TabIndex = 1;
            this.lblPrompt.Text = "[RestorePrompt]";
            //
            // messageIcon
            //
            this.messageIcon.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.messageIcon.Location = new System.Drawing.Point(91, 97);
            this.messageIcon.Name = "messageIcon";
            this.messageIcon.Size = new System.Drawing.Size(63, 56);
            this.messageIcon.TabIndex = 3;
            this.messageIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.messageIcon_Paint);
            this.messageIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.messageIcon_MouseDown);
            this.messageIcon.MouseEnter += new System.EventHandler(this.messageIcon_MouseEnter);
            this.messageIcon.MouseLeave += new System.EventHandler(this.messageIcon_MouseLeave);
            //
            // AddinRestoreForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(245, 171);
            this.Controls.Add(this.messageIcon);
            this.Controls.Add(this.lblPrompt);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddinRestoreForm";
            this.Padding = new System.Windows.Forms.Padding(16);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "[Title]";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddinRestoreForm_FormClosed);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.Panel messageIcon;

        #endregion
    }
}
