/*
 * Encodes and decodes quoted-printable data, reading the source one byte at a time. Encode keeps
 * CR LF pairs as hard line breaks and writes most other bytes as escapes of '=' plus two uppercase
 * hex digits. It also inserts '=' CR LF soft breaks to keep lines short. Decode drops soft breaks,
 * turns escapes back into bytes and, in non-strict mode, copies malformed escapes through
 * unchanged.
 */
using System;
using System.IO;
using RalviRio.Common.IO;

internal sealed class QuotedPrintableCodec : TransferEncoding2
{
    private const byte CR = 13;
    private const byte LF = 10;
    private const byte SP = 32;

    private static byte[] softLineBreak = new byte[] { (byte)'=', CR, LF }; 
    private static char[] hexChars = {
        '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
        'A', 'B', 'C', 'D', 'E', 'F',
        'a', 'b', 'c', 'd', 'e', 'f'
    };

    public override void Encode(Stream fromStream, Stream toStream)
    {
        int lineLength = 0;
        byte[] outputBuffer = new byte[3];
        int outputLength = 0;
        for (int i = fromStream.ReadByte(); i != -1; i = fromStream.ReadByte())
        {
            byte ub = (byte)i;
            bool flushNow = false;
            if (ub == CR)
            {
                int prevOutputByte = -1;
                if (outputLength > 0)
                    prevOutputByte = outputBuffer[outputLength - 1];
                // Peeks at the next byte and steps back, which needs a seekable source; at the end
                // of the stream there is nothing to step back over.
                int nL = fromStream.ReadByte();
                if (nL != -1)
                    fromStream.Seek(-1, SeekOrigin.Current);
                // A CR LF after a literal space is escaped instead of kept as a line break, e.g.
                // "a \r\n" becomes "a =0D=0A", so the space does not end up at a line end.
                if (prevOutputByte != SP && nL == LF)
                {
                    // <CR><LF>
                    outputBuffer[0] = CR;
                    outputBuffer[1] = LF;
                    outputLength = 2;
                    fromStream.ReadByte(); // consume LF;
                    flushNow = true;
                }
                else
                {
                    // =0D
                    outputBuffer[0] = (byte)'=';
                    outputBuffer[1] = (byte)'0';
                    outputBuffer[2] = (byte)'D';
                    outputLength = 3;
                }
            }
            else if (ub < SP || ub >= 0x7E || ub == (byte)'=')
            {
                outputBuffer[0] = (byte)'=';
                outputBuffer[1] = (byte)hexChars[(ub & 0xF0) >> 4];
                outputBuffer[2] = (byte)hexChars[ub & 0xF];
                outputLength = 3;
            }
            else
            {
                outputBuffer[0] = ub;
                outputLength = 1;
            }
            // The soft break is written before the token, so an escape is never split. E.g. with
            // 73 characters on the line, a 3-byte escape would reach 76, so '=' CR LF comes first.
            if (lineLength + outputLength > 75)
            {
                toStream.Write(softLineBreak, 0, 3);
                lineLength = 0;
            }
            toStream.Write(outputBuffer, 0, outputLength);
            lineLength += outputLength;
            // A hard line break starts a new line, so the count restarts after it.
            if (flushNow)
                lineLength = 0;
        }
    }

    public override void Decode(Stream fromStream, Stream toStream, bool strict)
    {
        byte[] hexBytes = new byte[2];
        for (int i = fromStream.ReadByte(); i != -1; i = fromStream.ReadByte())
        {
            if (i == '=')
            {
                // Reads the two bytes after '='; fewer arrive at the end of the stream.
                int r = fromStream.Read(hexBytes, 0, 2);
                if (r == 2)
                {
                    // '=' followed by CR LF is a soft line break and produces no output.
                    if (hexBytes[0] != CR || hexBytes[1] != LF)
                    {
                        char hi = (char)hexBytes[0];
                        char lo = (char)hexBytes[1];
                        byte dHi = HexCharToByte(hi);
                        byte dLo = HexCharToByte(lo);
                        // An invalid digit throws in strict mode; otherwise the three bytes are
                        // copied through as they were.
                        if (dHi == 255 || dLo == 255)
                        {
                            if (strict)
                            {
                                if (dHi == 255)
                                    throw new FormatException(SR.QuotedPrintableInvalidHexCharacter(hi));
                                else
                                    throw new FormatException(SR.QuotedPrintableInvalidHexCharacter(lo));
                            }
                            else
                            {
                                toStream.WriteByte((byte)i);
                                toStream.WriteByte(hexBytes[0]);
                                toStream.WriteByte(hexBytes[1]);
                            }
                        }
                        else
                        {
                            // Example: "=3D" gives 3 * 16 + 13 = 61, the byte for '='.
                            byte db = (byte)((dHi << 4) + dLo);
                            toStream.WriteByte((byte)db);
                        }
                    }
                }
                else if (r != 0)
                {
                    if (strict)
                        throw new FormatException(SR.QuotedPrintableInvalidEqNotFollowed);
                    else
                    {
                        toStream.WriteByte((byte)i);
                        if (r == 1)
                            toStream.WriteByte(hexBytes[0]);
                    }
                }
            }
            else
                toStream.WriteByte((byte)i);
        }
    }

    /// <summary>
    /// Searches the hex table. The first 16 entries map to their index, and the lowercase letters
    /// at 16 to 21 map to the index minus 6 ('a' at 16 gives 10). Anything else returns 255 as a
    /// not-a-digit marker.
    /// </summary>
    private byte HexCharToByte(char hexChar)
    {
        for (byte v = 0; v < 16; v++)
        {
            if (hexChars[v] == hexChar)
                return v;
        }
        for (byte v = 16; v < 22; v++)
        {
            if (hexChars[v] == hexChar)
                return (byte)(v - 6);
        }
        return 255;
    }
}
