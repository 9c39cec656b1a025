using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RalviRio.Core;

namespace RalviRio.Controls {

    /// <summary>
    /// Sends the cue banner and margin settings to the native edit control, and sends them again
    /// whenever the handle is recreated. The Win32 window does not keep them across a rebuild.
    /// </summary>
    internal class MSTextBox : TextBox {

        private string _cueBanner;
        private bool _cueBannerShowWhenFocused;
        private bool _multilineMarginsRemoved;

        /// <summary>
        /// Obtains or sets the text displayed in the text box when it is empty and the control is not focused.
        /// </summary>
        [DefaultValue(null)]
        public string CueBanner {
            get { return _cueBanner; }
            set {
                // An empty banner is stored as null, so setting "" and setting null count as the
                // same value and neither sends a redundant message.
                if (value == string.Empty) {
                    value = null;
                }
                if (_cueBanner != value) {
                    _cueBanner = value;
                    InternalSetCueBanner();
                }
            }
        }

        /// <summary>
        /// Obtains or sets a value indicating whether the cue banner text is shown when the control
        /// is focused, provided the control contents are empty.
        /// </summary>
        [DefaultValue(false)]
        public bool CueBannerShowWhenFocused {
            get { return _cueBannerShowWhenFocused; }
            set {
                if (_cueBannerShowWhenFocused != value) {
                    _cueBannerShowWhenFocused = value;
                    InternalSetCueBanner();
                }
            }
        }

        /// <summary>
        /// Obtains the normalized text of the <see cref="T:System.Windows.Forms.TextBox" /> control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TextNormalized {
            get {
                return StringUtil.Normalize(Text);
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            InternalSetCueBanner();
            InternalMaybeRemoveMultilineMargins();
        }

        /// <summary>
        /// Before the handle exists this does nothing. OnHandleCreated sends the stored value
        /// later, so the properties can be set at any time.
        /// </summary>
        private void InternalSetCueBanner() {
            if (IsHandleCreated && Win32.IsWindows) {
                // wParam 1 keeps the banner visible while the control has focus. A null banner is
                // sent as "", which clears it.
                Win32.SendMessage(Handle, Win32.EM_SETCUEBANNER, _cueBannerShowWhenFocused ? new IntPtr(1) : IntPtr.Zero, _cueBanner ?? String.Empty);
            }
        }

        private void InternalMaybeRemoveMultilineMargins() {
            if (_multilineMarginsRemoved && Win32.IsWindows) {
                Win32.SendMessage(Handle, Win32.EM_SETMARGINS, Win32.EC_LEFTMARGIN | Win32.EC_RIGHTMARGIN, 0);
            }
        }

        /// <summary>
        /// Removes the default margins on a multiline text box.
        /// </summary>
        /// <remarks>
        /// This must be called before the multiline text box is first shown.
        /// </remarks>
        public void RemoveMultilineMargins() {
            // The flag is what makes the margin removal survive handle recreation and font
            // changes. Once set it is never cleared.
            _multilineMarginsRemoved = true; // We actually do this when the window handle is re-created, which is why we remember the value here
            InternalMaybeRemoveMultilineMargins();
        }

        #region Overrides

        protected override void WndProc(ref Message m) {
            // WM_SETFONT resets the edit control's margins. That is why they are removed again,
            // after the base handler has applied the font.
            if (m.Msg == 0x0030 /* WM_SETFONT */ && _multilineMarginsRemoved) {
                base.WndProc(ref m);
                InternalMaybeRemoveMultilineMargins();
            } else {
                base.WndProc(ref m);
            }
        }

        #endregion

        private static class Win32 {

            /// <summary>
            /// Cue banners and margins are messages of the Windows edit control; elsewhere
            /// (Mono on Linux) there is no user32 to send them to.
            /// </summary>
            internal static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

            internal const int EM_SETCUEBANNER = 0x1501;
            internal const int EM_SETMARGINS = 0x00D3;
            internal const int EC_LEFTMARGIN = 0x0001;
            internal const int EC_RIGHTMARGIN = 0x0002;

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, String lParam);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        }
    }

}
