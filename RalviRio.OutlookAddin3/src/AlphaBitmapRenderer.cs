using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using RalviRio.Core;

/// <summary>
/// Provides an abstraction for a fast, alpha-translucency supporting bitmap suitable for use in a System.Drawing.Graphics context.
/// </summary>
internal sealed class AlphaBitmapRenderer : IDisposable
{
	private Bitmap _bitmap;
	private IntPtr _gdiBitmap;
	private IntPtr _gdiBitmapDC;
	private int _width;
	private int _height;
	private Color _upperLeftPixelColor;

	public AlphaBitmapRenderer(Bitmap bitmap)
	{
		if (bitmap == null)
		{
			throw new ArgumentNullException("bitmap");
		}

		// AlphaBlend needs 32-bit ARGB, so other formats are redrawn into a new ARGB bitmap of the
		// same size and resolution.
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
		{
			// The converted copy is owned and later disposed here; the caller's original bitmap is
			// not.
			Bitmap oldBitmap = bitmap;
			bitmap = new Bitmap(oldBitmap.Width, oldBitmap.Height, PixelFormat.Format32bppArgb);
			bitmap.SetResolution(oldBitmap.HorizontalResolution, oldBitmap.VerticalResolution);

			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.DrawImageUnscaled(oldBitmap, 0, 0, oldBitmap.Width, oldBitmap.Height);
			}
		}

		_bitmap = bitmap;
		_width = bitmap.Width;
		_height = bitmap.Height;
		// Reading pixel (0, 0) throws for an empty bitmap, so width and height must be at least 1.
		_upperLeftPixelColor = bitmap.GetPixel(0, 0);

		// A fully transparent background keeps the alpha channel in the GDI bitmap.
		_gdiBitmap = bitmap.GetHbitmap(Color.FromArgb(0));

		// create device context for our offscreen GDI bitmap
		IntPtr screenDC = NativeGdi.GetDC(IntPtr.Zero);
		_gdiBitmapDC = NativeGdi.CreateCompatibleDC(screenDC);
		NativeGdi.ReleaseDC(IntPtr.Zero, screenDC);

