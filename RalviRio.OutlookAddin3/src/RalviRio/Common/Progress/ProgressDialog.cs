/*
 * Runs a caller's method while a modal progress form is shown, either directly on the UI thread or
 * asynchronously through delegate BeginInvoke, then reports the outcome to the caller of Show.
 * Show configures the form and blocks in ShowDialog. The Shown handler starts the work. Completion
 * sets _finished and closes the form, and the closing guard honours that flag. The method receives
 * the form as ProgressDialogContext so it can update status text, reveal the cancel button and
 * poll for cancellation, which SafeToCancel turns into ServerCancelledException once Cancel was
 * clicked.
 */
using System;
using System.Windows.Forms;
using RalviRio.Common.Interfaces;

namespace RalviRio.Common.Progress
{
    internal sealed class ProgressDialog : Form, ProgressDialogContext, IBackgroundTask
    {
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox activityIndicator;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblMessage2;

        private ProgressDialogMethod _method;
        private Action _invokeMethod;
        private ProgressDialogOptions _options;
        /// <summary>
        /// Set only on the synchronous path, and rethrown by Show after ShowDialog returns.
        /// </summary>
        private Exception _syncMethodException;
        /// <summary>
        /// Set by Complete. It stays null in threaded mode when a FakeCancellable cancel closed the
        /// form before the worker finished.
        /// </summary>
        private IAsyncResult _threadResult;
        private bool _cancellationRequested;
        /// <summary>
        /// Lets closes through once the work is done, and makes Complete act only once.
        /// </summary>
        private bool _finished = false;
        /// <summary>
        /// Captured in Show so a worker thread can copy its culture settings.
        /// </summary>
        private System.Threading.Thread _callingThread;


        public delegate void ProgressDialogMethod(ProgressDialogContext dialog);


        public ProgressDialog()
        {
            InitializeComponent();
            // Setting CancelButton gives the button DialogResult.Cancel, which would close the
            // modal dialog on a click past the FormClosing guard while the method still runs.
            btnCancel.DialogResult = DialogResult.None;
            ControlBox = false;
        }


        public static void Show(IWin32Window owner, ProgressDialogMethod method)
        {
            Show(owner, null, ProgressDialogOptions.None, method);
        }

        public static void Show(IWin32Window owner, ProgressDialogOptions options, ProgressDialogMethod method)
        {
            Show(owner, null, options, method);
        }

        public static void Show(IWin32Window owner, string title, ProgressDialogMethod method)
        {
            Show(owner, title, ProgressDialogOptions.None, method);
        }

        /// <summary>
        /// Every other Show overload ends here; a null title falls back to the localized default
        /// text.
        /// </summary>
        public static void Show(IWin32Window owner, string title, ProgressDialogOptions options, ProgressDialogMethod method)
        {
            using (var dialog = new ProgressDialog())
            {
                dialog.lblMessage.Text = title ?? SR.ProgressDialogDefaultTitle;
                dialog.lblMessage2.Text = null;
                dialog.btnCancel.Text = SR.ProgressDialogCancelButton;
                dialog._method = method;
                dialog._invokeMethod = dialog.InvokeMethod;
                dialog._options = options;
                dialog.AutoSize = true;
                dialog._callingThread = System.Threading.Thread.CurrentThread;

                if (owner == null)
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.ShowDialog(owner);

                // EndInvoke returns or rethrows the worker's exception. A null result means the
                // cancel path closed the dialog, and the running worker is not waited for.
                if ((options & ProgressDialogOptions.Threadsafe) == ProgressDialogOptions.Threadsafe)
                {
                    if (dialog._threadResult != null)
                        dialog._invokeMethod.EndInvoke(dialog._threadResult);
                    else
                        throw new RalviRio.Common.Interfaces.ServerCancelledException();
                }
                else
                {
                    if (dialog._syncMethodException != null)
                    {
                        ExceptionFormatter.PreserveStackTraceBeforeRethrow(dialog._syncMethodException);
                        throw dialog._syncMethodException;
                    }
                }

            }
        }

        private void InvokeMethod()
        {
            // Worker threads do not inherit the caller's culture, so it is copied before the
            // method runs.
            if(_callingThread != null && System.Threading.Thread.CurrentThread != _callingThread)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = _callingThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = _callingThread.CurrentUICulture;
            }
            using (OperationContext.Attach(this))
                _method(this);
        }

        private void TerminalProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Form.Close reports UserClosing as well, so each completion path must set _finished
            // before calling Close, or its own close would be cancelled.
            if (!_finished && e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
        }

