/*
 * Passes bytes through unchanged in 4 KiB chunks and checks that they are valid seven-bit data.
 * Encoding always checks; decoding checks only in strict mode.
 */
using System;
using System.IO;
using RalviRio.Common.IO;

internal sealed class SevenBitCodec : TransferEncoding2
{
    private const int BufferSize = 0x1000; // 4 KiB

    public override void Encode(Stream fromStream, Stream toStream)
    {
        byte[] buffer = new byte[BufferSize];
        int n = fromStream.Read(buffer, 0, BufferSize);
        while (n > 0)
        {
            CheckBytes(buffer, 0, n);
            toStream.Write(buffer, 0, n);
            n = fromStream.Read(buffer, 0, BufferSize);
        }
    }

    /// <summary>
    /// Output equals input byte for byte, so the source length is the encoded length and Encode
    /// need not run.
    /// </summary>
    public override long GetEncodedLength(Stream fromStream)
    {
        return fromStream.Length;
    }

    public override void Decode(Stream fromStream, Stream toStream, bool strict)
    {
        byte[] buffer = new byte[BufferSize];
        int n = fromStream.Read(buffer, 0, BufferSize);
        while (n > 0)
        {
            if (strict)
                CheckBytes(buffer, 0, n);
            toStream.Write(buffer, 0, n);
            n = fromStream.Read(buffer, 0, BufferSize);
        }
    }

    private void CheckBytes(byte[] buffer, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            // Zero bytes and bytes above 0x7F fail; chunks before the failing one have already
            // been written.
            if (buffer[i] == 0 || buffer[i] > 0x7F)
                throw new FormatException(SR.SevenBitInvalidCharacter);
        }
    }
}
