using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalviRio.Controls
{
	internal sealed class RibbonBottomDropShadow : Control
	{
		public RibbonBottomDropShadow()
		{
			Height = 5; // Don't use DPI-scaling in the constructor; if the control will be created inside a DPI-aware form, it will be instantiated before the DPI too.
			// The gradient spans the whole client rectangle, so every resize must repaint it.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.FixedHeight, true);
			// The strip never takes focus.
			SetStyle(ControlStyles.Selectable, false);
			TabStop = false; // just to be sure
		}

		[DefaultValue(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool TabStop
		{
			get => base.TabStop;
			// Any assigned value is ignored, so the strip can never become a tab stop.
			set => base.TabStop = false;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Height = 5; // enforce Height in case AutoScaleMode was used, which will reset Height
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			GradientPainter.DrawDropShadow(e.Graphics, ClientRectangle);
		}
	}
}
