/*
 * Paints a control's button background by cutting one of four equal-width frames from a shared
 * image strip, picked by button state, and stretching it over the whole control.
 */
using System.Drawing;
using System.Windows.Forms;

internal static class ButtonPainter {
    public static void PaintButton(Control control, Graphics graphics, Rectangle clipRect, ButtonState state) {
        // A zero-size control has nothing to paint into.
        if (control.Size.Width <= 0 || control.Size.Height <= 0) {
            return; // Minimized?
        }
        Rectangle controlRect = new Rectangle(Point.Empty, control.Size);
        AlphaBitmapRenderer isp = PictureResources.Office2007Button;
        // Integer division splits the strip into four frames: for a 200-pixel-wide image x0 is 50,
        // so Pressed reads columns 100 to 149.
        int x0 = isp.Width / 4;
        int x;
        switch (state) {
            case ButtonState.Normal:
            case ButtonState.Disabled:
                x = 0;
                break;
            case ButtonState.Tracking:
                x = x0;
                break;
            case ButtonState.Pressed:
                x = 2 * x0;
                break;
            case ButtonState.Checked:
                x = 3 * x0;
                break;
            default:
                x = 0;
                break;
        }
        Rectangle rcSrc = new Rectangle(x, 0, x0, isp.Height);
        isp.Draw(graphics, controlRect, rcSrc, 2, 2, 2, 2);
    }
}
