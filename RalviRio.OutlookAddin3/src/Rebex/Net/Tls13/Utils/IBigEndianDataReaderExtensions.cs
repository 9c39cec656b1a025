using System;
using System.Collections.Generic;
using Rebex.IO;
using Rebex.Net.Misc;
using Rebex.Utils;

using IOPacketStream = Rebex.IO.PacketStream;

namespace Rebex.Net.Tls13.Utils
{
	static class IBigEndianDataReaderExtensions
	{
		private const int UINT24_BYTES_COUNT = 3;  
		public static UInt24 ReadUint24(this IBigEndianDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			// Holds the three wire bytes plus a fourth byte that stays zero, so the buffer can be
			// read as a 32-bit integer.
			byte[] array = new byte[UINT24_BYTES_COUNT + 1];
			reader.ReadData(array, 0, UINT24_BYTES_COUNT);
			array[UINT24_BYTES_COUNT] = 0; //Ensure the last byte is zero for the postponed step below.
			// Only the first three bytes are reversed, which leaves the zero byte as the most
			// significant one on little-endian hosts. For example, the wire bytes 01 02 03 become
			// 03 02 01 00, which reads as 0x010203.
			if (BitConverter.IsLittleEndian) Array.Reverse(array, 0, array.Length - 1);
			return (UInt24)BitConverter.ToUInt32(array, 0);
		}

		public static ArrayView<byte> SafeReadData(this IBigEndianDataReader reader, int bytesCount)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			// A zero count returns the shared empty array without calling the reader at all.
			return bytesCount == 0 ? Tls13CommonConstants.EMPTY_ARRAY : reader.ReadData(bytesCount);
		}

		/// <summary>
		/// This method reads a consecutive numberOfElements of items using readItemFunc.
		/// Existence of the number of items is not guarantied. That means that calls to readItemFunc may throw
		///   PacketStreamException if there are not enough bytes in the received packet.
		/// </summary>
		/// <typeparam name="TITem">The type of item of the collection.</typeparam>
		/// <param name="readItemFunc">Reading a single item method, that is called for each item read.</param>
		/// <param name="numberOfElements">Number of items to be returned.</param>
		/// <returns>A collection of items of TITem type obtained by using readItemFunc.</returns>
		public static TITem[] ReadArray<TITem>(this IBigEndianDataReader reader, Func<IBigEndianDataReader, TITem> readItemFunc, int numberOfElements)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			// Zero elements is allowed and yields an empty array. A negative count fails before
			// anything is read.
			if (numberOfElements < 0) throw new ArgumentOutOfRangeException("numberOfElements");
			TITem[] result = new TITem[numberOfElements];
			for (int i = 0; i < numberOfElements; i++)
			{
				result[i] = readItemFunc(reader);
			}
			return result;
		}

		public static bool IsPositionAtEnd(this IBigEndianDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			return reader.Position == reader.Length;
		}

		public static string ReadAsciiString(this IBigEndianDataReader reader, int length)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			if (length < 0) throw new ArgumentOutOfRangeException("length");
			// Checks the remaining bytes up front, so a short packet throws PacketStreamException
			// and the position is not advanced.
			if (length > reader.Length - reader.Position) throw new PacketStreamException("Not enough data available.");
			ArrayView<byte> bufferView = reader.GetBufferView();
			ArrayView<byte> arrayView = bufferView.Coalesce();
			// Decodes starting at reader.Position in the coalesced array. This assumes the buffer
			// view and the reader share the same origin.
			string @string = EncodingTools.ASCII.GetString(arrayView.Array, reader.Position, length);
			reader.Ignore(length);
			return @string;
		}

		public static ArrayView<byte> ToArrayViewFromCurrentPosition(this IBigEndianDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			return reader.GetBufferView().Slice(reader.Position);
		}

		/// <summary>
		/// Reads items until the bytes they consume reach itemsLength. An itemsLength of zero or
		/// less yields an empty array.
		/// </summary>
		public static ArrayView<TItem> ReadTlsArrayView<TItem>(this IBigEndianDataReader reader, Func<IBigEndianDataReader, TItem> itemReader, int itemsLength)
		{
			int length = 0;
			List<TItem> resultInList = new List<TItem>();
			while (length < itemsLength)
			{
				int parsedItemStart = reader.Position;
				TItem item = itemReader.Invoke(reader);
				resultInList.Add(item);
				// Progress is measured by how far the position moves, not by the number of items.
				// An itemReader that consumes no bytes would loop forever.
				length += reader.Position - parsedItemStart;
			}
			// The last item overran the declared length. For example, with a declared length of 5,
			// items of 2 and 4 bytes stop at 6 and are rejected.
			if (length > itemsLength) { throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension."); }
			return resultInList.ToArray();
		}
	}
}