		// and select our GDI bitmap into this DC
		NativeGdi.SelectObject(_gdiBitmapDC, _gdiBitmap);
	}

	/// <summary>
	/// The DC is deleted before the bitmap, because a bitmap that is still selected into a DC
	/// cannot be deleted.
	/// </summary>
	public void Dispose()
	{
		if (_gdiBitmapDC != IntPtr.Zero)
		{
			NativeGdi.DeleteDC(_gdiBitmapDC);
			_gdiBitmapDC = IntPtr.Zero;
		}
		if (_gdiBitmap != IntPtr.Zero)
		{
			NativeGdi.DeleteObject(_gdiBitmap);
			_gdiBitmap = IntPtr.Zero;
		}

		DisposeHelper.DisposeAndNull<Bitmap>(ref _bitmap);
	}

	public int Width
	{
		get { return _width; }
	}

	public int Height
	{
		get { return _height; }
	}

	public Color UpperLeftPixelColor
	{
		get { return _upperLeftPixelColor; }
	}
	
	/// <summary>
	/// Draws this alpha bitmap to the specified Graphics context.
	/// </summary>
	/// <param name="g">The Graphics context into which to draw.</param>
	/// <param name="dest">A System.Drawing.Rectangle structure that specifies the location and size of the output image.</param>
	/// <param name="source">A System.Drawing.Rectangle structure that specifies the portion of the image to draw.</param>
	public void Draw(Graphics g, Rectangle dest, Rectangle source)
	{
		// Constant alpha 255 leaves per-pixel alpha alone, and AlphaFormat 1 tells AlphaBlend the
		// source carries its own alpha channel.
		NativeGdi.BlendFunction blendFunction = new NativeGdi.BlendFunction();
		blendFunction.BlendOp = 0;
		blendFunction.BlendFlags = 0;
		blendFunction.SourceConstantAlpha = 255;
		blendFunction.AlphaFormat = 1;

		// The HDC must be released before the Graphics object is used again, or later drawing on
		// it fails.
		IntPtr destDC = g.GetHdc();
		NativeGdi.AlphaBlend(destDC, dest.X, dest.Y, dest.Width, dest.Height, _gdiBitmapDC, source.X, source.Y, source.Width, source.Height, blendFunction);
		g.ReleaseHdc(destDC);
	}

	/// <summary>
	/// Draws this alpha bitmap to the specified Graphics context, scaled differently on its "edges".
	/// </summary>
	/// <param name="g">The Graphics context into which to draw.</param>
	/// <param name="dest">A System.Drawing.Rectangle structure that specifies the location and size of the output image.</param>
	/// <param name="source">A System.Drawing.Rectangle structure that specifies the portion of the image to draw.</param>
	/// <param name="borderLeft">The width of the left border.</param>
	/// <param name="borderTop">The height of the top border.</param>
	/// <param name="borderRight">The width of the right border.</param>
	/// <param name="borderBottom">The height of the bottom border.</param>
	public void Draw(Graphics g, Rectangle dest, Rectangle source, int borderLeft, int borderTop, int borderRight, int borderBottom)
	{
		NativeGdi.BlendFunction blendFunction = new NativeGdi.BlendFunction();
		blendFunction.BlendOp = 0;
		blendFunction.BlendFlags = 0;
		blendFunction.SourceConstantAlpha = 255;
		blendFunction.AlphaFormat = 1;

		IntPtr destDC = g.GetHdc();

		// The top and bottom edges are drawn even when the side borders are 0; the center is
		// always drawn. Borders wider than the rectangle give negative sizes.
		if (borderTop > 0)
		{
			// upper left corner
			if (borderLeft > 0)
			{
				NativeGdi.AlphaBlend(
					destDC, dest.X, dest.Y, borderLeft, borderTop,
					_gdiBitmapDC, source.X, source.Y, borderLeft, borderTop,
					blendFunction
				);
			}

			// top edge
			NativeGdi.AlphaBlend(
				destDC, dest.X + borderLeft, dest.Y, dest.Width - borderLeft - borderRight, borderTop,
				_gdiBitmapDC, source.X + borderLeft, source.Y, source.Width - borderLeft - borderRight, borderTop,
				blendFunction
			);

			// upper right corner
			if (borderRight > 0)
			{
				NativeGdi.AlphaBlend(
					destDC, dest.Right - borderRight, dest.Y, borderRight, borderTop,
					_gdiBitmapDC, source.Right - borderRight, source.Y, borderRight, borderTop,
					blendFunction
				);
			}
		}

		// left edge
		if (borderLeft > 0)
		{
			NativeGdi.AlphaBlend(
				destDC, dest.X, dest.Y + borderTop, borderLeft, dest.Height - borderTop - borderBottom,
				_gdiBitmapDC, source.X, source.Y + borderTop, borderLeft, source.Height - borderTop - borderBottom,
				blendFunction
			);
		}

		// center
		NativeGdi.AlphaBlend(
			destDC, dest.X + borderLeft, dest.Y + borderTop, dest.Width - borderLeft - borderRight, dest.Height - borderTop - borderBottom,
			_gdiBitmapDC, source.X + borderLeft, source.Y + borderTop, source.Width - borderLeft - borderRight, source.Height - borderTop - borderBottom,
			blendFunction
		);

		// right edge
		if (borderRight > 0)
		{
			NativeGdi.AlphaBlend(
				destDC, dest.Right - borderRight, dest.Y + borderTop, borderRight, dest.Height - borderTop - borderBottom,
				_gdiBitmapDC, source.Right - borderRight, source.Y + borderTop, borderRight, source.Height - borderTop - borderBottom,
				blendFunction
			);
		}

		if (borderBottom > 0)
		{
			// lower left corner
			if (borderLeft > 0)
			{
				NativeGdi.AlphaBlend(
					destDC, dest.X, dest.Bottom - borderBottom, borderLeft, borderBottom,
					_gdiBitmapDC, source.X, source.Bottom - borderBottom, borderLeft, borderBottom,
					blendFunction
				);
			}

			// bottom edge
			NativeGdi.AlphaBlend(
				destDC, dest.X + borderLeft, dest.Bottom - borderBottom, dest.Width - borderLeft - borderRight, borderBottom,
				_gdiBitmapDC, source.X + borderLeft, source.Bottom - borderBottom, source.Width - borderLeft - borderRight, borderBottom,
				blendFunction
			);

			// lower right corner
			if (borderRight > 0)
			{
				NativeGdi.AlphaBlend(
					destDC, dest.Right - borderRight, dest.Bottom - borderBottom, borderRight, borderBottom,
					_gdiBitmapDC, source.Right - borderRight, source.Bottom - borderBottom, borderRight, borderBottom,
					blendFunction
				);
			}
		}

		g.ReleaseHdc(destDC);
	}

	/// <summary>
	/// Native GDI functions used for alpha blending.
	/// </summary>
	private static class NativeGdi
	{
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("msimg32.dll")]
		public static extern bool AlphaBlend(IntPtr hdcDest, int nXDest, int nYDest, int nWidthDst, int nHeightDst, IntPtr hdcSrc, int nXSrc, int nYSrc, int nWidthSrc, int nHeightSrc, BlendFunction blendFunction);

		/// <summary>
		/// Pack 1 matches the four-byte native blend structure, whose fields are in this exact
		/// order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct BlendFunction
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}
	}
}
