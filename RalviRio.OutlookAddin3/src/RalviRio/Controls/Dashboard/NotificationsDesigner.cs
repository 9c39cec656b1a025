/*
 * Dashboard layout helpers. DashboardContext hands out DPI-scaled column offsets for a
 * DashboardControl. DashboardMessage is a horizontal row holding an optional icon and a text label
 * that share one click handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RalviRio.Controls.Dashboard;

internal sealed class DashboardContext {
    public DashboardControl Dashboard { get; private set; }

    internal DashboardContext(DashboardControl dashboard) {
        this.Dashboard = dashboard;
    }

    /// <summary>
    /// Only columns 0 and 1 exist, at scaled offsets 32 and 200; any other index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal int GetColumnPadding(int column) {
        switch (column) {
            case 0: return DpiScaling.Apply(32);
            case 1: return DpiScaling.Apply(200);
            default: throw new ArgumentOutOfRangeException("column");
        }
    }

    /// <summary>
    /// Width is the gap to the next column's offset. Column 0 gives the scaled 200 minus the scaled
    /// 32. Column 1 throws, because column 2 has no offset.
    /// </summary>
    internal int GetColumnWidth(int column) {
        return GetColumnPadding(column + 1) - GetColumnPadding(column);
    }
}

namespace RalviRio.Controls.Dashboard {
    internal sealed class DashboardMessage : DashboardHorizontalContainer {
        private Label _textLabel;
        private PictureBox _imageBox;

        public Label TextLabel {
            get { return _textLabel; }
            set { _textLabel = value; }
        }

        public PictureBox Image {
            get { return _imageBox; }
            set { _imageBox = value; }
        }

        public DashboardMessage(DashboardContext context, Image image, string message, EventHandler onClick)
            : base(context) {
            // Layout is suspended while both children are added and resumed once at the end.
            this.SuspendLayout();

            // The icon is added before the label and gets a fixed scaled 16 by 16 size from the
            // callback; the click handler and hand cursor are attached only when one is given.
            if (image != null) {
                _imageBox = new PictureBox();
                _imageBox.Image = image;
                _imageBox.SizeMode = PictureBoxSizeMode.Zoom;
                if (onClick != null) {
                    _imageBox.Click += onClick;
                    _imageBox.Cursor = Cursors.Hand;
                }

                AddControl(_imageBox, (control) => new Size(DpiScaling.Apply(16), DpiScaling.Apply(16)));
            }

            _textLabel = new Label();
            _textLabel.AutoEllipsis = true;
            _textLabel.Text = message;
            // With UseMnemonic off, an ampersand in the message is shown as typed instead of
            // marking an access key.
            _textLabel.UseMnemonic = false;

            ConfigureLinkHandler(_textLabel, onClick, false);

            AddControl(_textLabel);

            this.ResumeLayout();
        }
    }
}
