/*
 * Strips a string down to ASCII, replacing each character ASCII cannot encode with the given
 * replacement text.
 */
using System;

internal static class AsciiConverter
{
    public static string ConvertToASCII(string str, string replacementFallback)
    {
        if (replacementFallback == null)
            throw new ArgumentNullException("replacementFallback");
        if (str == null)
            return null;
        // The shared ASCII instance is read-only, so it has to be cloned before its encoder
        // fallback can be set.
        System.Text.Encoding ascii = (System.Text.Encoding)System.Text.Encoding.ASCII.Clone();
        ascii.EncoderFallback = new System.Text.EncoderReplacementFallback(replacementFallback);
        return ascii.GetString(ascii.GetBytes(str));
    }
}
