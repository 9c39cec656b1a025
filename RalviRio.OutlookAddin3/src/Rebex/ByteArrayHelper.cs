using System;
using System.Collections.Generic;

namespace Rebex
{
    /// <summary>
    /// Provides various static methods to manipulate and combine byte arrays.
    /// </summary>
    /// <remarks>
    /// <para>
    /// In .NET, it is very common to represent the data as an array of bytes. This class provides most
    /// common manipulations over those arrays that are usually needed for cryptographic operations.
    /// </para>
    /// <para>
    /// In addition, this class provides helper methods for byte-level datatype conversions. Some
    /// cryptographic protocols require the data in <b>big-endian</b> format - which is not common
    /// for .NET applications (which use <b>little-endian</b> format instead). Using this helper,
    /// conversions are well readable and perform good.
    /// </para>
    /// </remarks>
    static class ByteArrayHelper
    {
        /// <summary>
        /// Converts an array of bytes to a 32bit signed integer. Default endianness is little.
        /// </summary>
        public static int ReadInt32LE(byte[] b, int offset)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt32(b, offset);
            }
            return (b[offset++] << 24) |
                    (b[offset++] << 16) |
                    (b[offset++] << 8) |
                    (b[offset]);
        }

        /// <summary>
        /// Reads 0 to 4 little-endian bytes as an unsigned value, with missing high bytes taken as
        /// zero; any other count throws.
        /// </summary>
        public static UInt32 ReadUInt32LEPartial(byte[] a, int offset, int count)
        {
            switch (count)
            {
                case 0:
                    return 0;

                case 1:
                    return a[offset];

                case 2:
                    return a[offset] + (UInt32)(a[offset + 1] << 8);

                case 3:
                    return a[offset] + (UInt32)(a[offset + 1] << 8) + (UInt32)(a[offset + 2] << 16);

                case 4:
                    return ReadUInt32LE(a, offset);

                default:
                    throw new ArgumentException();
            }
        }


        public static UInt32 ReadUInt32LE(byte[] b, int index)
        {
            return (UInt32)ReadInt32LE(b, index);
        }


        public static Int64 ReadInt64LE(byte[] a, int offset)
        {
            if (BitConverter.IsLittleEndian)
                return BitConverter.ToInt64(a, offset);

            // The low word is cast to uint before it becomes a long, so no sign extension
            // reaches the upper bits.
            Int64 lower = (uint)(a[offset + 0] | (a[offset + 1] << 8) | (a[offset + 2] << 16) | (a[offset + 3] << 24));
            // The high word is cast to uint before the shift so that sign extension of the int
            // does not spill into the upper bits.
            return ((Int64)((uint)(a[offset + 4] | (a[offset + 5] << 8) | (a[offset + 6] << 16) | (a[offset + 7] << 24))) << 32) | lower;
        }


        public static UInt64 ReadUInt64LE(byte[] a, int offset)
        {
            return (UInt64)ReadInt64LE(a, offset);
        }


        /// <summary>
        /// Reads up to 8 little-endian bytes. For counts 5 to 7, the extra bytes become the high
        /// part. For example, count 6 combines the first four bytes with bytes 4 and 5 shifted left
        /// by 32. A count above 8 reads only 8 bytes.
        /// </summary>
        public static UInt64 ReadUInt64LEPartial(byte[] a, int offset, int count)
        {
            // A negative count goes to ReadUInt32LEPartial, which throws for it.
            if (count < 4)
                return ReadUInt32LEPartial(a, offset, count);

            if (count == 4)
                return ReadUInt32LE(a, offset);

            if (count < 8)
                return (UInt64)ReadUInt32LE(a, offset) | ((ulong)ReadUInt32LEPartial(a, offset + 4, count - 4) << 32);

            return ReadUInt64LE(a, offset);
        }


        /// <summary>
        /// Converts the specified integer to an byte array in a little endian byte order.
        /// </summary>
        public static void WriteLE(int num, byte[] target, int index)
        {
            if (BitConverter.IsLittleEndian)
            {
                target[index++] = (byte)num;
                target[index++] = (byte)(num >> 8);
                target[index++] = (byte)(num >> 16);
                target[index] = (byte)(num >> 24);
                return;
            }
            target[index++] = (byte)(num >> 24);
            target[index++] = (byte)(num >> 16);
            target[index++] = (byte)(num >> 8);
            target[index] = (byte)num;
        }


        /// <summary>
        /// Leading zero bytes in the specified array are removed.
        /// </summary>
        public static byte[] Trim(byte[] source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // The same array is returned when it starts with a nonzero byte; a new array is made
            // only when trimming is needed.
            if (source.Length == 0 || source[0] == 0)
            {
                for (int i = 0; i < source.Length; i++)
                    if (source[i] != 0)
                    {
                        int length = Math.Max(1, source.Length - i);
                        byte[] result = new byte[length];
                        Array.Copy(source, i, result, 0, length);

                        return result;
                    }

                // An input that is empty or all zeros becomes a single zero byte, never an empty
                // array.
                return new byte[1];
            }

            return source;
        }


        /// <summary>
        /// Leading zero bytes in the specified array are removed. The length of the result is guaranteed to be in the specified range.
        /// </summary>
        public static byte[] Trim(byte[] source, int minLength, int maxLength, Func<string, Exception> createException)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // An input whose length is exactly minLength is returned unchanged, even with leading
            // zeros, and is not checked against maxLength.
            if (source.Length == minLength)
                return source;

            // The first nonzero byte marks where the significant part starts. The result is
            // left-padded with zeros up to minLength, or as long as the significant part when that
            // is longer.
            for (int i = 0; i < source.Length; i++)
                if (source[i] != 0)
                {
                    int trimmedLength = Math.Max(1, source.Length - i);
                    if (trimmedLength > minLength)
                    {
                        // When no createException is given, the failure is reported as an
                        // InvalidOperationException.
                        if (trimmedLength > maxLength)
                        {
                            if (createException == null)
                                createException = (string message) => new InvalidOperationException(message);
                            throw createException(StringUtil.Format("The integer does not fit into the specified number of bytes ({0}, {1}).", trimmedLength, maxLength));
                        }
                        minLength = trimmedLength;
                    }

                    byte[] result = new byte[minLength];
                    // The significant bytes are right-aligned. For example, source 00 00 12 34
                    // with minLength 3 gives 00 12 34.
                    Array.Copy(source, i, result, minLength - trimmedLength, trimmedLength);

                    return result;
                }

            // An input that is all zeros, or empty, yields minLength zero bytes.
            return new byte[minLength];
        }


        /// <summary>
        /// Length of the specified data block without leading zeros.
        /// </summary>
        public static int GetTrimmedLength(byte[] source)
        {
            if (source == null)
                return 0;
            for (int i = 0; i < source.Length; i++)
                if (source[i] != 0)
                    return Math.Max(1, source.Length - i);

            // An array that is all zeros or empty still counts as one byte long, which matches
            // what Trim returns.
            return 1;
        }


        /// <summary>
        /// Pads the byte array with leading zeros, if necessary.
        /// </summary>
        public static byte[] Pad(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length == 0)
                return new byte[1];

            // A set high bit would make the big-endian value read as negative, so one leading zero
            // is added.
            if (value[0] >= 0x80)
                return Pad(value, value.Length + 1);

            return value;
        }


        /// <summary>
        /// Pads the byte array with leading zeros so the resulting array length is at least the specified number.
        /// </summary>
        /// <param name="value">Value to pad. Preferably in big endian byte order.</param>
        /// <param name="minimumLength">Minimum length of the resulting byte array.</param>
        /// <returns>
        /// The padded array, or the original array if no padding has been needed.
        /// </returns>
        public static byte[] Pad(byte[] value, int minimumLength)
        {
            if (value.Length >= minimumLength)
                return value;

            byte[] result = new byte[minimumLength];
            value.CopyTo(result, minimumLength - value.Length);

            return result;
        }


        /// <summary>
        /// Normalize byte representation of a possitive integer (removes sign byte safely).
        /// </summary>
        public static byte[] NormalizePositiveBigInt(byte[] value)
        {
            if (value.Length == 0)
                return new byte[1];

            byte val_first = value[0];
            // A set high bit would read as negative, so one zero sign byte is prepended. For
            // example, 80 01 gives 00 80 01.
            if (val_first >= 0x80)
            {
                byte[] result = new byte[value.Length + 1];
                value.CopyTo(result, 1);

                return result;
            }

            if (val_first > 0)
                return value;

            // The first byte is zero, so the code looks for the first nonzero byte. One zero is
            // kept in front of it when that byte has its high bit set, so the value still reads as
            // positive. For example, 00 00 80 gives 00 80 and 00 00 05 gives 05.
            for (int i = 1; i < value.Length; i++)
            {
                val_first = value[i];
                if (val_first != 0)
                {
                    if (val_first >= 0x80)
                    {
                        // A value like 00 80 is already in minimal positive form, so the same
                        // array is returned.
                        if (i == 1)
                            return value;
                        i--;
                    }

                    byte[] result = new byte[value.Length - i];
                    Array.Copy(value, i, result, 0, result.Length);

                    return result;
                }
            }

            // A value that is empty or all zeros becomes a single zero byte.
            return new byte[1];
        }


        public static byte[] Normalize(byte[] value, int requiredLength)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (requiredLength < 0)
                throw new ArgumentOutOfRangeException("requiredLength");

            // A positive value means there are extra leading bytes to drop, a negative value means
            // zeros are added in front, and zero means the value is returned unchanged.
            int trimmedLength = value.Length - requiredLength;
            if (trimmedLength > 0)
            {
                // Only leading zero bytes may be dropped; a nonzero byte among them means the
                // value does not fit in requiredLength.
                for (int i = 0; i < trimmedLength; i++)
                    if (value[i] != 0)
                        throw new ArgumentException(
                            StringUtil.Format("Value is too long. Expected {0}, got {1}.", requiredLength, value.Length));

                byte[] result = new byte[requiredLength];
                Array.Copy(value, trimmedLength, result, 0, result.Length);

                return result;
            }
            else if (trimmedLength < 0)
            {
                byte[] result = new byte[requiredLength];
                // The value is right-aligned. For example, 12 34 with requiredLength 4 gives 00 00
                // 12 34.
                Array.Copy(value, 0, result, -trimmedLength, value.Length);
                return result;
            }

            // trimmedLength == 0
            return value;
        }


        /// <summary>
        /// Concatenates specified data buffers.
        /// </summary>
        public static byte[] Concat(params byte[][] arrays)
        {
            // Every element must be non-null; a null element throws while the total length is
            // summed.
            int length = 0;
            foreach (byte[] i in arrays)
                length += i.Length;

            byte[] result = new byte[length];
            length = 0;

            foreach (byte[] i in arrays)
            {
                // Empty arrays are skipped; copying zero bytes would not change the result.
                if (i.Length != 0)
                {
                    Array.Copy(i, 0, result, length, i.Length);
                    length += i.Length;
                }
            }

            return result;
        }


        /// <summary>
        /// Concatenates two byte arrays.
        /// </summary>
        public static byte[] Concat(byte[] array1, byte[] array2)
        {
            int l1 = array1.Length;
            int l2 = array2.Length;

            byte[] result = new byte[l1 + l2];
            array1.CopyTo(result, 0);
            array2.CopyTo(result, l1);

            return result;
        }


        /// <summary>
        /// Compares two byte arrays.
        /// </summary>
        public static bool Compare(byte[] a, byte[] b)
        {
            if (a == null && b == null)
                return true;

            if (a == null || b == null)
                return false;

            if (a.Length != b.Length)
                return false;

            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Compares two byte arrays.
        /// </summary>
        public static bool Compare(byte[] array1, int offset1, byte[] array2, int offset2, int count)
        {
            if ((array1 == null) && (array2 == null))
                return true;

            if ((array1 == null) || (array2 == null))
                return false;

            // The buffers are checked only after the null tests, so two null arrays compare equal
            // whatever the offsets and count are.
            Common.CheckBuffer(array1, offset1, count);
            Common.CheckBuffer(array2, offset2, count);

            for (int i = 0; i < count; i++)
                if (array1[offset1++] != array2[offset2++])
                    return false;

            return true;
        }

        /// <summary>
        /// Compares two byte arrays in constant time.
        /// </summary>
        public static bool CompareConstantTime(byte[] array1, int offset1, byte[] array2, int offset2, int count)
        {
            // Two null arrays count as equal and one null array as unequal; these checks return
            // early, before any byte is read.
            if ((array1 == null) && (array2 == null))
                return true;

            if ((array1 == null) || (array2 == null))
                return false;

            Common.CheckBuffer(array1, offset1, count);
            Common.CheckBuffer(array2, offset2, count);

            // The loop has no early exit, so it always visits all count byte pairs whether or not
            // a mismatch was already found; result only records that some pair differed.
            Boolean result = false;
            for (int i = 0; i < count; i++)
                result |= (array1[offset1++] != array2[offset2++]);

            return !result;
        }


        /// <summary>
        /// Copy the entire buffer to the new buffer.
        /// </summary>
        public static byte[] Clone(this byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            return (byte[])buffer.Clone();
        }


        /// <summary>
        /// Copy the specified part of the buffer to the new buffer.
        /// </summary>
        public static byte[] Clone(this byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            Common.CheckBuffer(buffer, offset, count);

            byte[] output = new byte[count];
            Array.Copy(buffer, offset, output, 0, count);

            return output;
        }


        /// <summary>
        /// Copies the specified paret of the buffer to the new buffer and returns the original one if it is complete.
        /// </summary>
        public static byte[] CloneUnlessWhole(byte[] buffer, int offset, int count)
        {
            // The caller's array is handed back without a copy only when the range covers the
            // whole buffer, so changes to the result then reach the caller's array.
            if (offset == 0)
            {
                if (buffer == null)
                    throw new ArgumentNullException("buffer");

                if (buffer.Length == count)
                    return buffer;
            }

            // Clone also rejects a null buffer when offset is nonzero.
            return Clone(buffer, offset, count);
        }


        /// <summary>
        /// Returns true if the arrays are the same and the input starts before output and extends past the output start.
        /// </summary>
        public static bool IsForwardOverlap(byte[] input, int inOffset, byte[] output, int outOffset, int count)
        {
            // A range that starts at or after the output start can be processed forwards even when
            // it shares the array, so it does not count here.
            return input == output && inOffset < outOffset && inOffset + count > outOffset;
        }


        /// <summary>
        /// XOR of two sequences of bytes. Output can overlap any of the input arrays.
        /// </summary>
        public static void Xor(byte[] X, int offsetX, byte[] Y, int offsetY, byte[] output, int offset, int count)
        {
            // Copying forward would overwrite input bytes that are still to be read when the
            // output starts inside a source range, so that case goes from the end backwards. An
            // output that starts at or before the input can be copied forward.
            if (IsForwardOverlap(X, offsetX, output, offset, count) ||
                IsForwardOverlap(Y, offsetY, output, offset, count))
            {
                XorFastBackward(X, offsetX, Y, offsetY, output, offset, count);
            }
            else
            {
                XorFastForward(X, offsetX, Y, offsetY, output, offset, count);
            }
        }


        /// <summary>
        /// XOR of two sequences of bytes (faster, not handling overlap).
        /// </summary>
        private static void XorFastForward(byte[] X, int offsetX, byte[] Y, int offsetY, byte[] output, int offset, int count)
        {
            // Four bytes are XORed per pass as one int, and the tail loop handles the remaining 0
            // to 3 bytes. For count = 7 there is one block of four, then three single bytes.
            while (count >= 4)
            {
                var ax = (X[offsetX++]) | (X[offsetX++] << 8) | (X[offsetX++] << 16) | (X[offsetX++] << 24);
                var ay = (Y[offsetY++]) | (Y[offsetY++] << 8) | (Y[offsetY++] << 16) | (Y[offsetY++] << 24);
                var az = ax ^ ay;

                output[offset++] = (byte)(az);
                output[offset++] = (byte)(az >> 8);
                output[offset++] = (byte)(az >> 16);
                output[offset++] = (byte)(az >> 24);

                count -= 4;
            }
            while (count-- > 0)
                output[offset++] = (byte)(X[offsetX++] ^ Y[offsetY++]);
        }


        /// <summary>
        /// XOR of two sequences of bytes from the end backwards (handles forward overlap).
        /// </summary>
        private static void XorFastBackward(byte[] X, int offsetX, byte[] Y, int offsetY, byte[] output, int offset, int count)
        {
            // All three positions move to the last byte of their range. From there every index
            // goes down, so a byte is written only after the bytes below it in the source have
            // been read.
            offsetX += count - 1;
            offsetY += count - 1;
            offset += count - 1;

            while (count >= 4)
            {
                // Bytes are gathered from the highest address down and written back in the same
                // order, so each output byte is still the XOR of the matching input bytes. For
                // count = 5, the first pass handles offsets 4..1 and the tail handles offset 0.
                var ax = (X[offsetX--]) | (X[offsetX--] << 8) | (X[offsetX--] << 16) | (X[offsetX--] << 24);
                var ay = (Y[offsetY--]) | (Y[offsetY--] << 8) | (Y[offsetY--] << 16) | (Y[offsetY--] << 24);
                var az = ax ^ ay;

                output[offset--] = (byte)(az);
                output[offset--] = (byte)(az >> 8);
                output[offset--] = (byte)(az >> 16);
                output[offset--] = (byte)(az >> 24);

                count -= 4;
            }
            while (count-- > 0)
                output[offset--] = (byte)(X[offsetX--] ^ Y[offsetY--]);
        }


        /// <summary>
        /// Converts a 16bit signed integer to a byte array in big endian byte order.
        /// </summary>
        public static void WriteInt16(byte[] buffer, int offset, Int16 value)
        {
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)(value & 0xff);
        }

        /// <summary>
        /// Converts a 16bit unsigned integer to a byte array in big endian byte order.
        /// </summary>
        public static void WriteUInt16(byte[] buffer, int offset, UInt16 value)
        {
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)(value & 0xff);
        }


        /// <summary>
        /// Converts a 32bit signed integer to a byte array in big endian byte order.
        /// </summary>
        public static void WriteInt32(byte[] buffer, int offset, Int32 value)
        {
            buffer[offset++] = (byte)((value >> 24) & 0xff);
            buffer[offset++] = (byte)((value >> 16) & 0xff);
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)(value & 0xff);
        }


        /// <summary>
        /// Converts a 32bit unsigned integer to a byte array in little endian byte order.
        /// </summary>
        public static void WriteUInt32LE(byte[] buffer, int offset, UInt32 value)
        {
            buffer[offset++] = (byte)(value & 0xff);
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)((value >> 16) & 0xff);
            buffer[offset++] = (byte)((value >> 24) & 0xff);
        }


        /// <summary>
        /// Converts a 64bit signed integer to a byte array in big endian byte order.
        /// </summary>
        public static void WriteInt64(byte[] buffer, int offset, Int64 value)
        {
            buffer[offset++] = (byte)((value >> 56) & 0xff);
            buffer[offset++] = (byte)((value >> 48) & 0xff);
            buffer[offset++] = (byte)((value >> 40) & 0xff);
            buffer[offset++] = (byte)((value >> 32) & 0xff);
            buffer[offset++] = (byte)((value >> 24) & 0xff);
            buffer[offset++] = (byte)((value >> 16) & 0xff);
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)(value & 0xff);
        }

        public static void WriteUInt64LE(byte[] buffer, int offset, UInt64 value)
        {
            buffer[offset++] = (byte)(value & 0xff);
            buffer[offset++] = (byte)((value >> 8) & 0xff);
            buffer[offset++] = (byte)((value >> 16) & 0xff);
            buffer[offset++] = (byte)((value >> 24) & 0xff);
            buffer[offset++] = (byte)((value >> 32) & 0xff);
            buffer[offset++] = (byte)((value >> 40) & 0xff);
            buffer[offset++] = (byte)((value >> 48) & 0xff);
            buffer[offset++] = (byte)((value >> 56) & 0xff);
        }

        /// <summary>
        /// Converts a byte array (in big endian byte order) to a 16bit signed integer.
        /// </summary>
        public static Int16 ReadInt16(byte[] buffer, int offset)
        {
            // Bytes are combined from most significant to least significant; the final cast keeps
            // the low 16 bits.
            uint result = buffer[offset];
            for (int i = 1; i < sizeof(Int16); i++)
                result = (result << 8) | buffer[++offset];
            return (Int16)result;
        }


        /// <summary>
        /// Converts a byte array (in big endian byte order) to a 16bit unsigned integer.
        /// </summary>
        public static UInt16 ReadUInt16(byte[] buffer, int offset)
        {
            uint result = buffer[offset];
            for (int i = 1; i < sizeof(UInt16); i++)
                result = (result << 8) | buffer[++offset];
            return (UInt16)result;
        }


        /// <summary>
        /// Converts a byte array (in big endian byte order) to a 32bit signed integer.
        /// </summary>
        public static Int32 ReadInt32(byte[] buffer, int offset)
        {
            uint result = buffer[offset];
            for (int i = 1; i < sizeof(Int32); i++)
                result = (result << 8) | buffer[++offset];
            return (Int32)result;
        }


        /// <summary>
        /// Converts a byte array (in big endian byte order) to a 64bit signed integer.
        /// </summary>
        public static Int64 ReadInt64(byte[] buffer, int offset)
        {
            // Building the value in a ulong avoids sign issues while shifting; the cast back to
            // Int64 keeps all 64 bits.
            ulong result = buffer[offset];
            for (int i = 1; i < sizeof(Int64); i++)
                result = (result << 8) | buffer[++offset];
            return (Int64)result;
        }


        /// <summary>
        /// Returns true if the provided byte array is Nothing or has zero length.
        /// </summary>
        public static bool IsNullOrEmpty(byte[] value)
        {
            return (value == null || value.Length == 0);
        }
    }
}
