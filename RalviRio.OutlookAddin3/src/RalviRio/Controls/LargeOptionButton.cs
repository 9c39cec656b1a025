/*
 * Draws a 40-unit-high button that fills its background according to the state returned by
 * CalculatePaletteState, then draws an optional bitmap icon and a single-line label, cut with an
 * ellipsis, to its right. When AppInfo.IsWhitelabel is set, background painting goes to
 * ButtonPainter and the label keeps ForeColor. Otherwise three brushes, created in the constructor
 * and released in Dispose, supply the fill, and the label turns white in the pressed, tracking and
 * checked states.
 */
using System;
using System.Drawing;
using Button = System.Windows.Forms.Button;
using System.Windows.Forms;


namespace RalviRio.Controls
{
	/// <summary>
	/// Represents a large button with an optional image and a single line of text.
	/// </summary>
	internal sealed class LargeOptionButton : CustomButton
	{
		private Brush hoverColorBrush;

		private Brush highlightColorBrush;

		private Brush normalColorBrush;

		public LargeOptionButton()
		{
			Height = 40.Apply();
			SetStyle(ControlStyles.Opaque, false);
			// With Opaque off and UserPaint on, OnPaint draws the whole face itself, and a
			// transparent BackColor is allowed.
			SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			hoverColorBrush = new SolidBrush(AppInfo.DefaultHoverColor);
			highlightColorBrush = new SolidBrush(AppInfo.DefaultHighlightColor);
			normalColorBrush = new SolidBrush(BackColor);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				highlightColorBrush?.Dispose();
				hoverColorBrush?.Dispose();
				normalColorBrush?.Dispose();
			}

			base.Dispose(disposing);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			var g = pevent.Graphics;
			var clientRectangle = ClientRectangle;
			var paletteState = CalculatePaletteState();

			// In the None state no fill is drawn; only the designer gets a gray outline, so the
			// control stays visible there.
			if (paletteState != ButtonState.None)
			{
				if (AppInfo.IsWhitelabel)
				{
					ButtonPainter.PaintButton(this, g, pevent.ClipRectangle, paletteState);
				}
				else
				{
					switch (paletteState)
					{
						case ButtonState.Tracking:
							g.FillRectangle(highlightColorBrush, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - 1, clientRectangle.Height - 1);
							break;
						case ButtonState.Pressed:
						case ButtonState.Checked:
							g.FillRectangle(hoverColorBrush, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - 1, clientRectangle.Height - 1);
							break;
						case ButtonState.Normal:
						default:
							g.FillRectangle(normalColorBrush, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - 1, clientRectangle.Height - 1);
							break;
					}
				}
			}
			else
			{
				if (DesignMode)
				{
					g.DrawRectangle(System.Drawing.Pens.Gainsboro, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - 1, clientRectangle.Height - 1);
				}
			}

			// Text starts 16 units, after Apply, from the left edge. An icon takes that spot and
			// pushes the text right by its width plus 16, so a 24-wide icon shifts it by the
			// result of Apply on 40.
			int textX = ClientRectangle.X + 16.Apply();
			if (Image is Bitmap)
			{
				Bitmap icon = ((Bitmap)Image);
				// With a client height of 40 and an icon height of 16 after Apply, imageY is (0 +
				// 40 - 16) / 2 = 12.
				int imageY = (ClientRectangle.Y + ClientRectangle.Height - icon.Height.Apply()) / 2;
				ImageDrawing.DrawImage(g, icon, textX, imageY, true);
				textX += (icon.Width + 16).Apply();
			}

			var textRectangle = clientRectangle;
			textRectangle.X = textX;
			// Leaves a right margin of 8 units, after Apply.
			textRectangle.Width = clientRectangle.Width - textRectangle.Left - 8.Apply();
			var textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

			Color foreColor;
			if (AppInfo.IsWhitelabel)
			{
				foreColor = ForeColor;
			}
			else
			{
				switch (paletteState)
				{
					case ButtonState.Pressed:
					case ButtonState.Tracking:
					case ButtonState.Checked:
						foreColor = Color.White;
						break;
					case ButtonState.Normal:
					default:
						foreColor = ForeColor;
						break;
				}
			}
			TextRenderer.DrawText(g, Text, Font, textRectangle, foreColor, textFormat);

			if (Focused && ShowFocusCues)
			{
				ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(ClientRectangle, -3, -3));
			}
		}
	}
}
