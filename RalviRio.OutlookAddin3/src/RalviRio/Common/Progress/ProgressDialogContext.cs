using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Common.Progress
{
    /// <summary>
    /// What a method run by ProgressDialog.Show sees of its dialog.
    /// </summary>
    internal interface ProgressDialogContext
    {
        /// <summary>
        /// Throws ServerCancelledException once the user asked to cancel.
        /// </summary>
        void SafeToCancel();

        void ShowCancelButton();

        void SetStatusText(string text);

        bool CancellationRequested { get; }

        ISynchronizeInvoke SynchronizeInvoke { get; }

        IWin32Window Win32Window { get; }
    }
}
