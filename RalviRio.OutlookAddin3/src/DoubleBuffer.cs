/*
 * Keeps an offscreen bitmap and its Graphics so a caller can draw into Graphics and then copy the
 * visible Size area to a target with Render. Graphics stays null until Size is first set to a
 * non-empty value.
 */
using System.Drawing;

internal sealed class DoubleBuffer {
	private Bitmap buffer;
	private Graphics graphics;
	private Size size;

	public DoubleBuffer() {
	}

	public Graphics Graphics {
		get { return this.graphics; }
	}

	public Size Size {
		get { return this.size; }
		set {
			if (this.size == value) {
				return;
			}
			this.size = value;
			if (this.buffer == null || this.buffer.Width < this.size.Width ||
				this.buffer.Height < this.size.Height) {
				// The bitmap gets 50% slack: size 200x100 gives a 300x150 bitmap. Later sizes that
				// fit reuse it, and shrinking never replaces it.
				this.buffer = new Bitmap(System.Convert.ToInt32(this.size.Width * 1.5),
					System.Convert.ToInt32(this.size.Height * 1.5));
				this.graphics = Graphics.FromImage(this.buffer);
			}
		}
	}

	public void Render(Graphics graphics, Point pt) {
		graphics.DrawImageUnscaledAndClipped(this.buffer, new Rectangle(pt, this.size));
	}
}