        private void TerminalProgressDialog_Shown(object sender, EventArgs e)
        {
            if ((_options & ProgressDialogOptions.Threadsafe) == ProgressDialogOptions.Threadsafe)
                InternalStartInThread();
            else
                InternalStartSync();
        }

        private void InternalStartSync()
        {
            // Paints the labels now, because the message loop is blocked until the method returns.
            Refresh();
            try
            {
                InvokeMethod();
            }
            catch (Exception ex)
            {
                _syncMethodException = ex;
            }
            // Any exception was already captured above, so the form always closes.
            _finished = true;
            Close();
        }

        private void InternalStartInThread()
        {
            if ((_options & ProgressDialogOptions.FakeCancellable) == ProgressDialogOptions.FakeCancellable)
            {
                btnCancel.Show();
            }

            Refresh();

            // The callback runs on the worker thread, and Complete is marshalled from it to the UI
            // thread.
            _invokeMethod.BeginInvoke(InternalStartInThreadCallback, null);
        }

        private void InternalStartInThreadCallback(IAsyncResult result)
        {
            try
            {
                // If the form was already closed and disposed, for example after a fake cancel,
                // the late completion is dropped.
                ThreadUtilities.SynchronizeInvoke(this, () => Complete(result));
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// May only being accessed from UI thread.
        /// </summary>
        private void Complete(IAsyncResult result)
        {
            // Reached twice when a fake cancel precedes the worker's callback; only the first call
            // records a result.
            if (_finished)
                return;

            _finished = true;
            _threadResult = result;

            Close();
        }

        /// <summary>
        /// Cancel only raises a flag that the method must poll. With FakeCancellable, the dialog
        /// also closes at once with no result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _cancellationRequested = true;
            btnCancel.Enabled = false;

            if ((_options & ProgressDialogOptions.FakeCancellable) == ProgressDialogOptions.FakeCancellable)
                Complete(null);

        }

        void ProgressDialogContext.SafeToCancel()
        {
            if (_cancellationRequested)
                throw new RalviRio.Common.Interfaces.ServerCancelledException();
        }

        void IBackgroundTask.SafeToCancel()
        {
            if (_cancellationRequested)
                throw new RalviRio.Common.Interfaces.ServerCancelledException();
        }

        void ProgressDialogContext.ShowCancelButton()
        {
            // Called from the worker in threaded mode, so UI changes are marshalled to the form's
            // thread.
            ThreadUtilities.SynchronizeInvoke(this, () => { btnCancel.Show(); Refresh(); });
        }

        void ProgressDialogContext.SetStatusText(string text)
        {
            ThreadUtilities.SynchronizeInvoke(this, () => { lblMessage2.Text = text; Refresh(); });
        }

        bool ProgressDialogContext.CancellationRequested
        {
            get { return _cancellationRequested; }
        }

        System.ComponentModel.ISynchronizeInvoke ProgressDialogContext.SynchronizeInvoke
        {
            get { return this; }
        }

        IWin32Window ProgressDialogContext.Win32Window
        {
            get { return this; }
        }


        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.activityIndicator = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblMessage2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.activityIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(88, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // activityIndicator
            // 
            this.activityIndicator.Image = global::RalviRio.Resources.Images.ProgressIndicator;
            this.activityIndicator.Location = new System.Drawing.Point(12, 12);
            this.activityIndicator.Name = "activityIndicator";
            this.activityIndicator.Size = new System.Drawing.Size(16, 16);
            this.activityIndicator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.activityIndicator.TabIndex = 16;
            this.activityIndicator.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblMessage.Location = new System.Drawing.Point(34, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(205, 16);
            this.lblMessage.TabIndex = 15;
            this.lblMessage.Text = "[Message]";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMessage2
            // 
            this.lblMessage2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage2.AutoEllipsis = true;
            this.lblMessage2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage2.Location = new System.Drawing.Point(34, 32);
            this.lblMessage2.Name = "lblMessage2";
            this.lblMessage2.Size = new System.Drawing.Size(205, 16);
            this.lblMessage2.TabIndex = 17;
            this.lblMessage2.Text = "[Message2]";
            this.lblMessage2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressDialog
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(251, 105);
            this.Controls.Add(this.lblMessage2);
            this.Controls.Add(this.activityIndicator);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancel);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TerminalProgressDialog_FormClosing);
            this.Shown += new System.EventHandler(this.TerminalProgressDialog_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.activityIndicator)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
