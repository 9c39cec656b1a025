/*
 * Reads the desktop's horizontal DPI once in the static constructor, falls back to 96 on any
 * failure, and keeps the ratio to 96 for scaling designer pixel sizes.
 */
using System;
using System.Runtime.InteropServices;

internal static class DpiScaling {
    public const float Designer = 96f;
    public static float Current;
    public static float Factor;

    static DpiScaling() {
        try {
            using (var g = System.Drawing.Graphics.FromHwnd(GetDesktopWindow())) {
                Current = g.DpiX;
            }
        }
        catch {
            Current = Designer;
        }
        Factor = Current / Designer;
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr GetDesktopWindow();

    public static int Apply(int value) {
        // At 144 DPI Factor is 1.5, so 22 becomes 33.
        return (int)Math.Round(value * Factor);
    }
}
