/*
 * Validates and unpacks product keys made of five dash-separated groups. Twenty characters from a
 * 16-letter alphabet pack into 10 data bytes, and one letter gives the key type. The last four
 * characters must equal the first two bytes of the SHA-1 hash of those data bytes.
 */
using System;

internal static class ProductKeyParser
{
    public const int ProductKeyLength = 29;

    /// <summary>
    /// A character's index in this table is a 4-bit value, and two characters form one byte. For
    /// example, "BC" gives (1 &lt;&lt; 4) | 2 = 0x12.
    /// </summary>
    private static char[] chars = new char[]
    {
            'A', 'B', 'C', 'D', 'E', 'F', 'G',
            'H', 'K', 'L', 'M', 'N',
            'P', 'R', 'S', 'T'
    };

    public static bool Validate(string productKey)
    {
        char type;
        byte[] data;
        return ParseProductKey(productKey, out type, out data);
    }

    public static DateTime? ParseTypeT(byte[] data)
    {
        // Only keys whose data[8] has a low nibble of 1 carry a date; data must be the 10-byte
        // array from ParseProductKey.
        if ((data[8] & 0x0F) != 1) return null;

        // A 16-bit day count, with data[3] as the low byte and data[6] as the high byte. For
        // example, 0x10 and 0x01 give 272 days after the base date.
        int days = (data[3] | (data[6] << 8));
        return new DateTime(1990, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(days);
    }

    public static bool ParseProductKey(string productKey, out char type, out byte[] data)
    {
        type = '\0';
        data = null;
        if (productKey == null || productKey.Length != ProductKeyLength) return false;
        // Dashes must sit at 5, 11, 17 and 23; position 24 must be an uppercase letter and is the
        // type, which is kept out of the hash.
        if (productKey[5] != '-' || productKey[11] != '-' || productKey[17] != '-' || productKey[23] != '-' ||
            productKey[24] < 'A' || productKey[24] > 'Z') return false;

        byte[] keyData = new byte[10] {
            (byte)((Array.IndexOf(chars, productKey[0]) << 4) | Array.IndexOf(chars, productKey[1])),
            (byte)((Array.IndexOf(chars, productKey[2]) << 4) | Array.IndexOf(chars, productKey[3])),
            (byte)((Array.IndexOf(chars, productKey[4]) << 4) | Array.IndexOf(chars, productKey[6])),
            (byte)((Array.IndexOf(chars, productKey[7]) << 4) | Array.IndexOf(chars, productKey[8])),
            (byte)((Array.IndexOf(chars, productKey[9]) << 4) | Array.IndexOf(chars, productKey[10])),

            (byte)((Array.IndexOf(chars, productKey[12]) << 4) | Array.IndexOf(chars, productKey[13])),
            (byte)((Array.IndexOf(chars, productKey[14]) << 4) | Array.IndexOf(chars, productKey[15])),
            (byte)((Array.IndexOf(chars, productKey[16]) << 4) | Array.IndexOf(chars, productKey[18])),
            (byte)((Array.IndexOf(chars, productKey[19]) << 4) | Array.IndexOf(chars, productKey[20])),
            (byte)((Array.IndexOf(chars, productKey[21]) << 4) | Array.IndexOf(chars, productKey[22])),
        };

        byte[] signature = System.Security.Cryptography.SHA1.Create().ComputeHash(keyData);

        byte[] userSignature = new byte[] {
            (byte)((Array.IndexOf(chars, productKey[25]) << 4) | Array.IndexOf(chars, productKey[26])),
            (byte)((Array.IndexOf(chars, productKey[27]) << 4) | Array.IndexOf(chars, productKey[28])),
        };

        // Only 16 bits of the hash are compared; data stays null and type stays '\0' on failure.
        if (userSignature[0] != signature[0] || userSignature[1] != signature[1]) return false;

        type = productKey[24];
        data = keyData;
        return true;
    }
}
