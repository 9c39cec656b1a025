/*
 * A UserControl base whose test hook returns true by default and whose designer setup sets a
 * Tahoma 8.25-point font.
 */
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

namespace RalviRio.Controls {
    internal class MSUserControl : UserControl {
        public MSUserControl() {
        }

        public virtual bool __TestUserInterface() {
            return true;
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.Font = new Font("Tahoma", 8.25f);
            this.Name = "MSUserControl";
            this.ResumeLayout(false);
        }

    }
}
