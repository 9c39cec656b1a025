/*
 * Dashboard elements that keep a list of child controls, each paired with an optional callback
 * giving its preferred size. DashboardRow fills that list with an optional progress bar followed
 * by a text label, both wired to the same click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace RalviRio.Controls.Dashboard
{
    class DashboardContainerElement : DashboardElement
    {
        /// <summary>
        /// Callback that returns a size for a child control; a null callback is stored when none is
        /// given.
        /// </summary>
        public delegate Size ControlPreferredSizeDelegate(Control control);

        /// <summary>
        /// Controls in the order they were added, kept beside this element's own Controls
        /// collection.
        /// </summary>
        protected List<KeyValuePair<Control, ControlPreferredSizeDelegate>> _controls;

        internal DashboardContainerElement(DashboardContext context)
            : base(context)
        {
            _controls = new List<KeyValuePair<Control, ControlPreferredSizeDelegate>>();
        }

        public void AddControl(Control control)
        {
            AddControl(control, null);
        }

        public void AddControl(Control control, ControlPreferredSizeDelegate preferredSize)
        {
            _controls.Add(new KeyValuePair<Control, ControlPreferredSizeDelegate>(control, preferredSize));
            this.Controls.Add(control);
            this.InvalidateLayout();
        }

        /// <summary>
        /// Removes only the controls tracked in _controls from Controls, so other child controls
        /// stay.
        /// </summary>
        internal void Clear()
        {
            foreach (var pair in _controls)
            {
                this.Controls.Remove(pair.Key);
            }
            _controls.Clear();
            this.InvalidateLayout();
        }

        protected virtual Rectangle LayoutRectangle { get => this.ClientRectangle; }
    }

    sealed class DashboardRow : DashboardLabeledControlList
    {
        private Label _textLabel;
        private MSProgressBar _progressBar;

        /// <summary>
        /// The progress bar is created only when progressPercentage has a value; a null value gives
        /// a text-only row.
        /// </summary>
        public DashboardRow(DashboardContext context, string description, string text, EventHandler onClick, int? progressPercentage, bool hot)
            : base(context, description, onClick)
        {
            // Layout is suspended while both children are added, so layout is not run once for
            // each AddControl.
            this.SuspendLayout();

            _progressBar = null;
            if (progressPercentage.HasValue)
            {
                _progressBar = new MSProgressBar();
                _progressBar.Value = progressPercentage.Value;
                _progressBar.Hot = hot;
                if (onClick != null)
                {
                    _progressBar.Click += onClick;
                    _progressBar.Cursor = Cursors.Hand;
                }
                // The lambda reads _textLabel when it is called, not when it is created, so the
                // label must exist before this size is first requested.
                AddControl(_progressBar, _ => new Size(DpiScaling.Apply(100), _textLabel.PreferredHeight));
            }

            _textLabel = new Label();
            _textLabel.AutoEllipsis = true;
            _textLabel.Text = text;
            _textLabel.UseMnemonic = false;
            ConfigureLinkHandler(_textLabel, onClick, false);
            AddControl(_textLabel);

            this.ResumeLayout();
        }

        public string Text
        {
            get
            {
                return _textLabel.Text;
            }

            set
            {
                _textLabel.Text = value;
            }
        }

        public int ProgressPercentage
        {
            get
            {
                // Returns -1 when the row has no progress bar. The setter then ignores any value.
                return (_progressBar != null) ? _progressBar.Value : -1;
            }

            set
            {
                if (_progressBar != null)
                {
                    _progressBar.Value = value;
                }
            }
        }
    }
}
