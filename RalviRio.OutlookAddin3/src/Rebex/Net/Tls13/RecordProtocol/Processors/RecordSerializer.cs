/*
 * Splits outgoing data into TLS records of at most 16384 bytes and writes them, plain or
 * AEAD-encrypted, into one pooled buffer. DoSerialize loops, taking the next fragment through
 * createPlainText and createInnerPlainText and writing it with serializeRecord, which picks the
 * encrypted or plain layout by whether an encryptor is given. The write record counter is shared
 * state: each encrypted record derives its IV from it and it is incremented after each written
 * record, so the record count is read back as its growth.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
	internal class RecordSerializer : IRecordSerializer
	{
		/// <summary>
		/// Writes TLS 1.2 as the record-layer version in plain record headers.
		/// </summary>
		public Tls13Result<SerializeRecordResult> Serialize(ArrayView<byte> rawData, ContentType contentType, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter)
		{
			return Serialize(rawData, contentType, ProtocolVersion.Tls12, encryptor, writeRecordCounter);
		}

		/// <summary>
		/// Empty data is allowed only for application data, where DoSerialize's loop never runs and
		/// the result has zero records and an empty buffer.
		/// </summary>
		public Tls13Result<SerializeRecordResult> Serialize(ArrayView<byte> rawData, ContentType contentType, ProtocolVersion protocolVersionForRecords, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter)
		{
			contentType.CheckDefined();
			if (rawData.IsEmpty && contentType != ContentType.ApplicationData)
			{
				throw new ArgumentException("rawData");
			}
			if (protocolVersionForRecords == 0)
			{
				throw new ArgumentException("protocolVersionForRecords");
			}
			if (writeRecordCounter == null)
			{
				throw new ArgumentNullException("writeRecordCounter");
			}
			try
			{
				return DoSerialize(rawData, contentType, encryptor, writeRecordCounter, protocolVersionForRecords);
			}
			catch (Exception exception)
			{
				return Tls13Error.CreateInternalServerErrorAlert(exception);
			}
		}

		protected virtual Tls13Result<SerializeRecordResult> DoSerialize(ArrayView<byte> rawData, ContentType contentType, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter, ProtocolVersion protocolVersionForRecords)
		{
			// Worst case per record is 5 header bytes plus 16640 body bytes. Example: 20000 bytes
			// give recordCount 2 and a request of 33290 bytes; an exact multiple of 16384 still
			// reserves one extra record.
			int recordCount = rawData.Count / 16384 + 1;
			int bufferSize = (recordCount * 16640 + recordCount * 5);
			byte[] rentedArray = ArrayPool<byte>.Shared.Rent(bufferSize);
			PacketStream recordStream = new PacketStream(rentedArray);
			Tls13Result<RawDataSerializedDataPair> result = makeInitialDoSerializeResult(rawData, recordStream);
			// Kept so the result counts only the records written by this call.
			ulong startRecordCount = writeRecordCounter.WriteRecordsCount;
			// Each pass consumes one fragment; the loop stops when no data remains or a step
			// returned an error.
			while (result.HasValue && !result.Value.RawData.IsEmpty)
			{
				ArrayView<byte> usedRawData = result.Value.RawData;
				result = createPlainText(usedRawData, contentType, protocolVersionForRecords).Select((TLSPlainText tlsPlainText) => new
				{
					tlsPlainText,
					usedPlainTextBytes = tlsPlainText.Length
				}).SelectMany(a => createInnerPlainText(a.tlsPlainText), (a, tlsInnerPlainText) => new
				{
					previous = a,
					tlsInnerPlainText
				}).SelectMany(a => serializeRecord(a.previous.tlsPlainText, a.tlsInnerPlainText, encryptor, writeRecordCounter, recordStream), (a, serializeRecordResult) => new RawDataSerializedDataPair(usedRawData.Slice((int)a.previous.usedPlainTextBytes), recordStream));
				if (result.HasValue)
				{
					writeRecordCounter.IncrementWriteRecordsCount();
				}
			}
			// If the stream outgrew the rented array its bytes are copied out; otherwise the
			// result is a view of the written part of the rented array.
			return result.Select((RawDataSerializedDataPair _) => new
			{
				serializedData = (recordStream.Position > rentedArray.Length) ? ((ArrayView<byte>)recordStream.ToArray()) : rentedArray.Slice(0, recordStream.Position),
				recordsCount = writeRecordCounter.WriteRecordsCount - startRecordCount
			}).Select(a => new SerializeRecordResult(a.serializedData, a.recordsCount));
		}

		/// <summary>
		/// Writes only the type byte and version; callers write the 2-byte length after it.
		/// </summary>
		protected virtual Tls13Result<PacketStream> WriteHeader(PacketStream recordStream, ContentType contentType, ProtocolVersion recordVersion)
		{
			recordStream.Write((byte)contentType);
			recordStream.Write((ushort)recordVersion);
			return recordStream;
		}

		private Tls13Result<PacketStream> serializeRecord(TLSPlainText tlsPlainText, TlsInnerPlainText tlsInnerPlainText, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter, PacketStream packetStream)
		{
			// Without an encryptor the fragment is written plainly with its own type and version.
			return encryptor.Match((IAeadEncryptor aeadEncryptor) => serializeInnerPlainTextRecord(tlsInnerPlainText, aeadEncryptor, writeRecordCounter, packetStream), () => serializePlainTextRecord(tlsPlainText, packetStream));
		}

		private Tls13Result<PacketStream> serializePlainTextRecord(TLSPlainText tlsPlainText, PacketStream packetStream)
		{
			this.WriteHeader(packetStream, tlsPlainText.Type, tlsPlainText.LegacyRecordVersion);
			packetStream.Write(tlsPlainText.Length);
			packetStream.WriteArrayView(tlsPlainText.Fragment);
			return packetStream;
		}

		private Tls13Result<PacketStream> serializeInnerPlainTextRecord(TlsInnerPlainText tlsInnerPlainText, IAeadEncryptor aeadEncryptor, IWriteRecordCounter writeRecordCounter, PacketStream packetStream)
		{
			// The inner plaintext is the content followed by one content-type byte, with no
			// padding, held in a pooled buffer and encrypted in place.
			ArrayView<byte> content = tlsInnerPlainText.Content;
			int innerLength = content.Count + 1;
			ArrayView<byte> innerPlainText = ArrayPool<byte>.Shared.Rent(innerLength).Slice(0, innerLength);
			PacketStream innerStream = new PacketStream(innerPlainText);
			innerStream.WriteArrayView(tlsInnerPlainText.Content);
			innerStream.Write((byte)tlsInnerPlainText.Type);
			// The IV is taken before DoSerialize increments the counter, so each record gets a
			// distinct nonce.
			aeadEncryptor.TransformIv(writeRecordCounter);
			int encryptedLength = innerPlainText.Count + (int)aeadEncryptor.AuthTagSize;
			// The additional data must match the outer header, so it uses ApplicationData and the
			// length with the tag, e.g. 100 content bytes give 101 + AuthTagSize.
			AeadAdditionalData authData = AeadAdditionalDataUtils.CreateAeadAdditionalData(encryptedLength, ContentType.ApplicationData, aeadEncryptor.GetAuthDataWriter());
			aeadEncryptor.SetAuthData(authData);
			aeadEncryptor.TransformFinalBlock(innerPlainText, innerPlainText);
			// Encrypted records always show ApplicationData and TLS 1.2 outside; the real type is
			// only inside the ciphertext.
			this.WriteHeader(packetStream, ContentType.ApplicationData, ProtocolVersion.Tls12);
			packetStream.Write((ushort)encryptedLength);
			packetStream.WriteArrayView(innerPlainText);
			ensurePacketStreamHasCapacityForAuthTag(aeadEncryptor, packetStream);
			// The tag is written straight into the stream after the ciphertext, then the position
			// moves past it.
			content = packetStream.ToArrayViewFromCurrentPosition();
			ArrayView<byte> authTagView = content.Slice(0, (int)aeadEncryptor.AuthTagSize);
			aeadEncryptor.WriteAuthTagTo(new AuthTag(authTagView));
			packetStream.Position += (int)aeadEncryptor.AuthTagSize;
			innerPlainText.Release();
			return packetStream;
		}

		private static void ensurePacketStreamHasCapacityForAuthTag(IAeadEncryptor aeadEncryptor, PacketStream packetStream)
		{
			if (packetStream.Capacity < packetStream.Position + (int)aeadEncryptor.AuthTagSize)
			{
				packetStream.Length = packetStream.Capacity + (int)aeadEncryptor.AuthTagSize;
			}
		}

		private static Tls13Result<RawDataSerializedDataPair> makeInitialDoSerializeResult(ArrayView<byte> rawData, PacketStream recordStream)
		{
			RawDataSerializedDataPair initialPair = new RawDataSerializedDataPair(rawData, recordStream);
			return initialPair.ToTls13Result<RawDataSerializedDataPair>();
		}

		private static Tls13Result<TlsInnerPlainText> createInnerPlainText(TLSPlainText tlsPlainText)
		{
			return new TlsInnerPlainText(tlsPlainText.Fragment, tlsPlainText.Type, ArrayView<byte>.Empty);
		}

		private static Tls13Result<TLSPlainText> createPlainText(ArrayView<byte> rawData, ContentType contentType, ProtocolVersion protocolVersionForRecords)
		{
			// Example: a 20000-byte input yields fragments of 16384 and 3616 bytes over two loop
			// passes.
			int fragmentLength = Math.Min(rawData.Count, 16384);
			return new TLSPlainText(contentType, rawData.Slice(0, fragmentLength), protocolVersionForRecords);
		}

		/// <summary>
		/// Loop state: the input still to serialize and the stream receiving the records.
		/// </summary>
		protected struct RawDataSerializedDataPair
		{
			public RawDataSerializedDataPair(ArrayView<byte> rawData, PacketStream serializedData)
			{
				this._rawData = rawData;
				this._serializedData = serializedData;
			}

			public ArrayView<byte> RawData
			{
				get
				{
					return this._rawData;
				}
			}

			public PacketStream SerializedData
			{
				get
				{
					return this._serializedData;
				}
			}

			[ReadOnlyField]
			private readonly ArrayView<byte> _rawData;

			[ReadOnlyField]
			private readonly PacketStream _serializedData;
		}
	}
}
