using System;
using System.Windows.Forms;
using RalviRio.Common.Types;

namespace RalviRio.Common
{
    /// <summary>
    /// Message boxes for errors, exceptions, information and yes/no questions, titled with the
    /// application's name.
    /// </summary>
    internal static class ErrorDialog
    {
        public static void Error(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, AppInfo.GetFullAppName(false), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the exception's message, with the messages of its inner exceptions below it.
        /// </summary>
        public static void Exception(IWin32Window owner, Exception ex)
        {
            string message = ex.Message;

            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                message += Environment.NewLine + Environment.NewLine + inner.Message;
            }

            Error(owner, message);
        }

        public static void Information(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, AppInfo.GetFullAppName(false), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public static bool Confirm(IWin32Window owner, string message)
        {
            return MessageBox.Show(owner, message, AppInfo.GetFullAppName(false), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
