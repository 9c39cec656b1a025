using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RalviRio.Common;
using RalviRio.Core;

/// <summary>
/// Provides static helper methods that perform typical GUI related task.
/// </summary>
internal static class ControlHelpers
{
    /// <summary>
    /// Align controls vertically and set their width to the width of the container. The controls
    /// are placed at the very left and the top of the container, using all available width.
    /// </summary>
    public static void AlignControlsVertically(Control container, IEnumerable controls)
    {
        AlignControlsVertically(container, controls, true);
    }

    /// <summary>
    /// Align controls vertically. The controls are placed at the very left and the top of the
    /// container.
    /// </summary>
    /// <param name="setWidth">True to set the controls' width to the container's width and to anchor the controls
    /// to the top, left and right. False to not modify the controls' width.</param>
    public static void AlignControlsVertically(Control container, IEnumerable controls, bool setWidth)
    {
        var left = container.ClientRectangle.X;
        var top = container.ClientRectangle.Y;
        var width = container.ClientRectangle.Width;
        foreach (Control control in controls)
        {
            // The control is hidden while it is added and moved, so it does not flash at an
            // intermediate position.
            control.Visible = false;
            // Controls that already have a parent are positioned but not moved to this container.
            if (control.Parent == null)
            {
                container.Controls.Add(control);
            }
            control.Location = new Point(left, top);
            if (setWidth)
            {
                control.Width = width;
            }
            // Controls are stacked back to back with no spacing, in enumeration order.
            top += control.Height;

            if (setWidth)
            {
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            control.Visible = true;
        }
    }

    /// <summary>
    /// Align controls in columns. The controls are placed from the top of the container downwards and
    /// continue in a new column to the right when the container's height is exceeded.
    /// </summary>
    public static void AlignControlsInColumns(Control container, IEnumerable controls)
    {
        var left = container.ClientRectangle.X;
        var top = container.ClientRectangle.Y;
        var height = container.ClientRectangle.Height;
        foreach (Control control in controls)
        {
            control.Visible = false;
            if (control.Parent == null)
            {
                container.Controls.Add(control);
            }

            // A control that would overflow the height starts a new column, which is offset by
            // that control's width. Columns therefore assume controls of equal width.
            if (top + control.Height > height)
            {
                left += control.Width;
                // The new column starts at 0 rather than at the client rectangle's Y.
                top = 0;
            }

            control.Location = new Point(left, top);
            top += control.Height;

            control.Visible = true;
        }
    }

    /// <summary>
    /// Try to set the focus to the the given control. This method will catch any exceptions as
    /// some controls cannot be focused (e.g. if they're not visible) by default.
    /// This can be changed using the control's SetStyle method.
    /// </summary>
    /// <returns>
    /// True if setting the focus was successful. False if it did throw an exception.
    /// </returns>
    public static bool Focus(Control control)
    {
        try
        {
            return control.Focus();
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Create an <see cref="ImageList" /> that contains the given bitmaps scaled to
    /// the given size (in pixels) and with additional horizontal and/or vertical padding
    /// (per side).
    /// </summary>
    public static ImageList CreateImageList(int size, Padding padding, params Bitmap[] fromBitmaps)
    {
        // For example, a size of 16 with Padding(4, 1, 4, 1) gives 24x18 images.
        var totalWidth = size + padding.Left + padding.Right;
        var totalHeight = size + padding.Top + padding.Bottom;

        var list = new ImageList();
        {
            list.ColorDepth = ColorDepth.Depth24Bit;
            list.ImageSize = new Size(totalWidth, totalHeight);

            foreach (var sourceBitmap in fromBitmaps)
            {
                var newBitmap = new Bitmap(totalWidth, totalHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                using (var graphics = Graphics.FromImage(newBitmap))
                {
                    // The background is filled white and white is passed as the transparent
                    // colour, so the padding and any white source pixels render transparent.
                    graphics.FillRectangle(Brushes.White, 0, 0, totalWidth, totalHeight);
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(sourceBitmap, padding.Left, padding.Top, size, size);
                }
                list.Images.Add(newBitmap, Color.White);
            }
        }
        return list;
    }

    /// <summary>
    /// Create an <see cref="ImageList" /> containing the given bitmaps in a size appropriate
    /// for small icons (16x16 pixels) using generally accepted padding for such icons.
    /// </summary>
    public static ImageList CreateSmallImageList(params Bitmap[] fromBitmaps)
    {
        return CreateImageList(16, new Padding(4, 1, 4, 1), fromBitmaps);
    }

    public static readonly Color DefaultReadOnlyTextBoxBackgroundColor = Color.FromKnownColor(KnownColor.Control);
    public static readonly Color DefaultValidControlBackgroundColor = Color.FromKnownColor(KnownColor.Window);
    public static readonly Color DefaultInvalidControlBackgroundColor = Color.AntiqueWhite;

    /// <summary>
    /// Sets the background color of the given controls to <see cref="DefaultInvalidControlBackgroundColor" />
    /// if <paramref name="condition" /> is false, and to <see cref="DefaultValidControlBackgroundColor" /> if
    /// <paramref name="condition" /> is true.
    /// </summary>
    public static bool Validate(bool condition, params Control[] controls)
    {
        return Validate(condition, DefaultValidControlBackgroundColor, DefaultInvalidControlBackgroundColor, controls);
    }

    /// <summary>
    /// Sets the background color of the given controls to <see cref="DefaultInvalidControlBackgroundColor" />
    /// if <paramref name="condition" /> is false, and to the <paramref name="validColor"/> if
    /// <paramref name="condition" /> is true.
    /// </summary>
    public static bool Validate(bool condition, Color validColor, params Control[] controls)
    {
        return Validate(condition, validColor, DefaultInvalidControlBackgroundColor, controls);
    }

    /// <summary>
    /// Sets the background color of the given controls to the <paramref name="invalidColor"/> if
    /// <paramref name="condition" /> is false, and to the <paramref name="validColor" /> if
    /// <paramref name="condition" /> is true.
    /// </summary>
    public static bool Validate(bool condition, Color validColor, Color invalidColor, params Control[] controls)
    {
        Color targetColor = condition ? validColor : invalidColor;
        foreach (var control in controls)
        {
            control.BackColor = targetColor;
        }
        return condition;
    }

    /// <summary>
    /// Validates that all the given <see cref="TextBox"/> controls do at least contain a non-whitespace
    /// character. If not, they'll be displayed with the <see cref="DefaultInvalidControlBackgroundColor" />
    /// background color instead of the <see cref="DefaultValidControlBackgroundColor" /> one.
    /// </summary>
    public static bool ValidateNotEmpty(params TextBox[] textBoxes)
    {
        // The &= operator does not short-circuit, so every text box is recoloured even after one
        // has failed.
        bool result = true;
        foreach (var tb in textBoxes)
        {
            result &= Validate(StringUtil.Normalize(tb.Text) != null, tb);
        }
        return result;
    }

    /// <summary>
    /// Displays a message box indicating that a validation has failed.
    /// </summary>
    public static void ShowValidationFailed(IWin32Window owner)
    {
        ErrorDialog.Error(owner, SR.GuiUtilsValidationFailed);
    }

    /// <summary>
    /// Forces a <see cref="TextBox" /> control to accept only numeric input by handling the <see cref="Control.KeyPress" />
    /// event and simply discarding any non-numeric character.
    /// </summary>
    public static void ForceNumericKeyPress(KeyPressEventArgs e)
    {
        // Control characters below a space, such as backspace, are let through so editing keys
        // still work.
        if ((e.KeyChar >= ' ') && (!Char.IsDigit(e.KeyChar)))
        {
            e.Handled = true;
        }
    }
}
