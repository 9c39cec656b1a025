using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Link label that shows '&amp;' as it is and is underlined only while the mouse is over it.
    /// </summary>
    internal class MSLinkLabel : LinkLabel {
        public MSLinkLabel() {
            UseMnemonic = false;
            LinkBehavior = LinkBehavior.HoverUnderline;
        }

        [DefaultValue(false)]
        public new bool UseMnemonic {
            get { return base.UseMnemonic; }
            set { base.UseMnemonic = value; }
        }

        [DefaultValue(LinkBehavior.HoverUnderline)]
        public new LinkBehavior LinkBehavior {
            get { return base.LinkBehavior; }
            set { base.LinkBehavior = value; }
        }
    }
}
