/*
 * Converts the cookie extension between a non-empty byte value and the generic Extension. The wire
 * layout is a uint16 extension size, a uint16 cookie length, then the cookie bytes, with nothing
 * left over. Serializing computes the size from the cookie length and captures it in the write
 * action.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	internal struct CookieExtension : IEquatable<CookieExtension>
	{
		[ReadOnlyField] private readonly bool _isValid;
		[ReadOnlyField] private readonly ArrayView<byte> _value;

		public CookieExtension(ArrayView<byte> value) : this()
		{
			// Refusing an empty value means every valid instance writes a cookie length of at
			// least 1.
			if (value.IsEmpty)
			{
				throw new ArgumentNullException("value");
			}


			this._value = value;
			_isValid = true;
		}

		public bool IsValid
		{
			get { return this._isValid; }
		}

		public ArrayView<byte> Value
		{
			get { return this._value; }
		}

		public static implicit operator Extension(CookieExtension cookieExtension)
		{
			return cookieExtension.ToTlsGenericExtension();
		}

		public static explicit operator CookieExtension(Extension extension)
		{
			return ToSpecificExtension(extension);
		}

		public static CookieExtension ToSpecificExtension(Extension extension)
		{
			if (extension.ExtensionType != ExtensionType.Cookie)
			{
				throw new InvalidCastException();
			}

			var dataReader = new PacketStream(extension.ExtensionData);

			// The leading size is checked only for a minimum of 4; it is not compared with the
			// cookie length that follows.
			if (dataReader.ReadUInt16() < 4)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			ushort cookieSize = dataReader.ReadUInt16();

			// A zero-length cookie is rejected, matching the constructor's non-empty rule.
			if (cookieSize < 1 || cookieSize > ushort.MaxValue)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			var cookie = dataReader.SafeReadData(cookieSize);

			// Any bytes after the cookie make the data invalid.
			if (!dataReader.IsPositionAtEnd())
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}

			return new CookieExtension(cookie);
		}

		public Extension ToTlsGenericExtension()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<CookieExtension>();
			}

			var cookie = Value;

			// Two bytes are added for the cookie-length field. For example, a 32-byte cookie gives
			// an extension size of 34, followed by the field 32 and the 32 bytes.
			ushort extensionSize = (ushort) (cookie.Count + 2);

			var data = new Extension<CookieExtension>(extensionType: ExtensionType.Cookie, owningObject: this, 
				writeAction: packetStream =>
			{
				// The unchecked cast keeps only the low 16 bits of the cookie length.
				int cookieSize = cookie.Count;
				packetStream.Write(extensionSize);
				packetStream.Write(unchecked((ushort) cookieSize));
				packetStream.WriteArrayView(cookie);
			}, extensionSize: extensionSize);

			return data;
		}

		public bool Equals(CookieExtension other)
		{
			return this.IsValid == other.IsValid && this.Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is CookieExtension && Equals((CookieExtension) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (this.IsValid.GetHashCode()*397) ^ this.Value.GetHashCode();
			}
		}
	}
}
