/*
 * Packs a client submit time into a 40-character hex header hash and reads it back. Create keeps
 * the first 20 characters of a normalized hash, adds the marker "0000", then writes the 64-bit
 * ticks as 16 hex digits, low byte first. GetClientSubmitTime checks that marker and decodes those
 * digits as UTC. GetUids splits a hash into its 20-character prefix and either that decoded time
 * or the remaining characters.
 */
using System;
using System.Text;

internal static class ClientSubmitHeaderHash
{
    public const int OriginalChars = 20;

    /// <summary>
    /// Clears the top two bits of the decoded 64-bit value before it becomes DateTime ticks.
    /// </summary>
    private const ulong TicksMask = 0x3FFFFFFFFFFFFFFF;

    public static string Create(string originalHeaderHash, DateTime clientSubmitTime)
    {
        MessageIdAndCryptoUtil.RequireHeaderHashNormalized(originalHeaderHash);

        // ReSharper disable RedundantCast
        StringBuilder hex = new StringBuilder(40);
        hex.Append(originalHeaderHash, 0, ClientSubmitHeaderHash.OriginalChars);
        hex.Append("0000");
        long ticks = clientSubmitTime.Ticks;
        // Bytes are written low byte first: ticks 0x0102030405060708 become "0807060504030201"
        // after the first 24 characters.
        hex.Append(((byte)ticks).ToString("x2"));
        hex.Append(((byte)(ticks >> 8)).ToString("x2"));
        hex.Append(((byte)(ticks >> 16)).ToString("x2"));
        hex.Append(((byte)(ticks >> 24)).ToString("x2"));
        hex.Append(((byte)(ticks >> 32)).ToString("x2"));
        hex.Append(((byte)(ticks >> 40)).ToString("x2"));
        hex.Append(((byte)(ticks >> 48)).ToString("x2"));
        hex.Append(((byte)(ticks >> 56)).ToString("x2"));
        // ReSharper restore RedundantCast
        return hex.ToString();
    }

    public static DateTime GetClientSubmitTime(string headerHash)
    {
        MessageIdAndCryptoUtil.RequireHeaderHashNormalized(headerHash);
        // Only hashes whose characters 20 to 23 are "0000" are decoded; any other hash throws
        // FormatException.
        if (headerHash.Substring(OriginalChars, 4) != "0000")
            throw new FormatException("This is not a header hash with MAPI extensions.");
        var array = HexConverter.FromString(headerHash.Substring(24, 16));
        var lowerHalf = (uint)array[0] | ((uint)array[1] << 8) | ((uint)array[2] << 16) | ((uint)array[3] << 24);
        var upperHalf = (uint)(array[4] | (array[5] << 8) | (array[6] << 16) | (array[7] << 24));
        var ticks = ((ulong)upperHalf << 32) | lowerHalf;
        return new DateTime((long)(ticks & TicksMask), DateTimeKind.Utc);
    }

    public static void GetUids(string headerHash, bool headerHashMapi, out string uid2, out string uid3, out DateTime? mapiCst)
    {
        MessageIdAndCryptoUtil.RequireHeaderHashNormalized(headerHash);

        uid2 = headerHash.Substring(0, OriginalChars);

        if (headerHashMapi)
        {
            uid3 = null;
            mapiCst = GetClientSubmitTime(headerHash);
        }
        else
        {
            uid3 = headerHash.Substring(OriginalChars);
            mapiCst = null;
        }
    }
}
