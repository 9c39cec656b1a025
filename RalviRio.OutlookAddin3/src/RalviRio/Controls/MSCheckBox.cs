using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Check box that shows '&amp;' in its text as it is.
    /// </summary>
    internal class MSCheckBox : CheckBox {
        public MSCheckBox() {
            UseMnemonic = false;
        }

        [DefaultValue(false)]
        public new bool UseMnemonic {
            get { return base.UseMnemonic; }
            set { base.UseMnemonic = value; }
        }
    }
}
