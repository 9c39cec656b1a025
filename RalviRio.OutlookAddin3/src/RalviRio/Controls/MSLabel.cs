using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Label that shows '&amp;' as it is, since its texts are often user data such as user names.
    /// </summary>
    internal class MSLabel : Label {
        public MSLabel() {
            UseMnemonic = false;
        }

        [DefaultValue(false)]
        public new bool UseMnemonic {
            get { return base.UseMnemonic; }
            set { base.UseMnemonic = value; }
        }
    }
}
