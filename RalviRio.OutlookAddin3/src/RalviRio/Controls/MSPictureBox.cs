using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Picture box that never takes the focus.
    /// </summary>
    internal class MSPictureBox : PictureBox {
        public MSPictureBox() {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
