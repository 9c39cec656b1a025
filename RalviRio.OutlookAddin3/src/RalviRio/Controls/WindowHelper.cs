using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Window helpers for the add-in's forms.
    /// </summary>
    internal static class WindowHelper {
        /// <summary>
        /// Brings the form back in front of other applications (e.g. after the web browser had
        /// the focus): restores it from the task bar, raises it above other windows and activates it.
        /// </summary>
        public static void ApplicationBringToFront(Form form) {
            if (form.WindowState == FormWindowState.Minimized) {
                form.WindowState = FormWindowState.Normal;
            }

            bool topMost = form.TopMost;
            form.TopMost = true;
            form.TopMost = topMost;
            form.Activate();
        }
    }
}
