using System;
using System.Windows.Forms;

namespace RalviRio.Controls {
    /// <summary>
    /// Button that can be disabled for a number of seconds, counting them down in its text, e.g.
    /// "Sign in (5)". When the time is up the text is restored and the button is enabled only if
    /// the given condition holds.
    /// </summary>
    internal class DisableableButton : BrandableButton {
        private Timer _timer;
        private int _secondsLeft;
        private string _originalText;
        private Func<bool> _enableCondition;

        public void DisableFor(int seconds, Func<bool> enableCondition) {
            DisableCounter();
            _originalText = Text;
            _secondsLeft = seconds;
            _enableCondition = enableCondition;
            Enabled = false;
            UpdateCounterText();

            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        /// <summary>
        /// Stops a running countdown and restores the text; Enabled is left as it is.
        /// </summary>
        public void DisableCounter() {
            if (_timer == null) {
                return;
            }

            _timer.Dispose();
            _timer = null;
            Text = _originalText;
        }

        private void Timer_Tick(object sender, EventArgs e) {
            _secondsLeft--;
            if (_secondsLeft > 0) {
                UpdateCounterText();
                return;
            }

            DisableCounter();
            Enabled = _enableCondition == null || _enableCondition();
        }

        private void UpdateCounterText() {
            Text = _originalText + " (" + _secondsLeft + ")";
        }

        protected override void Dispose(bool disposing) {
            if (disposing && _timer != null) {
                _timer.Dispose();
                _timer = null;
            }

            base.Dispose(disposing);
        }
    }
}
