/*
 * Static GDI+ helpers that draw a bitmap at a point, centred in a rectangle, or tiled over a
 * clipped area, and that measure text without padding. Several of them set the passed bitmap's
 * resolution before drawing, which changes how large it comes out.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Contains some drawing functions
/// </summary>
internal static class ImageDrawing {
	/// <summary>
	/// Draws a bitmap
	/// </summary>
	/// <param name="applyDpi">
	/// Stretch image to DPI of graphic context?
	/// </param>
	public static void DrawImage(Graphics g, Bitmap bitmap, int x, int y, bool applyDpi) {
		// With applyDpi the resolution is set to 96, and DrawImageUnscaled draws at physical size,
		// so the image is scaled by DpiX/96 (twice as large at 192 dpi). Otherwise it is set to
		// the device DPI and drawn one pixel per device pixel. Either way the caller's bitmap
		// keeps the new resolution.
		if (applyDpi) {
			bitmap.SetResolution(96, 96);
		}
		else {
			bitmap.SetResolution(g.DpiX, g.DpiY);
		}
		g.DrawImageUnscaled(bitmap, x, y);
	}

	/// <summary>
	/// Draws a bitmap
	/// </summary>
	/// <param name="applyDpi">
	/// Stretch image to DPI of graphic context?
	/// </param>
	public static void DrawImage(Graphics g, Bitmap bitmap, int x, int y, bool applyDpi, Rectangle srcRect) {
		if (applyDpi) {
			bitmap.SetResolution(96, 96);
		}
		else {
			bitmap.SetResolution(g.DpiX, g.DpiY);
		}
		g.DrawImage(bitmap, x, y, srcRect, GraphicsUnit.Pixel);
	}

	public static void DrawImage(Graphics g, Bitmap bitmap, Rectangle rect) {
		// Centres the bitmap: for rect (10,10,40,20) and a 16x16 bitmap, x = 10 + 12 = 22 and y =
		// 10 + 2 = 12. A larger bitmap gets a negative offset and overhangs evenly.
		int x = rect.Left + (rect.Width - bitmap.Width) / 2;
		int y = rect.Top + (rect.Height - bitmap.Height) / 2;
		DrawImage(g, bitmap, x, y, false);
	}

	public static void DrawBackgroundImage(Graphics g, Bitmap bitmap, Rectangle destRect) {
		// The existing clip is saved and restored at the end, so tiles that overrun destRect are
		// cut off without affecting later drawing.
		Region clip = g.Clip;
		g.SetClip(destRect);
		bitmap.SetResolution(g.DpiX, g.DpiY);

		int w = bitmap.Width;
		int h = bitmap.Height;
		int x;
		int y = destRect.Y;
		int right = destRect.Right;
		int bottom = destRect.Bottom;
		// Tiles from the top-left corner in steps of the bitmap size. Because the loops use <=,
		// for a width of 90 and a tile width of 30 they draw at x = 0, 30, 60 and 90, and the clip
		// hides the last column.
		while (y <= bottom) {
			x = destRect.X;
			while (x <= right) {
				g.DrawImageUnscaled(bitmap, x, y);
				x += w;
			}
			y += h;
		}

		g.Clip = clip;
	}

	public static void DrawBackgroundImage(Graphics g, Bitmap bitmap, Rectangle destRect, Rectangle srcRect) {
		Region clip = g.Clip;
		g.SetClip(destRect);
		bitmap.SetResolution(g.DpiX, g.DpiY);

		// Here the step is the source rectangle's size, so only that part of the bitmap repeats.
		int w = srcRect.Width;
		int h = srcRect.Height;
		int x;
		int y = destRect.Y;
		int right = destRect.Right;
		int bottom = destRect.Bottom;
		while (y <= bottom) {
			x = destRect.X;
			while (x <= right) {
				g.DrawImage(bitmap, x, y, srcRect, GraphicsUnit.Pixel);
				x += w;
			}
			y += h;
		}

		g.Clip = clip;
	}

	/// <summary>
	/// NoPrefix keeps '&amp;' as a literal character, and NoPadding leaves out the extra side
	/// margins.
	/// </summary>
	public static Size MeasureText(IDeviceContext dc, string text, Font font) {
		return TextRenderer.MeasureText(dc, text, font, Size.Empty,
			TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
	}
}
