/*
 * Parses one TLS record from the front of a received byte buffer and, when an AEAD decryptor is
 * supplied, decrypts it and recovers the real content type from the inner plaintext. Deserialize
 * turns thrown exceptions into an internal-error alert. parseRecords reads or reuses the 5-byte
 * header and reports a Fragment while bytes are still missing. Otherwise it chains DecryptContent,
 * the plaintext size check and the empty-record check into a FullRecord result. The shared read
 * record counter feeds the decryptor's IV and advances after each parsed record other than
 * ChangeCipherSpec, so records must be passed in the order received.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
	internal class RecordDeserializer : IRecordDeserializer
	{
		/// <summary>
		/// A null counter throws, while empty input yields DeserializeRecordResult.Empty without
		/// touching the counter.
		/// </summary>
		public Tls13Result<DeserializeRecordResult> Deserialize(ArrayView<byte> rawData, Optional<RecordHeader> recordHeader, Optional<IAeadDecryptor> decryptor, IReadRecordCounter readRecordCounter)
		{
			if (readRecordCounter == null)
			{
				throw new ArgumentNullException("readRecordCounter");
			}
			try
			{
				return rawData.IsEmpty ? DeserializeRecordResult.Empty : parseRecords(rawData, recordHeader, decryptor, readRecordCounter);
			}
			catch (Exception exception)
			{
				return Tls13Error.CreateInternalServerErrorAlert(exception);
			}
		}

		/// <summary>
		/// Without a decryptor the record bytes pass through unchanged under the header's content
		/// type and are marked as not encrypted.
		/// </summary>
		protected virtual Tls13Result<ArrayViewContentTypePair> DecryptContent(ArrayView<byte> rawData, Optional<IAeadDecryptor> decryptor, IReadRecordCounter recordCounter, ContentType outerContentType)
		{
			if (!decryptor.IsSome)
			{
				return new ArrayViewContentTypePair(rawData, outerContentType, false);
			}
			return DecryptRecord(rawData, decryptor.UnsafeGetValue(), recordCounter, outerContentType);
		}

		/// <summary>
		/// The last AuthTagSize bytes are the tag and the rest is ciphertext, decrypted in place;
		/// the additional data is built from the full record length and the outer type.
		/// ChangeCipherSpec records are returned as they are even when a decryptor exists.
		/// </summary>
		protected virtual Tls13Result<ArrayViewContentTypePair> DecryptRecord(ArrayView<byte> cipherData, IAeadDecryptor decryptor, IReadRecordCounter recordCounter, ContentType outerContentType)
		{
			if (outerContentType == ContentType.ChangeCipherSpec)
			{
				return new ArrayViewContentTypePair(cipherData, outerContentType, false);
			}
			AeadAdditionalData authData = AeadAdditionalDataUtils.CreateAeadAdditionalData(cipherData.Count, outerContentType, decryptor.GetAuthDataWriter());
			decryptor.SetAuthData(authData);
			AuthTag authTag = new AuthTag(cipherData.Slice(cipherData.Count - (int)decryptor.AuthTagSize), decryptor.AuthTagSize);
			decryptor.SetAuthTag(authTag);
			// The IV comes from the current read record count, so the counter must not be advanced
			// before this record is decrypted.
			decryptor.TransformIv(recordCounter);
			ArrayView<byte> plainData = cipherData.Slice(0, cipherData.Count - (int)decryptor.AuthTagSize).Coalesce<byte>();
			try
			{
				decryptor.TransformFinalBlock(plainData, plainData);
			}
			catch (Exception ex)
			{
				Tls13Tools.DebugWrite(ex);
				// Any decryption or authentication failure becomes a bad_record_mac alert; the
				// exception only goes to debug output.
				return Tls13Error.CreateBadRecordMacAlert(ex);
			}
			// 16385 is 2^14 bytes of content plus the one content-type byte, with zero padding
			// counted too.
			if (plainData.Count > 16385)
			{
				return Tls13Error.CreateRecordOverflowAlert("RecordDeserializer/DecryptRecord - Tls inner plain text max size exceeded. The length MUST NOT exceed  2 ^ 14 + 1  bytes.");
			}
			int i;
			// Scans backwards past the zero padding, down to index 0; if i drops below 0, the
			// record is treated as all padding.
			for (i = plainData.Count - 1; i >= 0; i--)
			{
				if (plainData[i] != 0)
				{
					break;
				}
			}
			if (i < 0)
			{
				return Tls13Error.CreateUnexpectedMessageAlert("RecordDeserializer/DecryptRecord - Clear text contains only zero bytes (padding).");
			}
			// Example: decrypted bytes A B T 0 0 leave i = 2, so innerPlainText is A B T, the
			// content type is T and the content is A B.
			ArrayView<byte> innerPlainText = plainData.Slice(0, i + 1);
			ContentType contentType = (ContentType)innerPlainText[innerPlainText.Count - 1];
			Tls13Result<Unit> contentTypeCheck = CheckContentType(contentType);
			ArrayView<byte> content = innerPlainText.Slice(0, innerPlainText.Count - 1);
			if (contentTypeCheck.HasError)
			{
				return contentTypeCheck.Error;
			}
			return new ArrayViewContentTypePair(content, contentType, true);
		}

		/// <summary>
		/// Checked on the header's length field before the body arrives; 16640 is 2^14 plus 256
		/// bytes of allowed expansion.
		/// </summary>
		protected virtual Tls13Result<Unit> CheckMaxCipherTextLength(ushort dataLength)
		{
			if (dataLength > 16640)
			{
				return Tls13Error.CreateRecordOverflowAlert("RecordDeserializer/CheckMaxCipherTextLength - Tls cipher text max size exceeded. The length MUST NOT exceed 2 ^ 14 + 256 bytes.");
			}
			return Unit.Default;
		}

		protected virtual Tls13Result<Unit> CheckContentType(ContentType headerContentType)
		{
			if (headerContentType.IsDefined())
			{
				return Unit.Default;
			}
			return Tls13Error.CreateUnexpectedMessageAlert("RecordDeserializer/CheckContentType - Unknown record content type.");
		}

		/// <summary>
		/// Handles only the first record; any bytes after it come back as remaining data for the
		/// next call.
		/// </summary>
		private Tls13Result<DeserializeRecordResult> parseRecords(ArrayView<byte> rawData, Optional<RecordHeader> header, Optional<IAeadDecryptor> decryptor, IReadRecordCounter recordCounter)
		{
			ArrayView<byte> usedRawData = rawData;
			// With fewer than 5 header bytes, all input is returned as remaining data of a
			// Fragment with no header and 0 missing bytes.
			if (usedRawData.Count < 5)
			{
				return new DeserializeRecordResult(DeserializeResultType.Fragment, ArrayView<byte>.Empty, ArrayView<byte>.Empty, usedRawData, 0, default(bool?), Optional<RecordHeader>.None, 0);
			}
			RecordHeader recordHeader;
			// A header from an earlier Fragment is reused instead of reparsed, but rawData must
			// still begin with those 5 header bytes, because they are skipped below.
			if (header.IsNone)
			{
				PacketStream packetStream = new PacketStream(usedRawData);
				ContentType contentType = (ContentType)packetStream.ReadByte();
				Tls13Result<Unit> contentTypeCheck = CheckContentType(contentType);
				if (contentTypeCheck.HasError)
				{
					return contentTypeCheck.Error;
				}
				ProtocolVersion protocolVersion = (ProtocolVersion)packetStream.ReadUInt16();
				ushort length = packetStream.ReadUInt16();
				Tls13Result<Unit> lengthCheck = CheckMaxCipherTextLength(length);
				if (lengthCheck.HasError)
				{
					return lengthCheck.Error;
				}
				recordHeader = new RecordHeader(contentType, protocolVersion, length);
			}
			else
			{
				recordHeader = header.UnsafeGetValue();
			}
			ArrayView<byte> afterHeaderData = usedRawData.Slice(5);
			// Example: header length 100 with 60 bytes after the header gives a Fragment with
			// missingBytes 40, carrying the header and all of rawData.
			if (afterHeaderData.Count < recordHeader.Length)
			{
				int missingBytes = recordHeader.Length - afterHeaderData.Count;
				return new DeserializeRecordResult(DeserializeResultType.Fragment, ArrayView<byte>.Empty, ArrayView<byte>.Empty, usedRawData, recordHeader.Type, default(bool?), recordHeader, missingBytes);
			}
			// Decrypt, check plaintext size, reject empty alert or handshake records, then build a
			// FullRecord whose raw record spans 5 + Length bytes; the first error stops the chain.
			Tls13Result<DeserializeRecordResult> result = DecryptContent(afterHeaderData.Slice(0, (int)recordHeader.Length), decryptor, recordCounter, recordHeader.Type).SelectMany((ArrayViewContentTypePair deserializedContent) => checkMaxPlainTextSize(deserializedContent), (ArrayViewContentTypePair deserializedContent, ArrayViewContentTypePair maxSizeResult) => new
			{
				deserializedContent,
				maxSizeResult
			}).SelectMany(a => checkContentTypeAndContentRules(a.maxSizeResult), (a, checkContentTypeResult) => new
			{
				previous = a,
				checkContentTypeResult
			}).Select(a => new
			{
				previous = a,
				remainingData = afterHeaderData.Slice((int)recordHeader.Length)
			}).SelectMany(a => createFullRecordResult(a.previous.checkContentTypeResult, recordHeader, a.remainingData, usedRawData.Slice(0, 5 + (int)recordHeader.Length)), (a, deserializeFullRecordResult) => deserializeFullRecordResult);
			// On an error the counter stays unchanged, so a failed record does not shift the IV of
			// later ones.
			if (result.HasValue && result.Value.ContentType != ContentType.ChangeCipherSpec)
			{
				recordCounter.IncrementReadRecordsCount();
			}
			return result;
		}

		private static Tls13Result<DeserializeRecordResult> createFullRecordResult(ArrayViewContentTypePair arrayViewContentTypePair, RecordHeader recordHeader, ArrayView<byte> remainingData, ArrayView<byte> rawRecord)
		{
			return new DeserializeRecordResult(DeserializeResultType.FullRecord, rawRecord, arrayViewContentTypePair.ArrayView, remainingData, arrayViewContentTypePair.ContentType, arrayViewContentTypePair.WasContentEncrypted, recordHeader, 0);
		}

		private static Tls13Result<ArrayViewContentTypePair> checkContentTypeAndContentRules(ArrayViewContentTypePair content)
		{
			if (content.ArrayView.IsEmpty && (content.ContentType == ContentType.Alert || content.ContentType == ContentType.Handshake))
			{
				return Tls13Error.CreateUnexpectedMessageAlert("RecordDeserializer/checkContentTypeAndContentRules - Handshake and alert protocols does not allow empty record.");
			}
			return content;
		}

		/// <summary>
		/// 16384 = 2^14 limits the content after the type byte and padding are stripped, or an
		/// unencrypted fragment.
		/// </summary>
		private static Tls13Result<ArrayViewContentTypePair> checkMaxPlainTextSize(ArrayViewContentTypePair content)
		{
			if (content.ArrayView.Count > 16384)
			{
				return Tls13Error.CreateRecordOverflowAlert("RecordDeserializer/checkMaxPlainTextSize - Tls plain text max size exceeded. The length MUST NOT exceed 16384 bytes.");
			}
			return content;
		}

		/// <summary>
		/// Decryption output: content view, real content type, and whether it came from AEAD
		/// decryption (false for unencrypted and ChangeCipherSpec records).
		/// </summary>
		protected struct ArrayViewContentTypePair
		{
			public ArrayViewContentTypePair(ArrayView<byte> arrayView, ContentType contentType, bool wasContentEncrypted)
			{
				this._arrayView = arrayView;
				this._contentType = contentType;
				this._wasContentEncrypted = wasContentEncrypted;
			}

			public ArrayView<byte> ArrayView
			{
				get
				{
					return this._arrayView;
				}
			}

			public ContentType ContentType
			{
				get
				{
					return this._contentType;
				}
			}

			public bool WasContentEncrypted
			{
				get
				{
					return this._wasContentEncrypted;
				}
			}

			[ReadOnlyField]
			private readonly ArrayView<byte> _arrayView;

			[ReadOnlyField]
			private readonly ContentType _contentType;

			[ReadOnlyField]
			private readonly bool _wasContentEncrypted;
		}
	}
}
