using System;
using System.Text;

/// <summary>
///     Helper class to convert byte[] to its hexadecimal string representation (lowercase) and vice versa
/// </summary>
internal static class HexConverter
{
    /// <summary>
    ///     Converts the provided array to its hexadecimal string representation, e.g., 1fa233
    /// </summary>
    public static string ToString(byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }
        else
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    ///     Tries to convert the provided string to a byte array containing the hex values
    /// </summary>
    public static byte[] FromString(string str)
    {
        if (str == null)
        {
            return null;
        }
        // Each byte needs two hex digits, so an odd length cannot be decoded.
        if ((str.Length % 2) != 0)
        {
            throw new FormatException();
        }
        var result = new byte[str.Length / 2];
        for (int i = 0; i < str.Length / 2; i++)
        {
            int index1 = Array.IndexOf(hexChars, str[i * 2]);
            int index2 = Array.IndexOf(hexChars, str[(i * 2) + 1]);
            // invalid value, we're done
            if ((index1 == -1) || (index2 == -1))
            {
                throw new FormatException();
            }
            // the hexChars array contains the lower case characters for 0 to 15, followed by the upper case characters for 10 to 15
            // calculate the correct values: e.g., the index 10 is 10, the index 16 is also 10
            if (index1 > 15)
            {
                index1 -= 6;
            }
            if (index2 > 15)
            {
                index2 -= 6;
            }
            result[i] = (byte)((index1 << 4) + index2);
        }
        return result;
    }

    public static bool Compare(byte[] array1, byte[] array2)
    {
        if ((array1 == null) && (array2 == null))
        {
            return true;
        }
        if ((array1 == null) || (array2 == null))
        {
            return false;
        }
        if (array1.Length != array2.Length)
        {
            return false;
        }
        for (int i = 0; i < array1.Length; i++)
        {
            if (array1[i] != array2[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A null element inside arrays throws a NullReferenceException while the total length is
    /// summed.
    /// </summary>
    public static byte[] Combine(params byte[][] arrays)
    {
        if (arrays == null)
        {
            throw new ArgumentNullException("arrays");
        }

        int totalBytes = 0;
        foreach (byte[] array in arrays)
        {
            totalBytes += array.Length;
        }
        byte[] result = new byte[totalBytes];
        int totalCopied = 0;
        foreach (byte[] array in arrays)
        {
            Buffer.BlockCopy(array, 0, result, totalCopied, array.Length);
            totalCopied += array.Length;
        }
        return result;
    }

    /// <summary>
    /// Buffer.BlockCopy throws when offset plus count exceeds the source length.
    /// </summary>
    public static byte[] GetBytes(byte[] sourceArray, int offset, int count)
    {
        if (sourceArray == null)
        {
            throw new ArgumentNullException("sourceArray");
        }

        byte[] result = new byte[count];
        Buffer.BlockCopy(sourceArray, offset, result, 0, count);
        return result;
    }

    static readonly char[] hexChars = new char[] {
        '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
        'a', 'b', 'c', 'd', 'e', 'f',
        'A', 'B', 'C', 'D', 'E', 'F',
    };
}
