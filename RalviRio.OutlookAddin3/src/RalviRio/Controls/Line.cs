/*
 * A non-selectable WinForms control that draws one straight line along its client area, picking
 * orientation from its shape: taller than wide gives a vertical line, otherwise a horizontal one.
 * The Far flag moves the line from the left or top edge to the right or bottom edge, and
 * PaddingWidth shortens it at both ends. Setting color, width, padding or Far invalidates the
 * control so it repaints at once, while a new texture appears only at the next repaint. OnPaint
 * builds a fresh pen each time, from the texture when one is set and otherwise from the color, and
 * disposes it afterwards.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace RalviRio.Controls
{
    internal sealed class Line : Control
    {
        private Color penColor;
        private int penWidth;
        private Image penTexture;
        private int paddingWidth;
        private bool far;

        public Line()
        {
            this.SetStyle(ControlStyles.Opaque, false);
            // ResizeRedraw is needed because the endpoints depend on the client size, so any
            // resize must repaint the whole line.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
            | ControlStyles.SupportsTransparentBackColor, true);

            // Together with TabStop below, this keeps keyboard focus from landing on a purely
            // visual line.
            this.SetStyle(ControlStyles.Selectable, false);
            
            this.TabStop = false;
            
            this.penColor = System.Drawing.Color.Black;
            this.penWidth = 1;
            this.penTexture = null;
            this.paddingWidth = 0;
        }

        public Color PenColor
        {
            get { return this.penColor; }
            set
            {
                this.penColor = value;
                this.Invalidate(); // Redraw the control.
            }
        }

        [DefaultValue(1)]
        public int PenWidth
        {
            get { return this.penWidth; }
            set
            {
                this.penWidth = value;
                this.Invalidate(); // Redraw the control.
            }
        }

        public Image PenTexture
        {
            get { return this.penTexture; }
            set
            {
                this.penTexture = value;
            }
        }

        [DefaultValue(0)]
        public int PaddingWidth
        {
            get { return this.paddingWidth; }
            set
            {
                this.paddingWidth = value;
                this.Invalidate(); // Redraw the control.
            }
        }

        [DefaultValue(false)]
        public bool Far
        {
            get { return this.far; }
            set
            {
                this.far = value;
                this.Invalidate(); // Redraw the control.
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Pen pen;
            TextureBrush textureBrush = null;
            // A texture takes precedence over PenColor, which is ignored while PenTexture is
            // non-null.
            if (this.penTexture != null)
            {
                textureBrush = new TextureBrush(this.penTexture);
                pen = new Pen(textureBrush, this.penWidth);
            }
            else
            {
                pen = new Pen(this.penColor, this.penWidth);
            }
            // A using block accepts a null resource, so in the color case only the pen is
            // disposed.
            using (textureBrush)
            {
                using (pen)
                {
                    Rectangle r = ClientRectangle;
                    Point startPoint;
                    Point endPoint;
                    // A square control falls to the else branch and gets a horizontal line.
                    if (Height > Width)
                    {
                        // For example, Width 10, PenWidth 2 and Far set give x = 10 - 2 = 8.
                        int x = this.far ? (r.Right - this.penWidth) : r.Left;
                        startPoint = new Point(x, r.Top + this.paddingWidth);
                        // With Height 50 and PaddingWidth 5, the line runs from y = 5 to y = 45.
                        endPoint = new Point(x, r.Bottom - this.paddingWidth);
                    }
                    else
                    {
                        // This mirrors the vertical case, offsetting from the bottom by the pen
                        // width when Far is set.
                        int y = this.far ? (r.Bottom - this.penWidth) : r.Top;
                        startPoint = new Point(r.Left + this.paddingWidth, y);
                        endPoint = new Point(r.Right - this.paddingWidth, y);
                    }
                    e.Graphics.DrawLine(pen, startPoint, endPoint);
                }
            }
        }
    }
}
