using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Panel that can draw a one-pixel separator line along its bottom edge; null draws none.
    /// </summary>
    internal class MSPanel : Panel {
        private Color? _separatorColor;

        public MSPanel() {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        [DefaultValue(null)]
        public Color? SeparatorColor {
            get { return _separatorColor; }
            set {
                if (_separatorColor != value) {
                    _separatorColor = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (_separatorColor != null) {
                using (var pen = new Pen(_separatorColor.Value)) {
                    e.Graphics.DrawLine(pen, 0, ClientSize.Height - 1, ClientSize.Width, ClientSize.Height - 1);
                }
            }
        }
    }
}
