/*
 * Converts the early data indication extension between an optional maximum early-data size and the
 * generic Extension. A uint16 field that is zero means no size follows; otherwise a uint32 size
 * comes next. Serializing writes 0 or 4 for that field, then the size when one is present. IsValid
 * separates constructed instances from default ones.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	internal struct EarlyDataIndicationExtension : IEquatable<EarlyDataIndicationExtension>
	{
		[ReadOnlyField] private bool _isValid;
		[ReadOnlyField] private uint? _maxEarlyDataSize;

		/// <summary>
		/// Null is allowed and means the extension carries no size value.
		/// </summary>
		public EarlyDataIndicationExtension(uint? maxEarlyDataSize) : this()
		{
			_maxEarlyDataSize = maxEarlyDataSize;
			_isValid = true;
		}

		public bool IsValid
		{
			get { return this._isValid; }
		}

		public uint? MaxEarlyDataSize
		{
			get { return this._maxEarlyDataSize; }
		}

		public static implicit operator Extension(EarlyDataIndicationExtension earlyDataIndication)
		{
			return earlyDataIndication.ToTlsGenericExtension();
		}

		public static explicit operator EarlyDataIndicationExtension(Extension extension)
		{
			return ToSpecificExtension(extension);
		}

		public static EarlyDataIndicationExtension ToSpecificExtension(Extension extension)
		{
			if (extension.ExtensionType != ExtensionType.EarlyData)
			{
				throw new InvalidCastException();
			}

			IBigEndianDataReader dataReader = new PacketStream(extension.ExtensionData);

			uint? maxEarlyDataSize;

			// Any non-zero value, not only 4, is taken to mean a uint32 size follows.
			ushort isMaxEarlyDataSizePresent = dataReader.ReadUInt16();
			if (isMaxEarlyDataSizePresent != 0)
			{
				maxEarlyDataSize = dataReader.ReadUInt32();
			}
			else
			{
				maxEarlyDataSize = null;
			}

			// Rejects trailing bytes. This also rejects data where the field was zero but a size
			// was still present.
			if (!dataReader.IsPositionAtEnd())
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			return new EarlyDataIndicationExtension(maxEarlyDataSize);
		}

		public Extension ToTlsGenericExtension()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<EarlyDataIndicationExtension>();
			}

			var maxEarlyDataSize = this.MaxEarlyDataSize;

			// For example, a maximum of 16384 writes 0x0004, then 0x00004000. Null writes only
			// 0x0000.
			ushort extensionSize = maxEarlyDataSize == null ? (ushort) 0 : (ushort) 4;

			var data = new Extension<EarlyDataIndicationExtension>(extensionType: ExtensionType.EarlyData,
				owningObject: this,
				writeAction: stream =>
				{
					stream.Write(extensionSize);
					// The size value is written only when present, matching the 0 or 4 written
					// before it.
					if (maxEarlyDataSize != null)
					{
						stream.Write(maxEarlyDataSize.Value);
					}
				}, extensionSize: extensionSize);

			return data;
		}

		public bool Equals(EarlyDataIndicationExtension other)
		{
			// Nullable comparison treats two absent sizes as equal, and an absent size as unequal
			// to any value.
			return this.IsValid == other.IsValid && this.MaxEarlyDataSize == other.MaxEarlyDataSize;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is EarlyDataIndicationExtension && Equals((EarlyDataIndicationExtension) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (this.IsValid.GetHashCode()*397) ^ this.MaxEarlyDataSize.GetHashCode();
			}
		}
	}
}
