/*
 * A Button that records hover, left-button press and Space-key state in protected flags and adds a
 * Checked toggle. CalculatePaletteState turns those flags, Enabled and focus into one ButtonState
 * that derived controls can paint from.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Controls {
	internal class CustomButton : Button {
		protected bool flagMouseOver;
		protected bool flagMousePressed;
		protected bool flagSpacePressed;
		private bool _checked;

		public CustomButton() {
		}

		/// <summary>
		/// Invalidates only on an actual change, so the control repaints in its new state.
		/// </summary>
		[DefaultValue(false)]
		public bool Checked {
			get { return this._checked; }
			set {
				if (this._checked == value) {
					return;
				}
				this._checked = value;
				this.Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e) {
			this.flagMouseOver = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e) {
			this.flagMouseOver = false;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs mevent) {
			if (mevent.Button == MouseButtons.Left) {
				this.flagMousePressed = true;
			}
			base.OnMouseDown(mevent);
		}

		protected override void OnMouseMove(MouseEventArgs mevent) {
			// While a mouse button is held, hover is recomputed from the pointer position, so
			// dragging off the control drops the pressed look before release.
			if (mevent.Button != MouseButtons.None) {
				this.flagMouseOver = this.ClientRectangle.Contains(mevent.Location);
			}
			base.OnMouseMove(mevent);
		}

		protected override void OnMouseUp(MouseEventArgs mevent) {
			if (mevent.Button == MouseButtons.Left) {
				this.flagMousePressed = false;
			}
			base.OnMouseUp(mevent);
		}

		protected override void OnKeyDown(KeyEventArgs kevent) {
			if (kevent.KeyCode == Keys.Space) {
				this.flagSpacePressed = true;
			}
			base.OnKeyDown(kevent);
		}

		protected override void OnKeyUp(KeyEventArgs kevent) {
			if (kevent.KeyCode == Keys.Space) {
				this.flagSpacePressed = false;
			}
			base.OnKeyUp(kevent);
		}

		/// <summary>
		/// Disabled wins over every other state. Space held, or hover with a press or Checked,
		/// gives Pressed. Hover or visible focus gives Tracking, and Checked alone gives Pressed.
		/// Example: a checked button that is focused, shows focus cues and has no mouse over it
		/// gives Tracking, not Pressed.
		/// </summary>
		protected ButtonState CalculatePaletteState() {
			if (!Enabled) {
				return ButtonState.Disabled;
			}
			if (this.flagSpacePressed || (this.flagMouseOver && (this.flagMousePressed || this.Checked))) {
				return ButtonState.Pressed;
			}
			if (this.flagMouseOver || (this.Focused && this.ShowFocusCues)) {
				return ButtonState.Tracking;
			}
			if (this.Checked) {
				return ButtonState.Pressed;
			}
			return ButtonState.Normal;
		}
	}
}
