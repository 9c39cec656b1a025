/*
 * Declares a disposable, positioned reader over bytes. Typed reads cover single bytes, booleans,
 * signed and unsigned 16-, 32- and 64-bit integers, raw or block data, several string forms and a
 * big-integer byte array. GetBufferView returns an ArrayView<byte>. Position and Length are ints,
 * so at most int.MaxValue bytes can be addressed.
 */
using Rebex.Utils;
using System;

namespace Rebex.IO
{
  internal interface IBigEndianDataReader : IDisposable
  {
    int Length { get; }

    int Position { get; set; }

    void Ignore(int count);

    byte ReadByte();

    void ReadData(byte[] buffer, int offset, int count);

    byte[] ReadData(int count);

    byte[] ReadAll();

    bool ReadBoolean();

    long ReadInt64();

    ulong ReadUInt64();

    int ReadInt32();

    uint ReadUInt32();

    short ReadInt16();

    ushort ReadUInt16();

    byte[] ReadBlock();

    string ReadNullTerminatedString();

    string ReadString();

    string[] ReadList();

    byte[] ReadBigInt();

    string ReadRawString();

    ArrayView<byte> GetBufferView();
  }
}
